/*
 * Sets up the album list with its scroll view and loads the monsters. It then installs one handler
 * as both the press and touch callback on MonsterManager. The handler opens the information modal
 * only for owned icons and uses MonsterManager.isIgnoreIconCallbacks to block further icon input
 * until that modal closes. The refine settings live in a cache dictionary that goes into the
 * settings popup and is replaced by whatever the popup returns.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// モンスター図鑑の画面。まだ持っていないモンスターも含めて図鑑の順に並べ (AlbumMonsterList)、
/// 持っているモンスターを押すと詳細 (ModalMonsterInformation) を開く。
/// </summary>
public class ScreenMonsterAlbumList : UIScreen
{
	[SerializeField]
	private AlbumMonsterList m_Album;
	[SerializeField]
	private ScrollViewSystem m_viewSystem;

	/// <summary>
	/// Starts empty and is carried from one opening of the settings popup to the next.
	/// </summary>
	private Dictionary<int, bool> m_AlbumRefineData = new Dictionary<int, bool>();

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);

		m_Album.SetScrollViewSystem(m_viewSystem, this);
		m_Album.LoadMonster(true);

		// アイコンの処理は MonsterManager の共通のものなので、この画面を開くたびに置き換える
		MonsterManager.monsterIconOnPress = (monster) =>
		{
			// Ignored while an information modal is open, and for any icon that is not an owned
			// album monster.
			if (MonsterManager.isIgnoreIconCallbacks || monster.IconState != UIMonsterData.ICON_STATE.ALBUM_OWN_MONSTER)
			{
				return;
			}
			// Set before the modal opens, so a second tap in the meantime is dropped; the modal's
			// close callback clears it again.
			MonsterManager.isIgnoreIconCallbacks = true;
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add("MonsterId", monster.data.MonsterId);
			param.Add("auraOff", true);
			param.Add("MonsterAlbum", true);
			// Sends 0 when the monster has no override skin.
			param.Add("OverrideSkinId", monster.data.OverrideSkinId != null ? monster.data.OverrideSkinId.Value : 0);
			UIManager.ShowModal("ModalMonsterInformation", param, (returnData) =>
			{
				MonsterManager.isIgnoreIconCallbacks = false;
			});
		};
		MonsterManager.monsterIconOnTouch = MonsterManager.monsterIconOnPress;
	}

	/// <summary>絞り込み (レア度・種族・属性・入手状況)</summary>
	public void OnTapAbilityRefine()
	{
		Dictionary<string, object> argData = new Dictionary<string, object>
		{
			{ "albumList", m_Album },
			{ "_cache", m_AlbumRefineData },
		};
		UIManager.ShowModal("PopupAlbumViewSettings", argData, (returnData) =>
		{
			if (returnData != null && returnData.ContainsKey("_cache"))
			{
				// When the popup returns nothing or no _cache key, the previous cache is kept.
				m_AlbumRefineData = UIUtil.GetData<Dictionary<int, bool>>(returnData, "_cache");
			}
		});
	}
}
