/*
 * Shows one tutorial-style page for a newly obtained artifact. The title, image and description
 * come from the widget's data dictionary, and either a next button or a close button is shown. The
 * static ArtifactFirstGetParam builds the page list that names this widget. OnTapButton runs the
 * NextAction taken from the same data.
 */
using UnityEngine;
using System.Collections.Generic;

public class WidgetArtifactFirstGet : UICommonWidget
{
    [SerializeField]
    private UILabel TitleLabel;

    [SerializeField]
    private UITexture ImageTexture;

    [SerializeField]
    private UILabel DescriptionLabel;

    [SerializeField]
    private GameObject NextButton;

    [SerializeField]
    private GameObject CloseButton;

    private TweenPosition EnterTween;
    
    private TweenPosition LeaveTween;

    /// <summary>
    /// Each accessor reads m_data again on every use, so no value is cached between calls.
    /// </summary>
    private string Title { get { return UIUtil.GetData<string> (m_data, "Title"); } }
    private string ImageFileName { get { return UIUtil.GetData<string>(m_data, "ImageFileName"); } }
    private string Description { get { return UIUtil.GetData<string>(m_data, "Description"); } }
    private bool HasNext { get { return UIUtil.GetData<bool>(m_data, "HasNext"); } }
    private System.Action NextAction { get { return UIUtil.GetData <System.Action>(m_data, "NextAction"); } }

    public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);

        Setup();
    }

    private void Setup()
    {
        UIUtil.SetText(TitleLabel, Title);
        SetTexture(ImageTexture, ImageFileName);
        UIUtil.SetText(DescriptionLabel, Description);

        // Exactly one of the two buttons is active: NextButton when HasNext is true, CloseButton
        // otherwise.
        UIUtil.SetActive(NextButton, HasNext);
        UIUtil.SetActive(CloseButton, !HasNext);
    }

    /// <param name="uiTexture">設定するオブジェクト</param>
    /// <param name="fileName">読み込むテクスチャのファイル名</param>
    public void SetTexture( UITexture uiTexture, string fileName ) {
		// A missing target or texture returns early and leaves whatever texture was already
		// assigned.
		if ( uiTexture == null ) {
			return;
		}

		Texture tex = AssetManager.Tutorial.GetTexture( fileName );
		if ( tex == null ) {
			return;
		}

		uiTexture.mainTexture = tex;
	}

    public void OnTapButton()
    {
        // Without a NextAction in the data, the tap does nothing.
        if (NextAction == null)
        {
            return;
        }

        NextAction();
    }

    public static List<Dictionary<string, object>> ArtifactFirstGetParam
    {
        get {
            // A new list with a single page is built on every read. The same key is localized
            // through two different lookups for the title and the description, and HasNext and
            // NextAction are not added.
            var paramList = new List<Dictionary<string, object>>();

            var firstGetParam = new Dictionary<string, object>();

            firstGetParam.Add( "WidgetName", "WidgetArtifactFirstGet" );
            firstGetParam.Add( "Title", UIManager.LocalizeTitleKey ( "ARTIFACT_SUBTUTO_MESSAGE_01" ) );
            firstGetParam.Add( "Description", UIManager.LocalizeKey ( "ARTIFACT_SUBTUTO_MESSAGE_01" ) );
            firstGetParam.Add( "ImageFileName", "ArtifactTutorial01" );

            paramList.Add( firstGetParam );
            
            return paramList;
        }
    }
}
