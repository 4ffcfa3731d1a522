/*
 * Groups what one information reward handed out: unlocked ability ids, the information id,
 * monsters received by several routes, and drop chunks shown in the gacha presentation. All values
 * are set only through a constructor.
 */
using System.Collections.Generic;

/// <summary>
/// インフォメーションのご褒美でもらったモンスター
/// </summary>
public class PrizeMonster {
    /// <summary>
    /// Every collection starts empty rather than null, so a default instance can be iterated
    /// without null checks.
    /// </summary>
    public PrizeMonster() {
        this.unlockAbility = new int[] { };
        this.informationId = 0;
        this.newMonster = new GachaResultData[] { };
        this.soulMonster = new GachaLimiteBreakData[] { };
        this.orbMonster = new GachaMonster[] { };
        this.soulAddMonster = new GachaLimiteBreakData[] { };

        this.monsterChunk = new List<DungeonDropChunkData>();
    }

    /// <summary>
    /// Keeps the given arrays and list by reference, so later changes made through the caller's
    /// references show up here. Null arguments stay null.
    /// </summary>
    public PrizeMonster(int[] _unlockAbility, int _informationId, GachaResultData[] _newMonster, GachaLimiteBreakData[] _soulMonster, GachaMonster[] _orbMonster, GachaLimiteBreakData[] _soulAddMonster, List<DungeonDropChunkData> _monsterChunk) {
        this.unlockAbility = _unlockAbility;
        this.informationId = _informationId;
        this.newMonster = _newMonster;
        this.soulMonster = _soulMonster;
        this.orbMonster = _orbMonster;
        this.soulAddMonster = _soulAddMonster;
        this.monsterChunk = _monsterChunk;
    }

    /// <summary>
    /// 解除した能力ID
    /// </summary>
    public int[] unlockAbility { get; private set; }

    /// <summary>
    /// インフォメーションID
    /// </summary>
    public int informationId { get; private set; }

    /// <summary>
    /// 新規にもらったモンスター
    /// </summary>
    public GachaResultData[] newMonster { get; private set; }

    /// <summary>
    /// ソウルでもらったモンスター
    /// </summary>
    public GachaLimiteBreakData[] soulMonster { get; private set; }

    /// <summary>
    /// オーブでもらったモンスター
    /// </summary>
    public GachaMonster[] orbMonster { get; private set; }

    /// <summary>
    /// ソウル補填分を追加配布
    /// </summary>
    public GachaLimiteBreakData[] soulAddMonster { get; private set; }

    /// <summary>
    /// ガチャ演出で表示する必要のある結晶ドロップモンスター
    /// </summary>
    public List<DungeonDropChunkData> monsterChunk { get; private set; }
}
