/*
 * Walks this object's hierarchy depth first for UILabel components, either logging each label's
 * font size against an allowed list or giving every label the bitmap font in mFont. Size logging
 * groups labels by the direct child of this object they sit under.
 */
using UnityEngine;

public class LabelEdit : MonoBehaviour {
	
	public UIFont mFont;
	
	public int[] OKSizes;
	
	/// <summary>
	/// Set when the walk enters a direct child of this object and kept for that child's whole
	/// subtree; labels are logged only while it is set.
	/// </summary>
	private GameObject currentParent;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void OutputFontSize()
	{
		RecursiveOutputSize( this.gameObject );
	}
	
	private void RecursiveOutputSize( GameObject gobj )
	{
		//when we find a board object under our first-level item, we set it as the pane in which the label has been found
		if ( gobj.transform.parent != null && gobj.transform.parent == this.transform )
		{
			currentParent = gobj;	
		}
		
		UILabel[] labels = gobj.GetComponents<UILabel>();
		foreach ( UILabel l in labels )
		{			
			if ( currentParent != null )
			{
				bool isOK = false;
				// With OKSizes null or empty nothing matches, so every size is logged in red; a
				// match shows green through Unity console rich-text tags.
				if ( OKSizes != null && OKSizes.Length > 0 )
				{
					foreach ( int s in OKSizes )
					{
						if ( l.fontSize == s )
							isOK = true;
					}
				}	
				
				if ( isOK )
					Debug.Log( "[Object: " + currentParent.name  + ", LABEL " + gobj.name + "] size: <color=green>" + l.fontSize + "</color>");
				else
					Debug.Log( "[Object: " + currentParent.name  + ", LABEL " + gobj.name + "] size: <color=red>" + l.fontSize + "</color>");
			}
		}
		
		foreach (Transform tr in gobj.transform)
		{
			RecursiveOutputSize( tr.gameObject );
		}
	}
	
	
	public void SwitchFont()
	{
		if ( mFont != null )
			RecursiveSwitch( this.gameObject );
	}
	
	private void RecursiveSwitch( GameObject gobj )
	{
		UILabel[] labels = gobj.GetComponents<UILabel>();
		foreach ( UILabel l in labels )
		{
			Debug.Log ( "switching label found on " + gobj.name );
			
			l.trueTypeFont = null;
			l.bitmapFont = mFont;
		}
		
		foreach (Transform tr in gobj.transform)
		{
			RecursiveSwitch( tr.gameObject );
		}
	}
}
