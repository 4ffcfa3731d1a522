/// <summary>
/// ガチャ詳細「コラボガチャ」や「レアフェスガチャ」など特別な属性のキャラの場合のモンスターのデータクラス
/// </summary>
public class GachaTopMonster : GachaMonster
{
	/// <summary>
	/// モンスター個別設定：ボーナス
	/// </summary>
	public enum Settings
	{
		/// <summary>
		/// ボーナス
		/// </summary>
		IS_BONUS = 1,

		/// <summary>
		/// ニュー
		/// </summary>
		IS_NEW   = 2,

		/// <summary>
		/// キラー
		/// </summary>
		IS_KILLER   = 4,
	};

	/// <summary>
	/// 限定タイプ
	/// </summary>
	public int limitType;

	/// <summary>
	/// 対戦相手モンスター情報のID
	/// </summary>
	public int vsMonsterId;

	/// <summary>
	/// 誕生地の名前
	/// </summary>
	public string areaName;
	
	/// <summary>
	/// 説明テキスト
	/// </summary>
	public string description;

	/// <summary>
	/// スキル説明テキスト
	/// </summary>
	public string skillDescription1;

	/// <summary>
	/// スキル説明色
	/// </summary>
	public int skillDescriptionColor1;

	/// <summary>
	/// 説明スキルテキスト2
	/// </summary>
	public string skillDescription2;

	/// <summary>
	/// スキル説明色2
	/// </summary>
	public int skillDescriptionColor2;

	/// <summary>
	/// 映画タイプのガチャ再生URL<br/>
	/// 入っていれば機能が解放されている
	/// </summary>
	public string movieUrl;

	/// <summary>
	/// マーキー情報
	/// </summary>
	public MarqueeData marqueeData;

	/// <summary>
	/// モンスター設定
	/// </summary>
	public int settings { private get; set; }

	/// <summary>
	/// Settings is a bit field; the values 1, 2 and 4 can be combined, e.g. 3 means both bonus and
	/// new.
	/// </summary>
	public bool IsSetting( Settings s ){ return (this.settings & (int)s) > 0; }

}
