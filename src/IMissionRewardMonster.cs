/// <summary>
/// ミッションで使用するデータで使うモンスター情報のインターフェイス
/// </summary>
public interface IMissionRewardMonster {
	// モンスター情報の基礎部分
	userMonsterData BaseMonster { get; }
	// キラキラアイコン表示モンスターのID
	int HitMonsterId { get; }
	// キラキラアイコン表示となったキャラに必要なソウル数
	int HitSouls { get; }
	// スロットに埋めたあと余ったアイテムのリスト
	System.Collections.Generic.List<AssetData> SoulOverItems { get; set; }
}
