/*
 * Finds the scene's single T component the first time Instance is read and caches it in a static
 * field; Exists checks only that cached field and never searches.
 */
using UnityEngine;

// シングルトンクラス.
public class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
    protected static T instance;

    // プロパティ Instance
    public static T Instance
    {
        get
        {
            if( instance == null )
			{
				instance = ( T )FindObjectOfType( typeof( T ) ) ;
				
				// If the scene has no T, instance stays null, so every later read of Instance
				// searches the scene again.
				if ( instance == null )
				{
					Debug.LogError( "An instance of " + typeof( T ) + " is needed in the scene, but there is none." ) ;
				}
            }
			
            return instance ;
        }
    }

    public static bool Exists
    {
        get
        {
            if( instance != null )
			{
                return true ;
            }
            return false ;
        }
    }
}
