/*
 * Displays a skill event popup. It looks up the treasure event by EventID and its current term,
 * then shows bonus rows according to the setting's Type. It sorts the skill patterns by Point,
 * creates WidgetSkillEvent with that list, and loads one drum-roll album per pattern. Each frame,
 * Update shows the album matching the widget's current skill index. The static monster icon touch
 * handler is replaced so that touching an owned album monster opens its information modal.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopupSkillEvent : UIWindow
{
	/// <summary>
	/// Each panel gets its depth set relative to this window after the widget loads.
	/// </summary>
	[SerializeField] private List<UIPanel>	scrollViewPanelList;		//スクロールバーに設定するパネルリスト

	//イベント対象モンスターリスト
	[SerializeField]
	private List<GameObject> eventMonsterAlbumList = new List<GameObject>();
	/// <summary>
	/// Index of the visible album, kept so Update knows which one to hide on a change.
	/// </summary>
	private int m_skillIndex;

	private WidgetSkillEvent widgetSkillEvent;
    [SerializeField] private GameObject skillWidgetParent;

	[SerializeField] private UILabel bonusTitle;
	[SerializeField] private List<GameObject> attributeBonusList = new List<GameObject>();
	[SerializeField] private List<GameObject> skillTypeBonusList = new List<GameObject>();

	List<EventSkillPatternData> m_skillPatternList;

	/// <summary>
	/// ページ初期化コールバック
	/// </summary>
	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb){
		base.Initialize(data, cb);

		// These are static handlers, so they stay set after this popup closes until some other
		// code replaces them.
		MonsterManager.monsterIconOnPress = null;
		MonsterManager.monsterIconOnTouch = delegate(UIMonsterData monster)
		{
			
			// isIgnoreIconCallbacks stays true while the information modal is open, so further
			// touches are ignored until it closes.
			if( MonsterManager.isIgnoreIconCallbacks ){return;}
			
			//アイコンにタッチしたときの制御メソッド 
			if( monster.IconState == UIMonsterData.ICON_STATE.ALBUM_OWN_MONSTER ){
				MonsterManager.isIgnoreIconCallbacks = true;
				Dictionary<string, object> data = new Dictionary<string, object>();
				data.Add("MonsterId", monster.data.MonsterId);
				data.Add("auraOff", true);
				data.Add ("MonsterAlbum", true);
                UIManager.ShowModal("ModalMonsterInformation", data, delegate(Dictionary<string, object> x) {
					MonsterManager.isIgnoreIconCallbacks = false;
                });
			}
		};

		#region イベントデータ取得
		Dictionary<string, object> widgetData = new Dictionary<string, object>();

		// A missing EventID is logged, and the lookup then proceeds with 0.
		int eventId = 0;
		//指定したイベントIDのデータを取得する
		if (data.ContainsKey ("EventID")) {
			eventId = (int)data["EventID"];
		}else{
			Debug.LogError("event id is null");
		}

		TreasureEventInfo eventInfo = masterDataManager.Instance.worldQuestData.GetTreasureEventInfo(eventId);

		// Without event info or a current term, the window hides and the rest of the setup is
		// skipped.
		if(eventInfo == null){
			Hide();
			return;
		}

		TreasureEventTermInfo currentTermEventInfo = eventInfo.GetCurrentEventTermInfo();
		if(currentTermEventInfo == null){
			Hide();
			return;
		}
		#endregion

		#region ボーナス表示
		// Every row is hidden first, so only rows filled from the current setting end up visible.
		for( int i = 0; i < attributeBonusList.Count; i++ ){
			attributeBonusList[i].SetActive(false);}
		for( int i = 0; i < skillTypeBonusList.Count; i++ ){
			skillTypeBonusList[i].SetActive(false);}

		//ボーナステキスト変更
		var setting = currentTermEventInfo.EventSettingInfo;
		if(setting != null){
			// Type is padded to two digits, so Type 1 gives the key SKILL_EVENT_BONUS_TITLE_01.
			bonusTitle.text = UIManager.LocalizeKey(string.Format("SKILL_EVENT_BONUS_TITLE_{0:D2}", setting.Type));

			for(int i = 0; i < setting.SettingDataList.Count; i++){
				var value = setting.SettingDataList[i].value;
				// The rate is divided by 100 and shown with one decimal, so 150 displays as "1.5".
				var rate = setting.SettingDataList[i].rate / 100.0f;
				// Type 1 fills attribute rows and type 2 fills skill-type rows, while other types
				// leave every row hidden. Entry i fills row i, so the matching list needs at least
				// as many rows as there are entries.
				switch(setting.Type){
					case 1:
						attributeBonusList[i].gameObject.transform.Find("Title").GetComponent<UILabel>().text = UIManager.LocalizeKey(string.Format("ATTRIBUTE_BONUS_{0:D2}", value));
						attributeBonusList[i].gameObject.transform.Find("Rate").GetComponent<UILabel>().text = string.Format("{0:0.0}", rate);

						UISprite sprite = attributeBonusList[i].gameObject.transform.Find("Attribute").GetComponent<UISprite>();
						MonsterManager.SetAttributeSprite(value, sprite);

						attributeBonusList[i].gameObject.SetActive(true);
						break;
					case 2:
						skillTypeBonusList[i].gameObject.transform.Find("Title").GetComponent<UILabel>().text = UIManager.LocalizeKey(string.Format("SKILL_TYPE_BONUS_{0:D2}", value));
						skillTypeBonusList[i].gameObject.transform.Find("Rate").GetComponent<UILabel>().text = string.Format("{0:0.0}", rate);

						skillTypeBonusList[i].gameObject.SetActive(true);
						break;
				}
			}
		}

		#endregion

		//スキルパターン取得
		m_skillPatternList = currentTermEventInfo.SkillPatternDataList;

		if( m_skillPatternList == null){ Debug.LogError("skill pattern list is null."); }
		//スキルパターンのポイント順にソート
		m_skillPatternList.Sort((a, b)=> 
			{
				// Sorts ascending by Point using subtraction, so a pattern with 10 comes before
				// one with 30.
				return a.Point - b.Point;
			});
		widgetData.Add ("skillPatternList", m_skillPatternList);

		// The widget is created after sorting, so it receives the list in Point order.
		UIBase obj = UIManager.LoadCommonWidget("WidgetSkillEvent",widgetData, skillWidgetParent.transform);
		widgetSkillEvent = obj.GetComponent<WidgetSkillEvent>();

        for(int i = 0; i < scrollViewPanelList.Count; i++){
			SetPanelDepthByParent(scrollViewPanelList[i]);
		}
		
		// The starting index comes from the widget, and its album is expected to be the one shown
		// by default.
		m_skillIndex = widgetSkillEvent.GetSkillIndex();

		//読み込んだスキルパターンのリスト分ループする
		for(int i = 0; i < m_skillPatternList.Count; i++){
			//ドラムロール情報取得
			DrumRollViewEventMonster drumRollView = eventMonsterAlbumList[i].GetComponent<DrumRollViewEventMonster>();
			
			//スキルパターンから条件に合うモンスター参照IDリストを取得する
			var monsterList = Singleton<MonsterManager>.Instance.GetMonsterListBySkillPattern(m_skillPatternList[i]);
			
			//条件に合うリストをアルバムに渡してロードする
			drumRollView.LoadMonsterData(monsterList);
			
		}

		// Only the first album is shown initially, which requires at least three album entries.
		eventMonsterAlbumList[0].SetActive(true);
		eventMonsterAlbumList[1].SetActive(false);
		eventMonsterAlbumList[2].SetActive(false);
	}

	private void Update(){
		#region //スキルポイント変更
		if(widgetSkillEvent != null){
			// The widget is polled every frame. When its index changes, the old album is hidden
			// and the new one shown, so the index must be valid for eventMonsterAlbumList.
			int skillIndex = widgetSkillEvent.GetSkillIndex();
			if(skillIndex != m_skillIndex){
				eventMonsterAlbumList[m_skillIndex].SetActive(false);
				eventMonsterAlbumList[skillIndex].SetActive(true);
				m_skillIndex = skillIndex;
			}
		}
		#endregion
	}
}
