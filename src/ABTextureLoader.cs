using UnityEngine;

/// <summary>
/// Attach this script to UI texture if want to set UITexture.texture after AssetManager is initialized.
/// @see NM-1655
/// Playmaker system might be better to use.
/// </summary>
[RequireComponent( typeof(UITexture) )]
public class ABTextureLoader : MonoBehaviour
{
	[SerializeField]
	string BundleName;
	[SerializeField]
	string AssetName;

	void Start()
	{
		if( string.IsNullOrEmpty( AssetName ) ){
			return;
		}

		UITexture uiTexture = this.GetComponent<UITexture>();
		if( uiTexture == null ){
			return;
		}
		if( uiTexture.enabled == false ){
			return;
		}

		// Enum.Parse throws if BundleName is empty or is not an AssetManager.Bundle name.
		Texture texture = AssetManager.Instance.GetTexture( (AssetManager.Bundle)System.Enum.Parse( typeof(AssetManager.Bundle), BundleName ), AssetName );
		if( texture == null ){
			return;
		}
		uiTexture.mainTexture = texture;

		Destroy(this);
	}

	void Update()
	{
		Start();
	}
}
