/*
 * Shows one ability equip slot in one of three states: locked with the player rank that opens it,
 * open but empty, or filled with an ability. Initialize reads the slot index, lock flag, artifact
 * id, level and own-deck flag from the data passed through the base class, then SetUpData turns
 * objects on or off and fills the labels. UpdateData lets the owner change the lock, id and level
 * later and redraw. It keeps the slot index and own-deck flag read by Initialize.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// アビリティ装備スロット用パーツ
/// </summary>
public class ListPartEquipArtifact : UICommonWidget
{
	[SerializeField]
	private UILabel		rare_label;			// アビリティレアリティ
	[SerializeField]
	private UILabel		name_label;			// アビリティ名
	[SerializeField]
	private UILabel		description_label;	// アビリティの効果
	[SerializeField]
	private UITexture	af_texture;			// アビリティのアイコン
	[SerializeField]
	private GameObject	lock_obj;			// スロットのロックオブジェクト
	[SerializeField]
	private GameObject	info_obj;			// アビリティ情報オブジェクト（NGUI上でEmptyはいっている）
	[SerializeField]
	private UILabel		level_label;		// アビリティ装備状態時のレベル
	[SerializeField]
	private UILabel		empty_label;		// 空のスロットがある場合の表示

	/// <summary>
	/// Used only to ask ArtifactManager which rank opens this slot while it is locked.
	/// </summary>
	private int		m_slotIdx;	// スロットのインデックス
	/// <summary>
	/// Initialize reads this with a default of true, so data without a lock key draws the slot as
	/// locked.
	/// </summary>
	private bool	m_lock;		// スロットがロックかどうか
	/// <summary>
	/// Zero means nothing is equipped, and SetUpData then shows the empty-slot message instead of
	/// ability details.
	/// </summary>
	private int		m_artifactId; 	// 装備しているアビ識別ID
	private int		m_level;	// アビリティのレベル
	private bool	m_isMyDeck; // 自分のデッキかどうか

	//////////////////////////////////////////////////////////////////////////
	// メソッドオーバーライド
	//////////////////////////////////////////////////////////////////////////

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="data"></param>
	/// <param name="cb"></param>
	public override void Initialize( Dictionary<string, object> data, Action<Dictionary<string,object>> cb)
	{
		// 変数の初期化
		m_lock = false;
		m_artifactId = 0;
		m_level = 0;

		// 親のInitializeを呼び出す
		base.Initialize( data, cb );

		// スロットインデックスの取得
		m_slotIdx = UIUtil.GetData<int>( m_data, "slotIdx", 0 );

		// スロットのロックを取得
		m_lock = UIUtil.GetData<bool>( m_data, "lock", true );

		// 装備しているアビ識別IDの取得
		m_artifactId = UIUtil.GetData<int>( m_data, "artifact_id", 0 );

		// アビリティが装備しているのであれば、レベルの取得
		m_level = UIUtil.GetData<int>( m_data, "level", 0 );

		// 自分のデッキかどうか
		m_isMyDeck = UIUtil.GetData<bool>( m_data, "isMyDeck", false );

		// 表示データをセットアップ
		SetUpData();
	}

	//////////////////////////////////////////////////////////////////////////
	// privateメソッド
	//////////////////////////////////////////////////////////////////////////

	/// <summary>
	/// 表示データをセットアップ
	/// </summary>
	private void SetUpData()
	{
		// Lock is checked before the artifact id, so a locked slot shows its opening rank even
		// when an artifact id was also passed.
		if (m_lock) {
			// オープンしていないスロット

			// ロック表示対応
			af_texture.gameObject.SetActive( false );
			lock_obj.SetActive( true );
			info_obj.SetActive( false );

			// 対象のランクを取得して表示
			int rank = Singleton<ArtifactManager>.Instance.GetSlotOpenUserRank( m_slotIdx );
			empty_label.gameObject.SetActive( true );
			// The localized text, or the fallback, gets the rank put in place of {0}; with a rank
			// of 20 it reads as the unlock at rank 20.
			empty_label.text = UIUtil.Format(UIManager.LocalizeKey("ARTIFACT_ICON_SLOT_OPEN_TEXT_LONG", "ランク{0}で解放"), rank);
		} else {
			// オープンしているスロット
			lock_obj.SetActive( false );
			// Every state sets empty_label and af_texture explicitly, because UpdateData redraws
			// the same widget and must hide whatever the previous state showed.
			if (m_artifactId == 0) {
				// 空のスロットの場合

				// ロック表示対応
				af_texture.gameObject.SetActive( false );
				info_obj.SetActive( false );

				// 空スロットの表示
				empty_label.gameObject.SetActive( true );
				// The player's own deck gets a prompt to set a card; anyone else's deck gets a
				// plain statement that none is set.
				if (m_isMyDeck) {
					empty_label.text = UIManager.LocalizeKey("ARTIFACT_MY_DECK_SLOT_EMPTY", "アビリティカードをセットしよう！");
				} else {
					empty_label.text = UIManager.LocalizeKey("ARTIFACT_DECK_SLOT_EMPTY", "アビリティカードがセットされていません");
				}
			} else {
				// アビリティがセットされている場合
				af_texture.gameObject.SetActive( true );
				info_obj.SetActive( true );
				empty_label.gameObject.SetActive( false );

				// アビリティのマスターデータを取得
				ArtifactMasterCache af_master = Singleton<ArtifactManager>.Instance.GetArtifactMaster( m_artifactId );

				// レベルを設定
				level_label.text = string.Format(UIManager.LocalizeKey("ARTIFACT_EQUIP_LEVEL_TEXT"), m_level);

				// アビリティのデータを設定
				rare_label.text						= af_master.Rarity.ToString();
				name_label.text						= af_master.Name;
				// The effect text is computed from both the ability id and m_level, so an
				// UpdateData call that only changes the level still changes this description.
				description_label.text				= CalcArtifact.LevelEffectValueDescription( af_master.AfId, m_level );

				AssetManager.SetArtifactIconTexture(af_master.AfId, af_texture);
			}
		}
	}

	/// <summary>
	/// データを更新
	/// </summary>
	/// <param name="_lock">スロットロック</param>
	/// <param name="_afId">アビリティ識別ID</param>
	/// <param name="_level">アビリティのレベル</param>
	public void UpdateData( bool _lock,int _afId,int _level )
	{
		// ロック番号
		m_lock = _lock;

		// アビリティ識別ID
		m_artifactId = _afId;

		// アビリティのレベル
		m_level = _level;

		// データを更新する
		SetUpData();
	}
}
