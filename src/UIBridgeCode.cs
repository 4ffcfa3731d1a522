/*
 * Static helpers that connect UI code to other game systems. The text lookups read a message
 * record from master data and return its body or its title, or null when the key has no record.
 * Fonts are loaded from Resources on first request and kept in one static dictionary, which
 * GetLocalFont and GetFont share. The remaining helpers send analytics events, release caches held
 * by other managers, and play the modal open and close sounds.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UIBridgeCode
{
  
    //フォントのキャッシュ
    static Dictionary<string, Font> m_fonts = null;
    //ローカライズされた文言を取得する
    public static string GetLocalString(string key)
    {
        MessageTable.MessageData data = MasterDataAssets.GetMessageRecord(key);
      
        if (data != null)
        {
            return data.MessageText;
        }
        return null;        
    }
//		ローカライズされた文言を取得する
	public static string GetLocalTitleString(string key) {
		MessageTable.MessageData data = MasterDataAssets.GetMessageRecord(key);
		
		if ( data != null ){
			return data.MessageTitle;
		}
		return null;	
	}
    //ローカライズされたフォントを取得する
    public static Font GetLocalFont(Font font)
    {
        if (font == null)
        {
            return font;
        }
      
      	if(m_fonts == null){
    		m_fonts = new Dictionary<string,Font>();
    	}
	    // Any font other than DFLiYuanStd-W7 is swapped for it. For example, a label with another
	    // font gets the cached DFLiYuanStd-W7 instance, which is loaded on the first such call.
	    if(font.name != "DFLiYuanStd-W7"){
      		if(m_fonts.ContainsKey("DFLiYuanStd-W7")){
      			return m_fonts["DFLiYuanStd-W7"];
      		} else {
      			Font localFont = (Font)UnityEngine.Resources.Load("DFLiYuanStd-W7");
      			m_fonts.Add("DFLiYuanStd-W7", localFont);
      			return localFont;	
      		}
      	} else {
        	return font;
      	}    
    }
  
  	public static Font GetFont(string fontName){
  		if(string.IsNullOrEmpty(fontName)){
  			return null;
  		}
  		if(m_fonts == null){
    		m_fonts = new Dictionary<string,Font>();
    	}
  		if(m_fonts.ContainsKey(fontName)){
  			return m_fonts[fontName];
  		} else {
  			Font localFont = (Font)UnityEngine.Resources.Load(fontName);
  			// A failed load is not cached, so a missing font name is tried again with
  			// Resources.Load on every call.
  			if(localFont != null){
  				m_fonts[fontName] = localFont;
  				return localFont;	
  			} else {
  				return null;
  			}

  		}
  	}
	public static void RecordAnalyzeData(string key, string value = null, Dictionary<string, object> parameters = null){
	    string addStr = string.Empty;

	    if(masterDataManager.Instance != null){
			if(masterDataManager.Instance.userDataInfo != null) {
				userData user = masterDataManager.Instance.userDataInfo;
				// This prefix starts every event: Stamina 30 and StarPiece 5 give
				// "life=30-money=5". It stays empty when there is no user data.
				addStr = "life="+user.Stamina+"-money="+user.StarPiece;
			}

			if(key == "ScreenWorldMap"){
				 if(value != null && !value.Equals(string.Empty)){
					addStr += "-"+value;
				 }
			} else if(key == masterDataManager.Instance.confirmWindowName){
				    int dungeonId = 0;
				    if(parameters != null && parameters.ContainsKey("DungeonID")){
				        // The value must be a boxed int, or the cast throws. With DungeonID 1001
				        // the text becomes "life=30-money=5-stageId=1001".
				        dungeonId = (int)parameters["DungeonID"];
				    }
				    string dungeonInfoStr = "stageId=" + dungeonId;
				    addStr += "-" + dungeonInfoStr;
			}
			// The empty key and the three listed screens are never queued. When the master data
			// manager instance is missing, nothing is written at all.
			if(!key.Equals(string.Empty) && !key.Equals("ScreenSplash") && !key.Equals("ScreenDownloadTitle") && !key.Equals("PopupInvite")){
				AnalyzeQueue.GetInstance().Write(key, addStr);
			}
        }
	}

    public static void ClearCachedLists(bool releaseNGUIInactive, bool fullRelease)
    {
        // Pending asset loads are cancelled first, then the monster and weapon caches are
        // released. fullRelease is passed unchanged to both releases.
        AssetManager.RemoveAllQueuedLoads();

		if ( GestureManager.Exists ) {
			GestureManager.Instance.Reset ();
		}
        if (Singleton<MonsterManager>.Exists)
        {
            Singleton<MonsterManager>.Instance.ReleaseAllMonsterCaches(fullRelease);
        }
        if (AssetManager.Instance != null)
        {
            AssetManager.Instance.ReleaseAllWeaponCaches(fullRelease);
        }

        if (releaseNGUIInactive)
        {
            UIDrawCall.ReleaseInactive();
        }
    }

	public static System.Object LoadAsset(string filename)
	{
		return null;
    }

    // -----------------------------------------------------------------------------------
    // SE再生処理
    // -----------------------------------------------------------------------------------
    /// <summary>
    /// モーダルウィンドウ用の開く音を再生
    /// </summary>
    public static void PlayDefaultOpenModalSound()
    {
        if (GameSoundManager.Instance != null)
        {
            GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_DIALOG_OPEN, false, false, 3);
        }
    }

    /// <summary>
    /// モーダルウィンドウ用の閉じる音を再生
    /// </summary>
    public static void PlayDefaultCloseModalSound()
    {
        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_DIALOG_CLOSE, false, false, 3);
    }
}
