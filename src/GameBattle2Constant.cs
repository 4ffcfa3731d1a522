/*
 * Maps piece types, core data and attributes to sprite names and colours for the battle view.
 * Colours come from a fixed table of 0–255 RGB rows indexed by piece type, and anything outside
 * the table falls back to white. Sprite names start from a per-type base, which adds tagged parts
 * for core attribute, owner and floor gimmick. Condition and match or animation parts are then
 * appended to that base. One shared static instance is exposed.
 */
using UnityEngine;

/// <summary>
/// バトルの表示定数(コマ・コア・アイコンのスプライト名と属性色)
/// スプライト名は "種類_番号" の形でアトラスの名前を組み立てる
/// </summary>
public class GameBattle2Constant
{
	public static readonly GameBattle2Constant instance = new GameBattle2Constant();

	/// <summary>
	/// 攻撃の評価(ダメージ表示)
	/// </summary>
	public enum _ATK_EVALUATION
	{
		_ATK_EVALUATION_NONE,
		_ATK_EVALUATION_NORMAL,
	}

	// 属性色(赤・青・緑・黄・紫)
	private static readonly float[][] ATTRIBUTE_COLOR =
	{
		new float[] { 255.0f,  64.0f,  64.0f },
		new float[] {  64.0f, 128.0f, 255.0f },
		new float[] {  64.0f, 220.0f,  64.0f },
		new float[] { 255.0f, 220.0f,  32.0f },
		new float[] { 192.0f,  64.0f, 255.0f },
	};

	private static Color toColor(float[] _rgb, float _alpha)
	{
		// Divides each channel and the alpha by 255 to reach Unity's 0–1 range, so callers pass
		// the alpha on the 0–255 scale as well.
		return new Color(_rgb[0] / 255.0f, _rgb[1] / 255.0f, _rgb[2] / 255.0f, _alpha / 255.0f);
	}

	/// <summary>
	/// コマ種類の色(落ちコマ以外は白)
	/// </summary>
	public Color getAttributeColor(gb2Puzzle._PZL_TYPE _type, float _alpha = 255.0f)
	{
		int index = (int)_type;
		// Types at or past the table length, and negative ones, get white with the requested alpha
		// instead of an index error.
		if (index < 0 || index >= ATTRIBUTE_COLOR.Length) {
			return new Color(1.0f, 1.0f, 1.0f, _alpha / 255.0f);
		}
		return toColor(ATTRIBUTE_COLOR[index], _alpha);
	}

	/// <summary>
	/// 書物コマの属性色
	/// </summary>
	public Color getBookPieceAttributeColor(monsterMasterData.MONSTER_ATTRIBUTE _attribute, float _alpha = 255.0f)
	{
		// モンスター属性は1から、コマ種類は0から
		return getAttributeColor((gb2Puzzle._PZL_TYPE)((int)_attribute - 1), _alpha);
	}

	/// <summary>
	/// コアレベルのオーラ色(レベルが高いほど濃い)
	/// </summary>
	public Color getCoreLevelAuraColor(gb2Puzzle._PZL_TYPE _type, int _lv, float _alpha)
	{
		Color color = getAttributeColor(_type, _alpha);
		// The rate grows by 0.1 per level and is capped at 1. Level 0 gives half brightness, level
		// 3 gives 0.8, and level 5 or above gives the full colour. Only red, green and blue are
		// scaled; alpha is kept.
		float rate = 0.5f + 0.1f * _lv;
		if (rate > 1.0f) {
			rate = 1.0f;
		}
		color.r *= rate;
		color.g *= rate;
		color.b *= rate;
		return color;
	}

	/// <summary>
	/// コマのスプライト名
	/// </summary>
	public string getPuzzleSpriteName(gb2Puzzle._PZL_TYPE _type, bool _match, int _coreAttribute, bool _corePlayer,
		gb2Puzzle._PIECE_CONDITION _condition, int _floorGimmickType)
	{
		string name = getPieceBaseName(_type, _coreAttribute, _corePlayer, _floorGimmickType);
		if (_condition != gb2Puzzle._PIECE_CONDITION._PIECE_CONDITION_NORMAL) {
			// The condition tag comes before the match tag, so a matched piece in condition 2 ends
			// in "_c2_on".
			name += "_c" + (int)_condition;
		}
		if (_match) {
			name += "_on";
		}
		return name;
	}

	/// <summary>
	/// コマの裏面(移動アニメ)のスプライト名
	/// </summary>
	public string getPuzzleBackSpriteName(gb2Puzzle._PZL_TYPE _type, int _anime, int _coreAttribute, bool _corePlayer,
		gb2Puzzle._PIECE_CONDITION _condition, int _floorGimmickType)
	{
		// Back sprites put the animation frame right after the base, and they never take the "_on"
		// part.
		string name = getPieceBaseName(_type, _coreAttribute, _corePlayer, _floorGimmickType) + "_back" + _anime;
		if (_condition != gb2Puzzle._PIECE_CONDITION._PIECE_CONDITION_NORMAL) {
			name += "_c" + (int)_condition;
		}
		return name;
	}

	// コマの種類ごとの名前(コアは属性と持ち主、ギミックは種類で分ける)
	private string getPieceBaseName(gb2Puzzle._PZL_TYPE _type, int _coreAttribute, bool _corePlayer, int _floorGimmickType)
	{
		string name = "pazzle_piece_" + (int)_type;
		// Types from _PZL_TYPE_DROP_MAX upward are treated as cores, which add the attribute and,
		// for the player's core, "_p". A player core with attribute 3 on gimmick 2 gives
		// "pazzle_piece_" plus the type number, then "_a3_p_g2".
		if (_type >= gb2Puzzle._PZL_TYPE._PZL_TYPE_DROP_MAX) {
			name += "_a" + _coreAttribute;
			if (_corePlayer) {
				name += "_p";
			}
		}
		// A gimmick type of 0 or less adds nothing to the name.
		if (_floorGimmickType > 0) {
			name += "_g" + _floorGimmickType;
		}
		return name;
	}

	/// <summary>
	/// 封印コアの色のスプライト名
	/// </summary>
	public string getCoreSealedColorSpriteName(int _type)
	{
		return "pazzle_sealed_" + _type;
	}

	/// <summary>
	/// コアレベルのアイコン
	/// </summary>
	public string getCoreLevelIconSpriteName(gb2Puzzle._PZL_TYPE _type)
	{
		return "pazzle_core_lv_" + (int)_type;
	}

	/// <summary>
	/// コアレベルのオーラ
	/// </summary>
	public string getCoreLevelAuraSpriteName(gb2Puzzle._PZL_TYPE _type)
	{
		return "pazzle_core_aura_" + (int)_type;
	}

	/// <summary>
	/// 属性防御アイコン(属性は1から)
	/// </summary>
	public string getAttributeDefenseSpriteName(int _attribute)
	{
		return "icon_pazzle_attribute_defense_" + _attribute;
	}

	/// <summary>
	/// 部族防御アイコン(部族は1から)
	/// </summary>
	public string getTribeDefenseSpriteName(int _tribe)
	{
		return "icon_pazzle_tribe_defense_" + _tribe;
	}

	/// <summary>
	/// 部族ガードアイコン(部族は1から)
	/// </summary>
	public string getTribeProtectionSpriteName(int _tribe)
	{
		return "icon_pazzle_tribe_protection_" + _tribe;
	}
}
