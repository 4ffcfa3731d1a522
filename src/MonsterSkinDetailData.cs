/*
 * One evolution step of a skin, with the image variation it uses and the skin group it belongs to;
 * the private setters mean values can only be set by CreateInstance.
 */
using UnityEngine;

/// <summary>
/// モンスター着せ替え詳細データ
/// </summary>
public class MonsterSkinDetailData
{
	public MonsterSkinDetailData()
	{
	}
	/// <summary>
	/// 着せ替え詳細ID
	/// </summary>
	public int MonsterSkinDetailId
	{
		get;
		private set;
	}
	/// <summary>
	/// 着せ替えID
	/// </summary>
	public int MonsterSkinId
	{
		get;
		private set;
	}
	/// <summary>
	/// 進化段階
	/// </summary>
	public int EvolutionStep
	{
		get;
		private set;
	}
	/// <summary>
	/// 画像バリエーションID
	/// </summary>
	public int ImgId
	{
		get;
		private set;
	}
	/// <summary>
	/// 着せ替えｸﾞﾙｰﾌﾟNo
	/// </summary>
	public int SkinGroupNo
	{
		get;
		private set;
	}
	/// <summary>
	/// 着せ替え詳細情報のインスタンスを生成
	/// </summary>
	public static MonsterSkinDetailData CreateInstance(MonsterSkinDetailTable.MonsterSkinDetailData skinDetailData, MonsterSkinTable.MonsterSkinData skinData)
	{
		if (skinDetailData == null) {
			return null;
		}
		
		// SkinGroupNo comes from the parent skin row, not the detail row, so skinData must not be
		// null here or a NullReferenceException is thrown; a null detail row returns null before
		// that.
		return new MonsterSkinDetailData ()
		{
			MonsterSkinDetailId = skinDetailData.MonsterSkinDetailId,
			MonsterSkinId = skinDetailData.MonsterSkinId,
			EvolutionStep = skinDetailData.EvolutionStep,
			ImgId = skinDetailData.ImgId,
			SkinGroupNo = skinData.SkinGroupNo
		};
	}
}
