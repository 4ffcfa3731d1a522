/*
 * A tower-event row for the event list (EventType TOWER_EVENT) that shows the world stage's
 * description and boss message, a banner image and a remaining-time label. Initialize reads event
 * info and image paths from the data and then calls InitUI. The banner is either downloaded and
 * then loaded from its file path, or loaded from that path straight away. SetTimeText decides
 * whether Update must refresh the label every frame. OnTap hides all modals and opens the world
 * stage after a 0.4 second delay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ListPartNoMapEvent : ListPartEventBase
{
	[SerializeField] private UILabel	Time; //期間
	[SerializeField] private UITexture	BannerTexture;
	[SerializeField] private UILabel	TitleLabel;
	[SerializeField] private UILabel	DescriptionLabel;
	private WorldEventInfo	m_eventInfo;
	/// <summary>
	/// Number of checks made by RetryImageDrow; reset by Clear and limited to 10.
	/// </summary>
	private int				m_RetryCount = 0;
	private bool			m_needCountDown;
	public PopupEventList	Parent = null;

	private string m_imageDownloadUrl = string.Empty;
	private string m_imageSaveId = string.Empty;
	private string m_imageFilePath = string.Empty;

	public override void Initialize( Dictionary<string, object> data, Action<Dictionary<string, object>> cb )
	{
		base.Initialize( data, cb );
		EventType = EVENT_TYPE_FOR_EVENTLIST.TOWER_EVENT;

		m_needCountDown = false;

		Clear();
		// Keys that are missing leave the earlier field values in place.
		if ( data.ContainsKey("EventInfo")	) m_eventInfo = (WorldEventInfo)data["EventInfo"];
		if ( data.ContainsKey("ImageFilePath")	) m_imageFilePath = (string)data["ImageFilePath"];
		if ( data.ContainsKey("ImageDownloadUrl")	) m_imageDownloadUrl = (string)data["ImageDownloadUrl"];
		if ( data.ContainsKey("ImageSaveId")	) m_imageSaveId = (string)data["ImageSaveId"];
		Parent = UIUtil.GetData<PopupEventList>( data, "PopupEventList", null );
		InitUI();
	}

	void Clear(){
		m_RetryCount = 0;
	}

	private void InitUI()
	{
		// Without event info the row shows no text, time or banner.
		if ( m_eventInfo == null ) return;
		WorldStageMasterData stage = masterDataManager.Instance.getWorldStageMasterData( m_eventInfo.WorldStageId );
			
		UIUtil.SetText( TitleLabel,  stage.Description );
		UIUtil.SetText( DescriptionLabel, stage.BossMessage );

		SetTimeText();

		if ( m_imageFilePath != null && m_imageFilePath.Length > 0 ) 
		{
			// The download path is used only when the URL and save id are both non-empty; the
			// texture is loaded inside onFinish once the download reports completion.
			if ( m_imageDownloadUrl != null && m_imageDownloadUrl.Length > 0 && m_imageSaveId != null && m_imageSaveId.Length > 0 ) 
			{
				Texture tex = null;
				Action onFinish = () =>
				{
					tex = AssetManager.LoadTexture( m_imageFilePath, 1, 1, TextureFormat.RGBA4444, false, false );
					// A failed load leaves the current banner texture unchanged.
					if ( tex != null ) 
					{
						this.BannerTexture.mainTexture = tex;
					}
				};
				DownloadManager.Instance.StartDownloadRawImage( m_imageFilePath, m_imageDownloadUrl, m_imageSaveId, onFinish );
			}
			else 
			{
				this.BannerTexture.mainTexture = AssetManager.LoadTexture( m_imageFilePath, 1, 1, TextureFormat.RGBA4444, false, false );
			}
		}
	}

    protected void Update()
    {
        // Runs only while SetTimeText has turned on the countdown; an empty or null CloseTime
        // leaves the label as it is.
        if (this.m_needCountDown) 
        {
			if (m_eventInfo.CloseTime != null && m_eventInfo.CloseTime.Equals(string.Empty) == false)
			{
		        int timeTillClose = m_eventInfo.TimeTillClose;
		        // An infinite period shows the infinity symbol once and stops further per-frame
		        // updates.
		        if (WorldEventInfo.IsInfinityPeriod(timeTillClose)) 
		        {
					this.Time.text = UIManager.LocalizeKey("INFINITY_SYMBOL", "∞");
	                this.m_needCountDown = false;
		        }
		        else 
		        {
		            this.Time.text = UIUtil.ConvertRemainingSecToStringShort(timeTillClose);
		        }
			}
        }
    }
	
	/// <summary>
	/// Checks every 0.5 seconds whether the banner file exists. Each run raises the count to n and
	/// starts another run only while n is below 10, so there are at most 10 checks, about 5
	/// seconds.
	/// </summary>
	private IEnumerator RetryImageDrow()
	{
		yield return new WaitForSeconds( 0.5f );
		m_RetryCount++;
		if ( AssetManager.IsImageExists(m_imageFilePath) )
		{
			if ( this.BannerTexture != null && m_imageFilePath != string.Empty ) 
			{
				this.BannerTexture.mainTexture = AssetManager.LoadTexture( m_imageFilePath, 1, 1, TextureFormat.RGBA4444, false, false );
			}
		}
		else if ( m_RetryCount < 10 ) 
		{
			StartCoroutine( RetryImageDrow() );
		}
	}

	public void OnTap()
	{
		UIManager.HideAllModals();
		QuestManager.Instance.OpenWorldEventDelay( 0.4f, this.m_eventInfo.WorldStageId );
	}

	
//その場更新用の期間表示
	private void SetTimeText()
	{		
		// With 0 or fewer seconds remaining, the label is left as it is and no countdown starts.
		if (this.m_eventInfo.RemainingSecond <= 0) { return; }
		
		this.Time.gameObject.SetActive(true);
		this.m_needCountDown = true;

		// A one-time event shows the infinity symbol and never counts down.
		if (this.m_eventInfo.OneTimeFlag) 
		{
			this.Time.text = UIManager.LocalizeKey("INFINITY_SYMBOL", "∞");
			this.m_needCountDown = false;
		}
		else 
		{
			// Cleared here; Update writes the remaining time on the next frame.
			Time.text = string.Empty;
		}
	}
}
