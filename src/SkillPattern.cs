/*
 * Fills one skill row in a list. The constructor caches its labels and sprite. SetData creates a
 * WidgetSkillPattern under the "pattern" child on its first call, then fills name, description and
 * number. BlackOut and ActiveTrue hide or show the row's parts. lockFlag forwards to the pattern
 * widget.
 */
using UnityEngine;

public class SkillPattern
{

	Transform			tf;
	UILabel				name;
	UILabel				desc;
	UILabel				skillNum;
	UITexture			icon;
	GameObject			pattern;
	UISprite			bg;
	WidgetSkillPattern	wsp;
	GameObject			skillUseNumObject;
	UILabel				skillUseNumLabel;
	
	/// <summary>
	/// Set-only. Locking hides the pattern widget. Before SetData has created wsp, the value is
	/// only stored and is not applied later.
	/// </summary>
	public bool lockFlag{ set{ _lockFlag = value; if( wsp != null ) wsp.SetSkillPatternActive( !_lockFlag ); } }
	bool _lockFlag = false;
	
	public SkillPattern( GameObject _obj )
	{
		// A null object leaves every field null.
		if ( _obj == null ) return;
		tf = _obj.transform;
		name = tf.FindChild("SkillName").GetComponent<UILabel>();
		desc = tf.FindChild("SkillDescription").GetComponent<UILabel>();
		skillNum = tf.FindChild("ttl_skill").GetComponent<UILabel>();
		pattern  = tf.FindChild("pattern").gameObject;
		bg		 = tf.FindChild("BG").GetComponent<UISprite>();
		
		// Optional use-count badge; when absent, both badge fields stay null and badge updates are
		// skipped.
		Transform batch = tf.FindChild("Bacth");
		if(batch != null){
			skillUseNumObject = batch.gameObject;
			skillUseNumLabel  = skillUseNumObject.transform.FindChild("Label").gameObject.GetComponent<UILabel>();
		}
	}
	
	
	public void SetData( actionSkillMasterData _asmd, string _skillNum, int _skillLimitNum = -1 )
	{
		// The pattern widget is created once and reused on later calls.
		if( wsp == null ){
			wsp = (WidgetSkillPattern)UIManager.LoadCommonWidget( "WidgetSkillPattern", null, null , true);
			NGUITools.AddChildWithoutInstantiate( pattern, wsp.gameObject );
		}
		
		if( _asmd != null ){
			name.text = _asmd.SkillName;
			desc.text = _asmd.SkillDescription;
			skillNum.text = _skillNum;
			wsp.SetSkillPattern( _asmd.SkillID, true );
			wsp.SetSkillPatternActive( true );
		}
		
		// The default -1 hides the badge. Any other value, including 0, is shown.
		if( _skillLimitNum != -1 ){
			if( skillUseNumObject != null ){
				skillUseNumLabel.text = _skillLimitNum.ToString();
				skillUseNumObject.SetActive( true );
			}
		} else {
			if( skillUseNumObject != null ){
				skillUseNumObject.SetActive( false );
			}
		}
	}
	
	/// <summary>
	/// The background sprite is left visible. ActiveTrue turns it on but does not restore the
	/// badge.
	/// </summary>
	public void BlackOut(){
		pattern.gameObject.SetActive( false );
		name.gameObject.SetActive( false );
		desc.gameObject.SetActive( false );
		skillNum.gameObject.SetActive( false );
		if( skillUseNumObject != null ){
			skillUseNumObject.SetActive( false );
		}
	}
	
	public void ActiveTrue(){
		pattern.gameObject.SetActive( true );
		name.gameObject.SetActive( true );
		desc.gameObject.SetActive( true );
		skillNum.gameObject.SetActive( true );
		bg.gameObject.SetActive( true );
	}
	
}
