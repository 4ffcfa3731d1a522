/*
 * Plays a queue of UI effects for a workshop exchange. Initialize copies the reward data, effect
 * names, asset lists, skip flag and cooldown from the window data, then starts PlayEffects. Each
 * effect is instantiated under m_effectPos on the 2DNoBlur layer; if it carries a
 * WorkshopEffectObj, its textures are filled from the base, prize and needed assets. PlayEffects
 * waits while each effect's ParticleSystem plays, then waits the cooldown and hides the window,
 * and OnSkip can jump the playing animation and particles to WorkshopEffectObj.SkipPoint.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ModalWorkshopEffect : UIWindow
{
	[SerializeField]
	private	Transform	m_effectPos = null;
	[SerializeField]
	private	UIPanel		m_panel = null;


	/// <summary>
	/// Seconds to wait after the last effect when the data gives no CooldownTime.
	/// </summary>
	private	float		DEFAULT_COOLDOWN_TIME = 0.5f;					///< クールダウンのデフォルト時間

	private	ExchangeRewardData		m_exchangeRewardData = null;			///< 交換報酬データ
	private	List<string>			m_effectNames = null;					///< エフェクト名リスト
	private	AssetData				m_baseAsset = null;						///< ベースのアセット
	private	List<AssetData>			m_prizeAssetList = null;				///< プレゼント内容のアセットリスト
	private	List<AssetData>			m_needAssetList = null;					///< 交換のために必要なアセットリスト
	private	bool					m_isEnableSkip = false;					///< エフェクトスキップの可否
	private	float					m_cooldownTime = 0f;					///< クールダウン中のカウント

	private	ParticleSystem			m_effect = null;						///< パーティクルシステム
	private	WorkshopEffectObj		m_effectObj = null;						///< エフェクトオブジェクト

	/// <summary>
	/// データ準備した後に呼び出し
	/// </summary>
	/// <param name="data">Dictionary.</param>
	/// <param name="cb">Cb.</param>
	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize (data, cb);

		//データ引き継ぎ
		m_exchangeRewardData = this.GetData<ExchangeRewardData>("ExchangeRewardData", null);
		m_effectNames = this.GetData<List<string>>("EffectNames", new List<string>());
		m_baseAsset = this.GetData<AssetData>("BaseAsset", null);
		m_prizeAssetList = this.GetData<List<AssetData>>("PrizeAssetList", new List<AssetData>());
		m_needAssetList = this.GetData<List<AssetData>>("NeedAssetList", new List<AssetData>());
		// Skipping is allowed when the entry is absent.
		m_isEnableSkip = this.GetData<bool>("IsEnableSkip", true);
		m_cooldownTime = this.GetData<float>("CooldownTime", DEFAULT_COOLDOWN_TIME);

		//表示ロジック
		SetPanelDepthByParent(m_panel,1);

		//エフェクト全体の初期化
		m_effectObj = null;
		//動作開始
		StartCoroutine(PlayEffects());
	}

	/// <summary>
	/// エフェクト一連の動作
	/// </summary>
	/// <returns>The effects.</returns>
	private IEnumerator PlayEffects()
	{
		//リスト内のエフェクトを順次再生
		foreach(string effectName in m_effectNames)
		{
			// Reset before each load, so a failed load or an effect without a ParticleSystem
			// leaves null and the wait loop ends at once.
			m_effect = null;
			SetEffect(effectName);
			// An effect without particles is waited on for this single frame only.
			yield return new WaitForEndOfFrame();

			while(m_effect != null && m_effect.isPlaying == true)
			{
				yield return new WaitForEndOfFrame();
			}
		}

		//余韻
		yield return new WaitForSeconds(m_cooldownTime);

		//閉じる
		Hide();
	}

	/// <summary>
	/// エフェクトをステージに配置する
	/// </summary>
	/// <param name="effectName">Effect name.</param>
	private void SetEffect(string effectName)
	{
		//エフェクト読み込み
		GameObject effectObj = AssetManager.UIEffects.GetObject<GameObject>(effectName);

		//ロード失敗
		if(effectObj == null)
		{
			// A missing asset is skipped; PlayEffects moves on to the next name after one frame.
			return;
		}

		//エフェクト生成
		GameObject effect = Instantiate(effectObj);

		if(effect != null && effect.transform != null)
		{
			//アニメーション設定
			effect.transform.parent = m_effectPos;
			effect.SetActive(true);
			effect.transform.localPosition = Vector3.zero;

			//2Dレイヤー指定
			UIUtil.RecursiveLayerChange(effect.transform, LayerMask.NameToLayer("2DNoBlur"));

			//パーティクル
			m_effect = effect.GetComponent<ParticleSystem>();

			//メモ：WorkshopEffectObjじゃなくてもアニメーションするものがある事情からあえて
			//先にアニメーションの動作をここに居れる事に対応
			Animation anime = effect.GetComponent<Animation>();
			if(anime)
			{
				anime.Play();
			}

			//オブジェクト
			WorkshopEffectObj sourceObj = effect.GetComponent<WorkshopEffectObj>();

			//オブジェクトが存在した場合
			if(sourceObj)
			{
				//タグ要素をここで制御する事が可能
				m_effectObj = sourceObj;

				//メイン素材
				foreach(UITexture mainTex in sourceObj.MainTexList)
				{
					//未実装
					if(mainTex == null)
					{
						continue;
					}
					else if(m_baseAsset != null && m_exchangeRewardData.buttonType == ExchangeRewardData.BUTTON_TYPE.REFINE)
					{
						// The base asset appears only for REFINE exchanges; in every other case
						// the main textures are hidden.
						AssetData.SetAssetTexture(mainTex, m_baseAsset.AssetCategoryId, m_baseAsset.AssetValue, m_baseAsset.AssetNum);
						mainTex.enabled = true;
					}
					else
					{
						mainTex.enabled = false;
					}
				}

				//メインエフェクト
				foreach(GameObject mainTexEffect in sourceObj.MainTexEffectList)
				{
					//未実装
					if(mainTexEffect == null)
					{
						continue;
					}
					else if(m_exchangeRewardData.buttonType == ExchangeRewardData.BUTTON_TYPE.REFINE)
					{
						UIUtil.SetActive(mainTexEffect, true);
					}
					else
					{
						UIUtil.SetActive(mainTexEffect, false);
					}
				}

				//報酬テクスチャ
				if(sourceObj.RewardTex != null)
				{
					// Always uses the first prize group entry, so the reward data must hold at
					// least one.
					AssetData.SetAssetTexture(sourceObj.RewardTex, m_exchangeRewardData.prizeAssetGroup[0].AssetCategoryId, m_exchangeRewardData.prizeAssetGroup[0].AssetValue, m_exchangeRewardData.prizeAssetGroup[0].AssetNum);
					UIUtil.SetActive(sourceObj.RewardTex, true);
				}
				else
				{
					UIUtil.SetActive(sourceObj.RewardTex, false);
				}

				//素材
				if(sourceObj.NeedAssetTexList != null)
				{
					//初期は全て非表示に
					for(int index = 0; index < sourceObj.NeedAssetTexList.Count; index++)
					{
						// NeedAssetEffectList is indexed alongside NeedAssetTexList and must be at
						// least as long.
						UIUtil.SetActive(sourceObj.NeedAssetTexList[index], false);
						UIUtil.SetActive(sourceObj.NeedAssetEffectList[index], false);
					}

					//エフェクトオブジェクトが持つ素材表記の位置
					List<List<int>> rollIndexsList = new List<List<int>>(){
						new List<int>(){0},			//1
						new List<int>(){3, 4},		//2
						new List<int>(){0, 3, 4},	//3
						new List<int>(){1, 2, 3, 4},//4
						new List<int>(){0, 1, 2, 3, 4},	//5
					};
					//表示
					for(int needAssetIndex = 0; needAssetIndex < m_needAssetList.Count; needAssetIndex++)
					{
						// The slot layout depends on how many assets are needed; the table covers
						// one to five. Example: two assets fill slots 3 and 4, and four fill slots
						// 1 to 4.
						int rollIndex = rollIndexsList[m_needAssetList.Count - 1][needAssetIndex];
						UIUtil.SetActive(sourceObj.NeedAssetTexList[rollIndex], true);
						UIUtil.SetActive(sourceObj.NeedAssetEffectList[rollIndex], true);
						AssetData.SetAssetTexture(sourceObj.NeedAssetTexList[rollIndex], m_needAssetList[needAssetIndex].AssetCategoryId, m_needAssetList[needAssetIndex].AssetValue, m_needAssetList[needAssetIndex].AssetNum);
					}
				}
			}
		}
	}

	/// <summary>
	/// エフェクトスキップ
	/// </summary>
	public void OnSkip()
	{
		//不許可
		if(m_isEnableSkip == false)
		{
			return;
		}

		//オブジェクト不在
		if(m_effectObj == null)
		{
			return;
		}

		//アニメ要素
		Animation anime = m_effectObj.GetComponent<Animation>();

		// The jump happens only while the playing clip is still before SkipPoint, so a skip near
		// the end does nothing.
		if(anime != null)
		{

			string skipName = string.Empty;
			// Takes the first animation state that is playing; if none is playing, skipName stays
			// empty.
			foreach(AnimationState state in anime)
			{
				if(anime.IsPlaying(state.name))
				{
					skipName = state.name;
					break;
				}
			}


			//終了まで短い場合はスキップさせない
			///@note iphone4sで存在しない場合の例外対策
			if(anime[skipName] != null && (anime[skipName].time < WorkshopEffectObj.SkipPoint))
			{
				//スキップにふさわしい位置にジャンプ
				anime[skipName].time = WorkshopEffectObj.SkipPoint;

				// The particles jump to the same time so they stay in step with the animation.
				if(m_effect != null)
				{
					m_effect.time = WorkshopEffectObj.SkipPoint;
				}
			}
		}
	}
}
