/*
 * Shows the monster album list and installs icon callbacks on MonsterManager. Initialize hands the
 * scroll view to the AlbumMonsterList and loads its monsters. Load then replaces
 * monsterIconOnPress and monsterIconOnTouch. Pressing an owned album icon opens the monster
 * information modal. Touching one returns it as the new leader and hides the window. The filter
 * popup shares m_AlbumRefineData, so its settings persist between openings.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopupMonsterAlbumList : UIWindow
{

	[SerializeField]
	private AlbumMonsterList m_Album;
	[SerializeField]
	private ScrollViewSystem m_viewSystem;

	/// <summary>
	/// Filter flags are passed as "_cache" to PopupAlbumViewSettings and replaced by the dictionary
	/// it returns.
	/// </summary>
	private Dictionary<int, bool> m_AlbumRefineData = new Dictionary<int, bool>();

	void Awake()
	{

	}

	public override void Initialize (Dictionary<string,object> data, System.Action<Dictionary<string,object>> cb)
	{
		base.Initialize (data, cb);

		//スクロールビューシステムの設定
		m_Album.SetScrollViewSystem(m_viewSystem, this);
		m_Album.LoadMonster();

		Load();
	}

	private void Load()
	{
		// These are plain assignments, so they replace whatever handlers were set before.
		MonsterManager.monsterIconOnPress = (monster) =>
		{
			if (MonsterManager.isIgnoreIconCallbacks)
			{
				return;
			}
			
			// 図鑑所持アイコンが選択されたときは、モンスター詳細Modalを開く
			if (monster.IconState == UIMonsterData.ICON_STATE.ALBUM_OWN_MONSTER)
			{
				// The flag is set before the modal opens and cleared in its close callback, which
				// blocks both handlers in the meantime.
				MonsterManager.isIgnoreIconCallbacks = true;

				Dictionary<string, object> changeMonsterData = new Dictionary<string, object>();
				changeMonsterData.Add("MonsterId", monster.data.MonsterId);
				changeMonsterData.Add("auraOff", true);
				changeMonsterData.Add("MonsterAlbum", true);
				int OverrideSkinId = 0;
				// A missing override skin is sent as 0.
				if (monster.data.OverrideSkinId != null) OverrideSkinId = monster.data.OverrideSkinId.Value; 
				changeMonsterData.Add("OverrideSkinId", OverrideSkinId);
				UIManager.ShowModal("ModalMonsterInformation", changeMonsterData, (returnData) =>
				                    {
					MonsterManager.isIgnoreIconCallbacks = false;
				});
			}
		};
		
		MonsterManager.monsterIconOnTouch = (monster) =>
		{
			if (MonsterManager.isIgnoreIconCallbacks)
			{
				return;
			}
			
			// 図鑑所持アイコンが選択されたときは、リーダーモンスターを変更する
			if (monster.IconState == UIMonsterData.ICON_STATE.ALBUM_OWN_MONSTER)
			{
				// The chosen leader goes back to the caller under "leaderMonsterChanged" before
				// the window hides.
				AddToReturnData("leaderMonsterChanged", monster.leaderMonsterData);
				
				Hide();
			}
		};
	}

	// レア度・国タイプ・エレメントタイプ・入手状況切り替え
	public void OnTapAbilityRefine()
	{
		Dictionary<string, object> argData = new Dictionary<string, object>
		{
			{"albumList", m_Album},
			{"_cache", m_AlbumRefineData},
		};
		
		UIManager.ShowModal("PopupAlbumViewSettings", argData, (returnData) =>
		                    {
			// A null return leaves the cached filter flags unchanged.
			if(returnData == null)
				return;
			
			//リターンが検索内容の場合は更新処理を入れる
			if(returnData.ContainsKey("_cache"))
			{
				m_AlbumRefineData = UIUtil.GetData<Dictionary<int, bool>>(returnData, "_cache");
			}
		});
	}
}
