/*
 * Shows event skill patterns with their point costs and tracks which skill button is selected.
 * Initialize sorts the patterns by ascending Point, labels them and fills reusable pattern
 * widgets, while OnSkillLoad moves the highlight sprite between buttons.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class WidgetSkillEvent : UICommonWidget
{
	const string NormalSpriteName = "Button_Square_Normal";
	const string SelectedSpriteName = "Button_Square_Emphasize";

	const float FADE_INTERVAL = 2f;
	const float FADE_ANIMATION_TIME = 0.3f;
	const float VANISH_TIME = 0.2f;
	/// <summary>
	/// Index of the highlighted button. It starts at 0, so button 0 is taken to already show
	/// SelectedSpriteName.
	/// </summary>
	int m_skillIndex = 0;

	[SerializeField]
	private List<GameObject> SkillButtonList;
	[SerializeField]
	private List<UILabel> SkillPointLabelList;
	[SerializeField]
	private List<GameObject> skillPatternObjList;
	/// <summary>
	/// Widgets are kept across Initialize calls and reused by index.
	/// </summary>
	private List<WidgetSkillPattern> m_widgetSkillPatternList = new List<WidgetSkillPattern>();

	private List<EventSkillPatternData> m_skillPatternList;

	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		if(data.ContainsKey("skillPatternList"))
		{
			m_skillPatternList = (List<EventSkillPatternData>)data["skillPatternList"];

			// Sorts the list object from the data in place, so the caller sees the new order too.
			// For example, points 300, 100, 200 become 100, 200, 300.
			m_skillPatternList.Sort((EventSkillPatternData a, EventSkillPatternData b) => 
			{
				return a.Point - b.Point;
			});

			// If there are more patterns than labels, an error is logged and nothing is drawn;
			// otherwise label i and slot i match pattern i.
			if (SkillPointLabelList.Count >= m_skillPatternList.Count)
			{
				for(int i=0; i < m_skillPatternList.Count; ++i)
				{
					string format = UIManager.LocalizeKey("EVENT_SKILL_POINT_FORMAT", "{0}Pt");
					string text = string.Format(format, m_skillPatternList[i].Point);
					SkillPointLabelList[i].text = text;
				}

				for(int i=0; i< m_skillPatternList.Count; ++i)
				{
					WidgetSkillPattern widget = null;
					// A new widget is created only when more patterns arrive than were made
					// before, and it is parented under skillPatternObjList[i].
					if (m_widgetSkillPatternList.Count > i)
					{
						widget = m_widgetSkillPatternList[i];
					}
					else
					{
						widget = (WidgetSkillPattern)UIManager.LoadCommonWidget("WidgetSkillPattern", null);
						NGUITools.AddChildWithoutInstantiate(skillPatternObjList[i], widget.gameObject);
						m_widgetSkillPatternList.Add(widget);
					}
					widget.SetSkillPattern(m_skillPatternList[i], true);
				}
			}
			else
			{
				Debug.LogError("too many skill pattern.");
			}
		}
	}

	/// <summary>
	/// Moves the selected sprite from the old button to the new one; choosing the current index
	/// changes nothing.
	/// </summary>
	public void OnSkillLoad(int index)
	{
		if(m_skillIndex != index)
		{
			SkillButtonList[m_skillIndex].GetComponent<UIButton>().normalSprite = WidgetSkillEvent.NormalSpriteName;
			SkillButtonList[index].GetComponent<UIButton>().normalSprite = WidgetSkillEvent.SelectedSpriteName;
			m_skillIndex = index;
		}
	}

	public int GetSkillIndex(){return m_skillIndex;}
	
	enum DIRECTION
	{
		UP,
		RIGHT,
		DOWN,
		LEFT,
	}

	enum ANIMATION_STATE
	{
		STATE_NONE,
		STATE_FADE_OUT,
		STATE_ROTATION,
		STATE_FADE_IN,
	}
}
