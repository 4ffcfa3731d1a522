/*
 * Parses one guild-war player entry from a JSON object: the player's user data, the deck and the
 * battle artifacts. While the deck is built, each deck monster's asset bundle items are appended
 * to the public assetBundle list, so a caller can merge this player's assets with the rest of the
 * battle's assets. The deck array is always set, while the user data and the artifacts can stay
 * null.
 */
using System.Collections.Generic;

//=========================================================================
// ギルド戦操作プレイヤーのデータ格納クラス
//=========================================================================
public class response_GUILD_WAR_PLAYER_DATA
{
   /// <summary>
   /// 一般ユーザー情報
   /// </summary>
   public response_PVP_GAME_USER_DATA UserData
   {
      get 
      {
         return m_userData;
      }
   }

   /// <summary>
    /// 使用中のデッキ情報
    /// </summary>
   public response_PVP_START_DECK_MONSTER[] Deck
   {
      get 
      {
         return m_deck;
      }
   }

    public BattleArtifactData[] ArtifactDatas
    {
        get
        {
            return m_artifactDatas;
        }
    }

   /// <summary>
   /// Stays null when the JSON has no userData object, so UserData can return null.
   /// </summary>
   response_PVP_GAME_USER_DATA m_userData;
   response_PVP_START_DECK_MONSTER[] m_deck;
    BattleArtifactData[] m_artifactDatas;

    //-------------------------------------------------------------
    // アセットバンドルのバージョン管理用
    //-------------------------------------------------------------
    public List<response_GET_ASSET_BUNDLE_INFO_ITEM> assetBundle = new List<response_GET_ASSET_BUNDLE_INFO_ITEM>();

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public response_GUILD_WAR_PLAYER_DATA(JSONObject json)
    {
       // Each part is parsed on its own, so a missing userData does not stop the deck or the
       // artifacts from being read.
       JSONObject userDataJson = json.GetJSONObject("userData");
       if (userDataJson != null)
       {
          m_userData = new response_PVP_GAME_USER_DATA(userDataJson);
       }

       
       JSONObject deckDataJson = json.GetJSONObject("deckData");
       // A missing deckData or an empty array gives an empty deck, never a null
       // one.
       if (deckDataJson != null && deckDataJson.IsArray == true && deckDataJson.Count > 0)
       {
          m_deck = new response_PVP_START_DECK_MONSTER[deckDataJson.Count];
          for (int i = 0; i < deckDataJson.Count; i++)
          {
             // Each array element is passed straight to the deck monster constructor, with no
             // userMonsterData sub-object as in the arena parser.
             m_deck[i] = new response_PVP_START_DECK_MONSTER( deckDataJson[i] );

				// Assets are appended in deck order, and duplicates are kept; they are only
				// collapsed later, by file name, in response_PVP_GAME_START.
				foreach( var asset in m_deck[i].assetBundle ){
					this.assetBundle.Add( asset );
				}
          }
       }
       else
       {
          m_deck = new response_PVP_START_DECK_MONSTER[0];
       }

        // ArtifactDatas stays null when CreateListByJson returns null, and becomes an array copy
        // of the list otherwise.
        var artifactDatas = BattleArtifactData.CreateListByJson(json, false);
        if (artifactDatas != null)
        {
            m_artifactDatas = artifactDatas.ToArray();
        }
    }
}
