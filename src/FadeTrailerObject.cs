/*
 * Base for a trailer panel that sets itself up for one of ten trailer states. LoadTrailer stores
 * the state in m_trailer, calls the matching virtual loader, then localizes the object's contents.
 * Every loader here just deactivates the GameObject, so a subclass shows content only for the
 * states it overrides. The other states, and any value without a case, leave the panel hidden.
 */
using UnityEngine;
public class FadeTrailerObject : MonoBehaviour
{
    /// <summary>
    /// Kept after LoadTrailer so subclasses can branch on which trailer is loading; it stays NONE
    /// until the first call.
    /// </summary>
    protected TrailerManager.TRAILER_STATE m_trailer = TrailerManager.TRAILER_STATE.NONE;

    public virtual void LoadTrailer(TrailerManager.TRAILER_STATE trailer)
    {
        // Stored before the switch because overriding loaders read m_trailer.
        m_trailer = trailer;
        switch(m_trailer)
        {
							case TrailerManager.TRAILER_STATE.FIRST_TRAILER:
		    				LoadFirstTrailer();
								break;			
			    		case TrailerManager.TRAILER_STATE.SECOND_TRAILER:
				    		LoadSecondTrailer();
								break;
            case TrailerManager.TRAILER_STATE.THIRD_TRAILER:
                LoadThirdTrailer();
                break;
            case TrailerManager.TRAILER_STATE.FOURTH_TRAILER:
                LoadFourthTrailer();
                break;
            case TrailerManager.TRAILER_STATE.FIFTH_TRAILER:
                LoadFifthTrailer();
                break;
            case TrailerManager.TRAILER_STATE.SIXTH_TRAILER:
                LoadSixthTrailer();
                break;
            case TrailerManager.TRAILER_STATE.SEVENTH_TRAILER:
                LoadSeventhTrailer();
                break;
            case TrailerManager.TRAILER_STATE.EIGHTH_TRAILER:
                LoadEighthTrailer();
                break;
                            case TrailerManager.TRAILER_STATE.NINTH_TRAILER:
                                LoadNinthTrailer();
                                break;
                                                    case TrailerManager.TRAILER_STATE.TENTH_TRAILER:
                                                        LoadTenthTrailer();
                                                        break;
									// NONE, and any other value without a case, hides the object.
									default:
		    				    		this.gameObject.SetActive(false);
            break;
        }
        // Runs on every path, including after the object was deactivated.
        UIUtil.LocalizeObject(this.gameObject);
    }

    /// <summary>
    /// Default for every trailer loader: hide the panel unless a subclass overrides it.
    /// </summary>
    protected virtual void LoadFirstTrailer()
    {
		    this.gameObject.SetActive(false); 
    }

		protected virtual void LoadSecondTrailer()
    {
			  this.gameObject.SetActive(false); 
    }

		protected virtual void LoadThirdTrailer()
    {
			  this.gameObject.SetActive(false); 
    }

		protected virtual void LoadFourthTrailer()
    {
			  this.gameObject.SetActive(false); 
    }

		protected virtual void LoadFifthTrailer()
    {
			  this.gameObject.SetActive(false); 
    }
		
		protected virtual void LoadSixthTrailer()
    {
			  this.gameObject.SetActive(false); 
    }

		protected virtual void LoadSeventhTrailer()
    {
			  this.gameObject.SetActive(false); 
    }

		protected virtual void LoadEighthTrailer()
    {
			  this.gameObject.SetActive(false); 
    }

    protected virtual void LoadNinthTrailer()
    {
        this.gameObject.SetActive(false);
    }

    protected virtual void LoadTenthTrailer()
    {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Looks up the named texture in AssetManager.Tutorial and assigns it to the given widget, so
    /// Tex must not be null.
    /// </summary>
    protected void SetImageTexture(string File, UITexture Tex)
    {
		    Tex.mainTexture = AssetManager.Tutorial.GetTexture(File);
    }
}
