/*
 * Plays an opening sequence for a list of world event entries. A title pops in, up to ten monster
 * objects appear one by one at preset spots, and after a tap they fly into an event banner before
 * the window hides itself. Initialize builds one AnimMonster per entry and arms the sequence.
 * Update then runs a state machine that advances on tween callbacks, on polled animation flags and
 * on the shared m_waitTime countdown. The go-to-banner phase also starts a delayed coroutine that
 * pulses the banner and then shrinks and fades the title text into it, and the sequence waits for
 * both of those and for every monster.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ModalOrdealBossOpen : UIWindow
{
	enum STATE
	{
		NONE = 0,
		INITIALIZE,
		WAIT,
		TEXT,
		APPER_MONSTER,
		APPER_WAIT,
		WAIT_TAP,
		GOTO_BANNER,
		GOTO_BANNER_WAIT,
		END,
	};					
	
	// Use this for initialization
	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb ) {
		base.Initialize(data, cb );
		
		m_OpenState = STATE.INITIALIZE;
		m_IsScreenTaped = false;
		// Without a "DataList" entry the state stays INITIALIZE, which Update ignores, so no
		// animation runs.
		if(!data.ContainsKey("DataList")) return;
		
		SetBanner();
		
		List<WorldEventInfo> wList = data["DataList"] as List<WorldEventInfo>;
		// Capped at 10 because ApperPoints has ten layouts of ten slots: 12 entries give 10
		// monsters, 3 entries give 3 and use layout row 2. m_MonsterObjs must hold at least this
		// many objects.
		m_MonsterMax = wList.Count<10?wList.Count:10;
		// Every slot is hidden first, so slots beyond m_MonsterMax stay hidden for the whole
		// sequence.
		for(int i = 0; i < m_MonsterObjs.Count; i++)
		{
			m_MonsterObjs[i].SetActive(false);
		}
		Debug.Log("monste max = "+m_MonsterMax);
		m_AnimMonsterList = new List<AnimMonster>();
		for(int i = 0; i < m_MonsterMax; i++)
		{
			// A new AnimMonster component is added on each Initialize call.
			var comp = m_MonsterObjs[i].AddComponent<AnimMonster>();
			comp.Init(m_MonsterObjs[i],wList[i]);
			m_AnimMonsterList.Add(comp);
		}
		Texture headerTex = AssetManager.LoadGameObject("Images/EventBanners/Ordeal_Boss_NewOpen_logo", "Ordeal_Boss_NewOpen_logo", typeof(Texture), false, false, false, false, null) as Texture;
		// The title texture is replaced only when loading succeeds; otherwise the existing one
		// stays.
		if(headerTex != null)
		{
			m_titleTexture.mainTexture = headerTex;
		}
		m_TextObj.SetActive(false);
		// Since m_waitTime starts at 0, the next Update immediately starts the title tween.
		m_OpenState = STATE.TEXT;
	}
	
	public void OnScreenTaped()
	{
		if(m_OpenState == STATE.WAIT_TAP)
		{
			m_IsScreenTaped = true;
		}
	}
	
	void SetBanner()
	{
		Texture tex = null;
		// A positive icon id selects the "new" banner and puts that monster's icon on it;
		// otherwise the default banner is used and the icon texture is left untouched.
		int iconId = masterDataManager.Instance.worldQuestData.GetNewOrdealMonsterIconId();
		
		if(iconId > 0)
		{
			tex = AssetManager.LoadGameObject("Images/EventBanners/Map_ordeal_quest_new", "Map_ordeal_quest_new", typeof(Texture), false, false, false, false, null) as Texture;
		}
		else
		{
			tex = AssetManager.LoadGameObject("Images/EventBanners/Map_ordeal_quest_default", "Map_ordeal_quest_default", typeof(Texture), false, false, false, false, null) as Texture;
		}
		
		if(tex != null)
		{
			m_EventBannerTexture.mainTexture = tex;
			m_EventBannerTexture.gameObject.SetActive(true);
		}
		if(iconId > 0)
		{
			MonsterManager.SetMonsterIconTexture(iconId, m_EventBannerMonsterIconTexture);
		}
	}
		
	
	// Update is called once per frame
	void Update () {
		switch(m_OpenState)
		{
		default:
		break;
			
		case STATE.WAIT:
		break;
		
		case STATE.TEXT:
			if(m_waitTime <= 0.0f)
			{
				StartText();
			}
		break;
		
		case STATE.APPER_MONSTER:
			// One monster is placed per pass. The 0.01 s wait is reduced by this frame's deltaTime
			// (0.0167 at 60 fps leaves -0.0067), so the next frame passes the check again and
			// monsters appear one per frame whenever frames last longer than 0.01 s.
			if(m_waitTime <= 0.0f)
			{
				StartApperMonster();
				m_waitTime = 0.01f;
			}
			
		break;
		
		case STATE.APPER_WAIT:
			if(IsFinishAnimMonster())
			{
				FinishApperMonster();
			}
		break;
		
		case STATE.WAIT_TAP:
			// The flag can only be set in WAIT_TAP, and it is cleared here so an earlier tap
			// cannot carry over.
			if(m_IsScreenTaped)
			{
				m_OpenState = STATE.GOTO_BANNER;
				m_IsScreenTaped = false;
			}
		break;
		
		case STATE.GOTO_BANNER:
			if(m_waitTime <= 0.0f)
			{
				StartGoToBanner();
				m_waitTime = 0.01f;
			}
		break;
		
		case STATE.GOTO_BANNER_WAIT:
			if(IsFinishGoToBanner())
			{
				FinishGoToBanner();
			}
		break;
		
		
		// Waits out the 1 s set by FinishGoToBanner; NONE then stops all further state handling
		// before the window hides.
		case STATE.END:
			if(m_waitTime <= 0.0f)
			{
				m_OpenState = STATE.NONE;
				Hide();
			}
		break;
			
		}
		
		// A positive countdown falls by frame time; any value at or below zero is clamped to 0 on
		// that frame.
		if(m_waitTime > 0.0f)
		{
			m_waitTime -= Time.deltaTime;
		}
		else
		{
			m_waitTime = 0.0f;
		}
	}
	void StartText()
	{
		Debug.Log("StartText !!");
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_EVENT_MONSTER_TITLE);
		var comp = m_TextObj.GetComponent<TweenScale>();
		var delegateObj = new EventDelegate(new EventDelegate.Callback(FinishText));
		// The TweenScale finish callback moves the state to APPER_MONSTER, and the WAIT state
		// keeps Update idle until then.
		comp.onFinished.Add(delegateObj);
		comp.enabled = true;
		m_TextObj.SetActive(true);
		m_OpenState = STATE.WAIT;

	}
	void FinishText()
	{
		m_OpenState = STATE.APPER_MONSTER;
	}
	
	void StartApperMonster()
	{
		// One extra call after the last monster switches to APPER_WAIT. With zero monsters this
		// happens on the first call, before ApperPoints would be indexed with m_MonsterMax-1.
		if(m_MonsterMax == m_ApperMonsterIndex)
		{
			m_OpenState = STATE.APPER_WAIT;
			return;
		}
		
		// The appearance sound plays once per sequence, not once per monster.
		if(!m_IsApperMonsterSECalled)
		{
			GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_EVENT_MONSTER_APPER);
			m_IsApperMonsterSECalled = true;
		}
		
		
		// The row picks the layout by monster count and the column picks the appearance order:
		// with 3 monsters, the second one lands at (124, -82) with size 1.2.
		P p = ApperPoints[m_MonsterMax-1,m_ApperMonsterIndex];
		Vector3 pos = m_AnimMonsterList[m_ApperMonsterIndex].transform.localPosition;
		// Only x and y are replaced, so the object keeps its z position.
		pos.x = p.x;
		pos.y = p.y;
		m_AnimMonsterList[m_ApperMonsterIndex].transform.localPosition = pos;
		m_AnimMonsterList[m_ApperMonsterIndex].StartApperAnimation(p.size);
		m_ApperMonsterIndex++;
	}
	bool IsFinishAnimMonster()
	{
		for(int i = 0; i < m_MonsterMax; i++)
		{
			// Any monster still animating keeps the state in APPER_WAIT.
			if(!m_AnimMonsterList[i].IsFinishApperAnim) return false;
		}
		return true;
	}
	void FinishApperMonster()
	{
		m_OpenState = STATE.WAIT_TAP;
	}
	void StartGoToBanner()
	{
		if(m_MonsterMax == m_GoToMonsterIndex)
		{
			m_OpenState = STATE.GOTO_BANNER_WAIT;
			return;
		}
		if(!m_IsGoToBannerSECalled)
		{
			GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_EVENT_MONSTER_MOVE);
			m_IsGoToBannerSECalled = true;
			// The banner pulse runs outside the state machine and starts 0.25 s after the first
			// monster leaves.
			StartCoroutine(_WaitDoFunc(0.25f, StartEvnetBannerAnim));
		}
		

		// Every monster targets a point 100 units below the banner's local position, which is the
		// same point the title text later moves to.
		m_AnimMonsterList[m_GoToMonsterIndex].StartGoToBanner(new Vector2(m_EventBannerObj.transform.localPosition.x,m_EventBannerObj.transform.localPosition.y - 100));
		m_GoToMonsterIndex++;
	}
	bool IsFinishGoToBanner()
	{
		// Both the banner pulse and the text move must be over, and every monster must have
		// arrived.
		if(m_IsPlayingEventBannerAnim || m_IsPlayingTextGoToBanner)
		{
			return false;
		}
		for(int i = 0; i < m_MonsterMax; i++)
		{
			if(!m_AnimMonsterList[i].IsFinishGoToBanner) return false;
		}
		return true;
	}
	void FinishGoToBanner()
	{
		m_OpenState = STATE.END;
		m_waitTime = 1.0f; 
	}

	IEnumerator _WaitDoFunc(float _waitTime, System.Action _func)
	{
		// WaitForSeconds counts scaled time.
		yield return new WaitForSeconds(_waitTime);
		if(_func != null)
		{
			_func();
		}
	}

	void StartEvnetBannerAnim()
	{
		// Raised first so IsFinishGoToBanner keeps waiting while the banner pulses.
		m_IsPlayingEventBannerAnim = true;
		if(m_EventBannerObj == null)
		{
			return;
		}

		// Grows the banner from 0.4 to 0.5 over 0.1 s. iTween then sends "_ToSmall" to this object
		// by name, so that method name must stay in step.
		iTween.ValueTo(m_EventBannerObj, iTween.Hash("time", 0.1f, "from", 0.4f, "to", 0.5f, "easetype", iTween.EaseType.linear, 
			"onupdate", (System.Action<float>)((value) => { 
				if (m_EventBannerObj != null)
				{
					float animScale = value;
					m_EventBannerObj.transform.localScale = new Vector3(animScale, animScale, 1.0f);
				}
		}), "onComplete", "_ToSmall", "onCompleteTarget", gameObject));
	}

	void _ToSmall()
	{
		if(m_EventBannerObj == null)
		{
			return;
		}
		// Shrinks the banner back from 0.5 to 0.4 over 0.1 s, then calls FinishEventBannerAnim by
		// name.
		iTween.ValueTo(m_EventBannerObj, iTween.Hash("time", 0.1f, "from", 0.5f, "to", 0.4f, "easetype", iTween.EaseType.linear, 
			"onupdate", (System.Action<float>)((value) => { 
				if (m_EventBannerObj != null)
				{
					float animScale = value;
					m_EventBannerObj.transform.localScale = new Vector3(animScale, animScale, 1.0f);
				}
			}), "onComplete", "FinishEventBannerAnim", "onCompleteTarget", gameObject));
	
	}

	void FinishEventBannerAnim()
	{
		// The text flag is raised before the banner flag is cleared, so IsFinishGoToBanner never
		// sees both flags false between the two phases.
		m_IsPlayingTextGoToBanner = true;
		m_IsPlayingEventBannerAnim = false;
		StartMoveTextToBanner();
	}
	
	void StartMoveTextToBanner()
	{
		if(m_TextObj != null)
		{
			// Moves the text in local space to 100 units below the banner over 0.3 s. This is the
			// only one of the three tweens that reports completion.
			iTween.MoveTo(m_TextObj, iTween.Hash("y", m_EventBannerObj.transform.localPosition.y - 100.0f, "x", m_EventBannerObj.transform.localPosition.x, "islocal", true, "easetype", iTween.EaseType.easeInQuad, "time", 0.3f, "onComplete", "FinishTextGoToBanner", "onCompleteTarget", gameObject));
			// Shrinks the text from 1 to 0.2 over the same 0.3 s as the move.
			iTween.ValueTo(m_TextObj, iTween.Hash("time", 0.3f, "from", 1.0f, "to", 0.2f, "easetype", iTween.EaseType.easeInBack, 
				"onupdate", (System.Action<float>)((value) => { 
				if (m_TextObj != null)
				{
					float animScale = value;
					m_TextObj.transform.localScale = new Vector3(animScale, animScale, 1.0f);
				}
			})));

			// Widgetの値を変えるアクションならば、初期値を取れなくてもGetComponentするだけで動的に設定できるので大丈夫
			UIWidget _widget = m_TextObj.GetComponent<UIWidget>();
			// Fades the widget alpha from 1 to 0 over the same 0.3 s; the lambda captures _widget.
			iTween.ValueTo(m_TextObj, iTween.Hash("time", 0.3f, "from", 1.0f, "to", 0.0f, "easetype", iTween.EaseType.easeInQuad, 
				"onupdate", (System.Action<float>)((value) => { 
				if (m_TextObj != null)
				{
					float animScale = value;
					_widget.alpha = animScale;
				}
			})));
		}
	}
	void FinishTextGoToBanner()
	{
		// Clearing this last flag lets IsFinishGoToBanner pass once every monster has arrived.
		m_IsPlayingTextGoToBanner = false;
		
	}
	
	public override void Hide() {
		base.Hide ();
	}
	
	/// <summary>
	/// The empty override makes a back request do nothing, so the sequence cannot be cut short.
	/// </summary>
	public override void OnBack() {
	}
	
	//
	// アサイン用
	//
	
	[SerializeField]
	STATE m_OpenState;
	[SerializeField]
	GameObject m_EventBannerObj;
	[SerializeField]
	GameObject m_TextObj;
	[SerializeField]
	List<GameObject> m_MonsterObjs;
	[SerializeField]
	UITexture m_EventBannerTexture;
	[SerializeField]
	UITexture m_titleTexture;
	[SerializeField]
	UITexture m_EventBannerMonsterIconTexture;
	
	/// <summary>
	/// Holds one entry per shown monster, in data order, and has m_MonsterMax entries.
	/// </summary>
	List<AnimMonster> m_AnimMonsterList;
	/// <summary>
	/// These indexes count the monsters already started in each phase and are compared with
	/// m_MonsterMax. Initialize does not reset them.
	/// </summary>
	int m_ApperMonsterIndex = 0;
	int m_GoToMonsterIndex = 0;
	int m_MonsterMax;
	/// <summary>
	/// Seconds left before a timed state may act; states proceed once it is zero or below.
	/// </summary>
	float m_waitTime;
	bool m_IsPlayingEventBannerAnim;
	bool m_IsPlayingTextGoToBanner;
	/// <summary>
	/// These flags keep each phase's sound to a single play.
	/// </summary>
	bool m_IsApperMonsterSECalled;
	bool m_IsGoToBannerSECalled;
	bool m_IsScreenTaped;
	/// <summary>
	/// Holds a local x, y position and a size value that is passed to StartApperAnimation.
	/// </summary>
	struct P
	{
		public float x;
		public float y;
		public float size;
		public P(float _x, float _y, float _size)
		{
			x = _x;
			y = _y;
			size = _size;
		}
	};
	/// <summary>
	/// Filler for layout slots beyond the monster count.
	/// </summary>
	static P zero = new P(0.0f,0.0f,0.0f);
	/// <summary>
	/// Indexed as [count - 1, appearance order]. Zero slots are never read, because the column
	/// index is always below the count.
	/// </summary>
	P[,] ApperPoints = {
		//1匹
		{
			new P(10.0f,		-28.0f,1.3f),
			 zero,
			 zero,
			 zero,
			 zero,
			 zero,
			 zero,
			 zero,
			 zero,
			 zero,


		},
		//2匹
		{
			new P(124.0f,		-28.0f,1.3f),
			new P(-93.0f,	 	-28.0f,1.3f),
			 zero,
			 zero,
			 zero,
			 zero,
			 zero,
			 zero,
			 zero,
			 zero,
			
		},
		//3匹
		{
			new P(15.0f,		91.0f,1.2f),
			new P(124.0f,		-82.0f,1.2f),
			new P(-93.0f,	 	-82.0f,1.2f),
			 zero,
			 zero,
			 zero,
			 zero,
			 zero,
			 zero,
			 zero,
			
		},
		//4匹
		{
			new P(-20.0f,		95.0f,1.2f),
			new P(-147.0f,	 	-58.0f,1.2f),
			new P(176.0f,	 	16.0f,1.2f),
			new P(48.0f,	 	-114.0f,1.2f),
			 zero,
			 zero,
			 zero,
			 zero,
			 zero,
			 zero,
		},
		//5匹
		{
			new P(18.0f,		86.0f,1.2f),
			new P(-150.0f,	 	35.0f,1.2f),
			new P(193.0f,	 	39.0f,1.2f),
			new P(108.0f,	 	-132.0f,1.2f),
			new P(-75.0f,	 	-130.0f,1.2f),
			 zero,
			 zero,
			 zero,
			 zero,
			 zero,
		},
		//6匹
		{
			new P(2.0f,			-3.0f, 1.0f),
			new P(162.0f,			2.0f, 1.0f),
			new P(-170.0f,		-140.0f, 1.0f),
			new P(-20.0f,		-140.0f, 1.0f),
			new P(135.0f,		-140.0f, 1.0f),
			new P(-146.0f,		-3.0f, 1.0f),
			zero,
			zero,
			zero,
			zero,
		},
		//7匹
		{
			new P(-78.0f,			-1.0f, 1.0f),
			new P(82.0f,			2.0f, 1.0f),
			new P(-150.0f,	 	-140.0f, 1.0f),
			new P(0.0f,			-140.0f, 1.0f),
			new P(155.0f,		-140.0f, 1.0f),
			new P(235.0f,		2.0f, 1.0f),
			new P(-226.0f,	 	-3.0f, 1.0f),
			zero,
			zero,
			zero,
		},
		//8匹
		{
			new P(-150.0f,		127.0f, 1.0f),
			new P(0.0f,			140.0f, 1.0f),
			new P(-226.0f,	 	-3.0f, 1.0f),
			new P(-78.0f,	 	-3.0f, 1.0f),
			new P(82.0f,	 	2.0f, 1.0f),
			new P(-150.0f,		-140.0f, 1.0f),
			new P(0.0f,			-140.0f, 1.0f),
			new P(155.0f,		-140.0f, 1.0f),
			zero,
			zero,
		},
		//9匹
		{
			new P(-170.0f,		127.0f, 1.0f),
			new P(-20.0f,		140.0f, 1.0f),
			new P(-226.0f,		-3.0f, 1.0f),
			new P(-98.0f,		-3.0f, 1.0f),
			new P(52.0f,		-4.0f, 1.0f),
			new P(-170.0f,		-140.0f, 1.0f),
			new P(-20.0f,		-140.0f, 1.0f),
			new P(135.0f,		-140.0f, 1.0f),
			new P(230.0f,		-12.0f, 1.0f),
			zero,
		},
		//10
		{
			new P(-166.0f,		140.0f, 1.0f),
			new P(0.0f,			140.0f, 1.0f),
			new P(155.0f,		119.0f, 1.0f),
			new P(-78.0f,		-3.0f, 1.0f),
			new P(72.0f,		-9.0f, 1.0f),
			new P(-150.0f,		-140.0f, 1.0f),
			new P(0.0f,			-140.0f, 1.0f),
			new P(155.0f,		-140.0f, 1.0f),
			new P(235.0f,		-17.0f, 1.0f),
			new P(-226.0f,		-3.0f, 1.0f),
		},
	};
}
