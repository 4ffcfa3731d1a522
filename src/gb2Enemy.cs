using UnityEngine;

public partial class gb2Enemy
{
	/// <summary>
	/// Builds the candidate list for this turn, lotAiDataList, from aiData.Patterns, stopping at
	/// the first rule that settles the turn. Two kinds of pattern exist. A plain pattern is added
	/// whenever its condition holds. A priority pattern is added only when its Priority equals
	/// aiTurnPriority, and then it moves that counter forward. A plain pattern with FirstFlg == 1
	/// replaces the whole list, is marked used and ends the scan. A matching priority pattern ends
	/// the scan with break, so plain matches found earlier in the scan stay in the list next to it.
	/// </summary>
	public void setAiPatternLotList()
	{
        // 初期化
        bool priorityAdded = false;
        // Cleared first so that nothing picked on an earlier turn carries into this one. Every
        // path below only adds to this list or replaces it.
        this.lotAiDataList.Clear();

        // Both early exits leave lotAiDataList already cleared. Whatever those helpers put in the
        // list is the whole result for the turn, and the scan below does not run.
        if (this.setContinueAiPatternLotList())
        {
        	return;
        }

        if (this.setPriorityAiPatternLotList() == true)
        {
        	return;
        }

        // AI設定の数だけループ
        for (int index = 0; index < this.aiData.Patterns.Length; index++)
        {
            // ログ出力（判定情報）
            Debug.Log(string.Concat(new object[]
            {
                "setAiPatternLotList[",
                index,
                "] type = ",
                this.aiData.Patterns[index].Type,
                "P",
                this.aiData.Patterns[index].Priority,
                "p",
                this.aiTurnPriority
            }));
            
            // 使用済みは対象外
            if (this.aiData.Patterns[index].ActionUsed == 1)
            {
            	continue;
            }
            
            // ユニットHP一致条件
            if (this.aiData.Patterns[index].Type == 46)
            {
                // Integer percentage of remaining HP, truncated. For example, hp 33 of maxHp 200
                // gives 16.5, which becomes 16. Both bounds are inclusive, so a range of 0 to 16
                // matches this value.
                int hpRate = (int)((float)this.hp * 100f / (float)this.maxHp);
                if (this.aiData.Patterns[index].MinHpRange <= hpRate && hpRate <= this.aiData.Patterns[index].MaxHpRange && this.checkAiPatternUnitMonsterEventArousal(this.aiData.Patterns[index].TargetMonsterId))
                {
                    // A first-priority pattern wins outright. The list is replaced with this
                    // single pattern, which is marked used and recorded in aiActionUsedList. Later
                    // turns skip it through the ActionUsed check.
                    if (this.aiData.Patterns[index].FirstFlg == 1)
                    {
                        this.lotAiDataList.Clear();
                        this.lotAiDataList.Add(this.aiData.Patterns[index]);
                        this.aiData.Patterns[index].ActionUsed = 1;
                        this.aiActionUsedList.Add(index);
                        return;
                    }
                    this.lotAiDataList.Add(this.aiData.Patterns[index]);
                }
            }

            // 現在対象時
            if (this.aiData.Patterns[index].Type == 38 && this.checkAiPatternWorldEnemyId(this.aiData.Patterns[index].TargetMonsterId))
            {
                if (this.aiData.Patterns[index].FirstFlg == 1)
                {
                    this.lotAiDataList.Clear();
                    this.lotAiDataList.Add(this.aiData.Patterns[index]);
                    this.aiData.Patterns[index].ActionUsed = 1;
                    this.aiActionUsedList.Add(index);
                    return;
                }
                this.lotAiDataList.Add(this.aiData.Patterns[index]);
            }
            
            // 現在対象時（優先）
            if (this.aiData.Patterns[index].Type == 39 && this.checkAiPatternWorldEnemyId(this.aiData.Patterns[index].TargetMonsterId))
            {
            	// A change of target world enemy restarts the rotation at priority 1, so a new
            	// target is always met with the first step of the chain. The same reset-on-change
            	// rule appears in every priority type below, each keyed on its own old* fields.
            	if (this.oldTargetWorldEnemyId != this.aiData.Patterns[index].TargetMonsterId)
            	{
            		this.aiTurnPriority = 1;
            	}
            	if (this.aiData.Patterns[index].Priority == this.aiTurnPriority)
            	{
            		if (this.aiData.Patterns[index].FirstFlg == 1)
            		{
            			this.aiFirstPriority = this.aiData.Patterns[index].Priority;
            		}
            		this.lotAiDataList.Add(this.aiData.Patterns[index]);
            		// Rotation wrap. When this index is recorded as the end of its priority chain,
            		// the counter goes back to the priority saved from the last FirstFlg pattern.
            		// Otherwise it moves to Priority + 1. For example, with steps 1, 2 and 3 where
            		// step 1 has FirstFlg and index 3 ends the chain, the turns run 1, 2, 3, 1, 2,
            		// 3. If no step had FirstFlg, aiFirstPriority keeps whatever value it held
            		// before.
            		if (this.aiPriorityEndIndexDic.ContainsKey(index) && index == this.aiPriorityEndIndexDic[index])
            		{
            			this.aiTurnPriority = this.aiFirstPriority;
            		}
            		else
            		{
            			this.aiTurnPriority = this.aiData.Patterns[index].Priority + 1;
            		}
            		this.oldTargetWorldEnemyId = this.aiData.Patterns[index].TargetMonsterId;
            		break;
            	}
            }

            // 現在対象以外
            if (this.aiData.Patterns[index].Type == 40 && !this.checkAiPatternWorldEnemyId(this.aiData.Patterns[index].TargetMonsterId))
            {
            	if (this.aiData.Patterns[index].FirstFlg == 1)
            	{
            		this.lotAiDataList.Clear();
            		this.lotAiDataList.Add(this.aiData.Patterns[index]);
            		this.aiData.Patterns[index].ActionUsed = 1;
            		this.aiActionUsedList.Add(index);
            		return;
            	}
            	this.lotAiDataList.Add(this.aiData.Patterns[index]);
            }
            
            // 現在対象以外（優先）
            if (this.aiData.Patterns[index].Type == 41 && !this.checkAiPatternWorldEnemyId(this.aiData.Patterns[index].TargetMonsterId))
            {
            	// Tracked in a field separate from oldTargetWorldEnemyId, so the two rotations
            	// never reset each other.
            	if (this.oldNotTargetWorldEnemyId != this.aiData.Patterns[index].TargetMonsterId)
            	{
            		this.aiTurnPriority = 1;
            	}
            	if (this.aiData.Patterns[index].Priority == this.aiTurnPriority)
            	{
            		if (this.aiData.Patterns[index].FirstFlg == 1)
            		{
            			this.aiFirstPriority = this.aiData.Patterns[index].Priority;
            		}
            		this.lotAiDataList.Add(this.aiData.Patterns[index]);
            		if (this.aiPriorityEndIndexDic.ContainsKey(index) && index == this.aiPriorityEndIndexDic[index])
            		{
            			this.aiTurnPriority = this.aiFirstPriority;
            		}
            		else
            		{
            			this.aiTurnPriority = this.aiData.Patterns[index].Priority + 1;
            		}
            		this.oldNotTargetWorldEnemyId = this.aiData.Patterns[index].TargetMonsterId;
            		break;
            	}
            }

            // HP一致
            if (this.aiData.Patterns[index].Type == 3)
            {
                int hpRate = (int)((float)this.hp * 100f / (float)this.maxHp);
                if (this.aiData.Patterns[index].MinHpRange <= hpRate && hpRate <= this.aiData.Patterns[index].MaxHpRange)
                {
                    if (this.aiData.Patterns[index].FirstFlg == 1)
                    {
                        this.lotAiDataList.Clear();
                        this.lotAiDataList.Add(this.aiData.Patterns[index]);
                        this.aiData.Patterns[index].ActionUsed = 1;
                        this.aiActionUsedList.Add(index);
                        return;
                    }
                    this.lotAiDataList.Add(this.aiData.Patterns[index]);
                }
            }

            // HP一致（優先）
            if (this.aiData.Patterns[index].Type == 6)
            {
                int hpRate = (int)((float)this.hp * 100f / (float)this.maxHp);
                if (this.aiData.Patterns[index].MinHpRange <= hpRate && hpRate <= this.aiData.Patterns[index].MaxHpRange)
                {
                    // The reset test and the stored values below compare the same field pairings
                    // as each other, so a pattern with an unchanged range never triggers the
                    // reset.
                    if (this.oldMaxRange != this.aiData.Patterns[index].MinHpRange || this.oldMinRange != this.aiData.Patterns[index].MaxHpRange)
                    {
                        this.aiTurnPriority = 1;
                    }
                    // Priority patterns that don't match the current step are passed over
                    // silently. The scan goes on to later patterns.
                    if (this.aiData.Patterns[index].Priority == this.aiTurnPriority)
                    {
                        if (this.aiData.Patterns[index].FirstFlg == 1)
                        {
                            this.aiFirstPriority = this.aiData.Patterns[index].Priority;
                        }
                        this.lotAiDataList.Add(this.aiData.Patterns[index]);
                        if (this.aiPriorityEndIndexDic.ContainsKey(index) && index == this.aiPriorityEndIndexDic[index])
                        {
                            this.aiTurnPriority = this.aiFirstPriority;
                        }
                        else
                        {
                            this.aiTurnPriority = this.aiData.Patterns[index].Priority + 1;
                        }
                        this.oldMaxRange = this.aiData.Patterns[index].MinHpRange;
                        this.oldMinRange = this.aiData.Patterns[index].MaxHpRange;
                        break;
                    }
                }
            }

            if (this.aiData.Patterns[index].Type == 1)
            {
            	// Type 1 runs in plain priority order with no end-of-chain wrap. After Priority +
            	// 1 the counter only ever rises, so once it passes the last priority no further
            	// Type 1 pattern matches.
            	if (this.aiData.Patterns[index].Priority == this.aiTurnPriority)
            	{
            		if (this.aiData.Patterns[index].FirstFlg == 1)
            		{
            			this.lotAiDataList.Clear();
            			this.lotAiDataList.Add(this.aiData.Patterns[index]);
            			this.aiData.Patterns[index].ActionUsed = 1;
            			this.aiActionUsedList.Add(index);
            			// The counter moves forward before returning, so the next turn tries the
            			// next Type 1 step.
            			this.aiTurnPriority = this.aiData.Patterns[index].Priority + 1;
            			priorityAdded = true;
            			return;
            		}
            		// Only the first matching Type 1 pattern is taken. A later one in the scan
            		// would find aiTurnPriority already raised past its own value in any case.
            		if (!priorityAdded)
            		{
            			this.lotAiDataList.Add(this.aiData.Patterns[index]);
            			this.aiTurnPriority = this.aiData.Patterns[index].Priority + 1;
            			priorityAdded = true;
            		}
            	}
            }
            
            // Type 2 has no condition. It is always a candidate and, with FirstFlg, always wins
            // unless an earlier pattern already ended the scan.
            if (this.aiData.Patterns[index].Type == 2)
            {
                if (this.aiData.Patterns[index].FirstFlg == 1)
                {
                    this.lotAiDataList.Clear();
                    this.lotAiDataList.Add(this.aiData.Patterns[index]);
                    this.aiData.Patterns[index].ActionUsed = 1;
                    this.aiActionUsedList.Add(index);
                    return;
                }
                this.lotAiDataList.Add(this.aiData.Patterns[index]);
            }

            // ターン数優先
            if (this.aiData.Patterns[index].Type == 5 && this.aiData.Patterns[index].Priority == this.aiTurnPriority)
            {
                if (this.aiData.Patterns[index].FirstFlg == 1)
                {
                    this.aiFirstPriority = this.aiData.Patterns[index].Priority;
                }
                this.lotAiDataList.Add(this.aiData.Patterns[index]);
                if (this.aiPriorityEndIndexDic.ContainsKey(index) && index == this.aiPriorityEndIndexDic[index])
                {
                    this.aiTurnPriority = this.aiFirstPriority;
                }
                else
                {
                    this.aiTurnPriority = this.aiData.Patterns[index].Priority + 1;
                }
                break;
            }

            // 敵の数と一致
            if (this.aiData.Patterns[index].Type == 7 && this.aiData.Patterns[index].EnemyNum == this.aiPatternInfo.enemyNum)
            {
                if (this.aiData.Patterns[index].FirstFlg == 1)
                {
                    this.lotAiDataList.Clear();
                    this.lotAiDataList.Add(this.aiData.Patterns[index]);
                    this.aiData.Patterns[index].ActionUsed = 1;
                    this.aiActionUsedList.Add(index);
                    return;
                }
                this.lotAiDataList.Add(this.aiData.Patterns[index]);
            }

            // 敵の数と一致（優先）
            if (this.aiData.Patterns[index].Type == 8 && this.aiData.Patterns[index].EnemyNum == this.aiPatternInfo.enemyNum)
            {
                // A change in the matched enemy count restarts this rotation at step 1.
                if (this.oldEnemyNum != this.aiData.Patterns[index].EnemyNum)
                {
                    this.aiTurnPriority = 1;
                }
                if (this.aiData.Patterns[index].Priority == this.aiTurnPriority)
                {
                    if (this.aiData.Patterns[index].FirstFlg == 1)
                    {
                        this.aiFirstPriority = this.aiData.Patterns[index].Priority;
                    }
                    this.lotAiDataList.Add(this.aiData.Patterns[index]);
                    if (this.aiPriorityEndIndexDic.ContainsKey(index) && index == this.aiPriorityEndIndexDic[index])
                    {
                        this.aiTurnPriority = this.aiFirstPriority;
                    }
                    else
                    {
                        this.aiTurnPriority = this.aiData.Patterns[index].Priority + 1;
                    }
                    this.oldEnemyNum = this.aiData.Patterns[index].EnemyNum;
                    break;
                }
            }
            
            // HP割合一致＋敵リスト一致
            if (this.aiData.Patterns[index].Type == 9)
            {
            	int hpRate = (int)((float)this.hp * 100f / (float)this.maxHp);
            	if (this.aiData.Patterns[index].MinHpRange <= hpRate && hpRate <= this.aiData.Patterns[index].MaxHpRange && this.aiData.Patterns[index].EnemyNum == this.aiPatternInfo.enemyNum)
            	{
            		if (this.aiData.Patterns[index].FirstFlg == 1)
            		{
            			this.lotAiDataList.Clear();
            			this.lotAiDataList.Add(this.aiData.Patterns[index]);
            			this.aiData.Patterns[index].ActionUsed = 1;
            			this.aiActionUsedList.Add(index);
            			return;
            		}
            		this.lotAiDataList.Add(this.aiData.Patterns[index]);
            	}
            }
            
            // HP割合一致＋敵リスト一致（優先）
            if (this.aiData.Patterns[index].Type == 10)
            {
            	int hpRate = (int)((float)this.hp * 100f / (float)this.maxHp);
            	if (this.aiData.Patterns[index].MinHpRange <= hpRate && hpRate <= this.aiData.Patterns[index].MaxHpRange && this.aiData.Patterns[index].EnemyNum == this.aiPatternInfo.enemyNum)
            	{
            		// The rotation restarts when any part of the HP range or the enemy count
            		// differs from the last match.
            		if (this.oldMaxRange != this.aiData.Patterns[index].MinHpRange || this.oldMinRange != this.aiData.Patterns[index].MaxHpRange || this.oldEnemyNum != this.aiData.Patterns[index].EnemyNum)
            		{
            			this.aiTurnPriority = 1;
            		}
            		if (this.aiData.Patterns[index].Priority == this.aiTurnPriority)
            		{
            			if (this.aiData.Patterns[index].FirstFlg == 1)
            			{
            				this.aiFirstPriority = this.aiData.Patterns[index].Priority;
            			}
            			this.lotAiDataList.Add(this.aiData.Patterns[index]);
            			if (this.aiPriorityEndIndexDic.ContainsKey(index) && index == this.aiPriorityEndIndexDic[index])
            			{
            				this.aiTurnPriority = this.aiFirstPriority;
            			}
            			else
            			{
            				this.aiTurnPriority = this.aiData.Patterns[index].Priority + 1;
            			}
            			this.oldMaxRange = this.aiData.Patterns[index].MinHpRange;
            			this.oldMinRange = this.aiData.Patterns[index].MaxHpRange;
            			this.oldEnemyNum = this.aiData.Patterns[index].EnemyNum;
            			break;
            		}
            	}
            }

            // 味方の数と一致
            if (this.aiData.Patterns[index].Type == 12 && this.aiData.Patterns[index].PartyNum == this.aiPatternInfo.partyNum)
            {
            	if (this.aiData.Patterns[index].FirstFlg == 1)
            	{
            		this.lotAiDataList.Clear();
            		this.lotAiDataList.Add(this.aiData.Patterns[index]);
            		this.aiData.Patterns[index].ActionUsed = 1;
            		this.aiActionUsedList.Add(index);
            		return;
            	}
            	this.lotAiDataList.Add(this.aiData.Patterns[index]);
            }
            
            // 味方の数と一致（優先）
            if (this.aiData.Patterns[index].Type == 13 && this.aiData.Patterns[index].PartyNum == this.aiPatternInfo.partyNum)
            {
                if (this.oldPartyNum != this.aiData.Patterns[index].PartyNum)
                {
                    this.aiTurnPriority = 1;
                }
                if (this.aiData.Patterns[index].Priority == this.aiTurnPriority)
                {
                    if (this.aiData.Patterns[index].FirstFlg == 1)
                    {
                        this.aiFirstPriority = this.aiData.Patterns[index].Priority;
                    }
                    this.lotAiDataList.Add(this.aiData.Patterns[index]);
                    if (this.aiPriorityEndIndexDic.ContainsKey(index) && index == this.aiPriorityEndIndexDic[index])
                    {
                        this.aiTurnPriority = this.aiFirstPriority;
                    }
                    else
                    {
                        this.aiTurnPriority = this.aiData.Patterns[index].Priority + 1;
                    }
                    this.oldPartyNum = this.aiData.Patterns[index].PartyNum;
                    break;
                }
            }
            
            // HP割合一致＋味方リスト一致
            if (this.aiData.Patterns[index].Type == 14)
            {
            	int hpRate = (int)((float)this.hp * 100f / (float)this.maxHp);
            	if (this.aiData.Patterns[index].MinHpRange <= hpRate && hpRate <= this.aiData.Patterns[index].MaxHpRange && this.aiData.Patterns[index].PartyNum == this.aiPatternInfo.partyNum)
            	{
            		if (this.aiData.Patterns[index].FirstFlg == 1)
            		{
            			this.lotAiDataList.Clear();
            			this.lotAiDataList.Add(this.aiData.Patterns[index]);
            			this.aiData.Patterns[index].ActionUsed = 1;
            			this.aiActionUsedList.Add(index);
            			return;
            		}
            		this.lotAiDataList.Add(this.aiData.Patterns[index]);
            	}
            }
            
            // HP割合一致＋味方リスト一致（優先）
            if (this.aiData.Patterns[index].Type == 15)
            {
            	int hpRate = (int)((float)this.hp * 100f / (float)this.maxHp);
            	if (this.aiData.Patterns[index].MinHpRange <= hpRate && hpRate <= this.aiData.Patterns[index].MaxHpRange && this.aiData.Patterns[index].PartyNum == this.aiPatternInfo.partyNum)
            	{
            		if (this.oldMaxRange != this.aiData.Patterns[index].MinHpRange || this.oldMinRange != this.aiData.Patterns[index].MaxHpRange || this.oldPartyNum != this.aiData.Patterns[index].PartyNum)
            		{
            			this.aiTurnPriority = 1;
            		}
            		if (this.aiData.Patterns[index].Priority == this.aiTurnPriority)
            		{
            			if (this.aiData.Patterns[index].FirstFlg == 1)
            			{
            				this.aiFirstPriority = this.aiData.Patterns[index].Priority;
            			}
            			this.lotAiDataList.Add(this.aiData.Patterns[index]);
            			if (this.aiPriorityEndIndexDic.ContainsKey(index) && index == this.aiPriorityEndIndexDic[index])
            			{
            				this.aiTurnPriority = this.aiFirstPriority;
            			}
            			else
            			{
            				this.aiTurnPriority = this.aiData.Patterns[index].Priority + 1;
            			}
            			this.oldMaxRange = this.aiData.Patterns[index].MinHpRange;
            			this.oldMinRange = this.aiData.Patterns[index].MaxHpRange;
            			this.oldPartyNum = this.aiData.Patterns[index].PartyNum;
            			break;
            		}
            	}
            }
            
            // 味方と敵の数と一致
            if (this.aiData.Patterns[index].Type == 16 && this.aiData.Patterns[index].PartyNum == this.aiPatternInfo.partyNum && this.aiData.Patterns[index].EnemyNum == this.aiPatternInfo.enemyNum)
            {
            	if (this.aiData.Patterns[index].FirstFlg == 1)
            	{
            		this.lotAiDataList.Clear();
            		this.lotAiDataList.Add(this.aiData.Patterns[index]);
            		this.aiData.Patterns[index].ActionUsed = 1;
            		this.aiActionUsedList.Add(index);
            		return;
            	}
            	this.lotAiDataList.Add(this.aiData.Patterns[index]);
            }
            
            // 味方と敵の数と一致（優先）
            if (this.aiData.Patterns[index].Type == 17 && this.aiData.Patterns[index].PartyNum == this.aiPatternInfo.partyNum && this.aiData.Patterns[index].EnemyNum == this.aiPatternInfo.enemyNum)
            {
                if (this.oldPartyNum != this.aiData.Patterns[index].PartyNum || this.oldEnemyNum != this.aiData.Patterns[index].EnemyNum)
                {
                    this.aiTurnPriority = 1;
                }
                if (this.aiData.Patterns[index].Priority == this.aiTurnPriority)
                {
                    if (this.aiData.Patterns[index].FirstFlg == 1)
                    {
                        this.aiFirstPriority = this.aiData.Patterns[index].Priority;
                    }
                    this.lotAiDataList.Add(this.aiData.Patterns[index]);
                    if (this.aiPriorityEndIndexDic.ContainsKey(index) && index == this.aiPriorityEndIndexDic[index])
                    {
                        this.aiTurnPriority = this.aiFirstPriority;
                    }
                    else
                    {
                        this.aiTurnPriority = this.aiData.Patterns[index].Priority + 1;
                    }
                    this.oldPartyNum = this.aiData.Patterns[index].PartyNum;
                    this.oldEnemyNum = this.aiData.Patterns[index].EnemyNum;
                    break;
                }
            }
            
            // HP割合一致＋味方リスト一致＋敵リスト一致
            if (this.aiData.Patterns[index].Type == 18)
            {
            	int hpRate = (int)((float)this.hp * 100f / (float)this.maxHp);
            	if (this.aiData.Patterns[index].MinHpRange <= hpRate && hpRate <= this.aiData.Patterns[index].MaxHpRange && this.aiData.Patterns[index].PartyNum == this.aiPatternInfo.partyNum && this.aiData.Patterns[index].EnemyNum == this.aiPatternInfo.enemyNum)
            	{
            		if (this.aiData.Patterns[index].FirstFlg == 1)
            		{
            			this.lotAiDataList.Clear();
            			this.lotAiDataList.Add(this.aiData.Patterns[index]);
            			this.aiData.Patterns[index].ActionUsed = 1;
            			this.aiActionUsedList.Add(index);
            			return;
            		}
            		this.lotAiDataList.Add(this.aiData.Patterns[index]);
            	}
            }
            
            // HP割合一致＋味方リスト一致＋敵リスト一致（優先）
            if (this.aiData.Patterns[index].Type == 19)
            {
            	int hpRate = (int)((float)this.hp * 100f / (float)this.maxHp);
            	if (this.aiData.Patterns[index].MinHpRange <= hpRate && hpRate <= this.aiData.Patterns[index].MaxHpRange && this.aiData.Patterns[index].PartyNum == this.aiPatternInfo.partyNum && this.aiData.Patterns[index].EnemyNum == this.aiPatternInfo.enemyNum)
            	{
            		if (this.oldMaxRange != this.aiData.Patterns[index].MinHpRange || this.oldMinRange != this.aiData.Patterns[index].MaxHpRange || this.oldPartyNum != this.aiData.Patterns[index].PartyNum || this.oldEnemyNum != this.aiData.Patterns[index].EnemyNum)
            		{
            			this.aiTurnPriority = 1;
            		}
            		if (this.aiData.Patterns[index].Priority == this.aiTurnPriority)
            		{
            			if (this.aiData.Patterns[index].FirstFlg == 1)
            			{
            				this.aiFirstPriority = this.aiData.Patterns[index].Priority;
            			}
            			this.lotAiDataList.Add(this.aiData.Patterns[index]);
            			if (this.aiPriorityEndIndexDic.ContainsKey(index) && index == this.aiPriorityEndIndexDic[index])
            			{
            				this.aiTurnPriority = this.aiFirstPriority;
            			}
            			else
            			{
            				this.aiTurnPriority = this.aiData.Patterns[index].Priority + 1;
            			}
            			this.oldMaxRange = this.aiData.Patterns[index].MinHpRange;
            			this.oldMinRange = this.aiData.Patterns[index].MaxHpRange;
            			this.oldPartyNum = this.aiData.Patterns[index].PartyNum;
            			this.oldEnemyNum = this.aiData.Patterns[index].EnemyNum;
            			break;
            		}
            	}
            }
            
            // 味方が指定リベレーション数以上
            if (this.aiData.Patterns[index].Type == 24)
            {
                // The count of allies for OptionType comes from getAiPatternPieceTypeNum. Type 24
                // uses at least OptionNum and Type 26 uses at most OptionNum, so both match when
                // the count equals OptionNum.
                int pieceNum = this.getAiPatternPieceTypeNum(this.aiData.Patterns[index].OptionType);
                if (pieceNum >= this.aiData.Patterns[index].OptionNum)
                {
                    if (this.aiData.Patterns[index].FirstFlg == 1)
                    {
                        this.lotAiDataList.Clear();
                        this.lotAiDataList.Add(this.aiData.Patterns[index]);
                        this.aiData.Patterns[index].ActionUsed = 1;
                        this.aiActionUsedList.Add(index);
                        return;
                    }
                    this.lotAiDataList.Add(this.aiData.Patterns[index]);
                }
            }
            
            // 味方が指定リベレーション数以上（優先）
            if (this.aiData.Patterns[index].Type == 25)
            {
            	int pieceNum = this.getAiPatternPieceTypeNum(this.aiData.Patterns[index].OptionType);
            	if (pieceNum >= this.aiData.Patterns[index].OptionNum)
            	{
            		// The reset keys are OptionType and OptionNum. Switching to a different type
            		// or threshold starts the chain over.
            		if (this.oldOptionType != this.aiData.Patterns[index].OptionType || this.oldOptionNum != this.aiData.Patterns[index].OptionNum)
            		{
            			this.aiTurnPriority = 1;
            		}
            		if (this.aiData.Patterns[index].Priority == this.aiTurnPriority)
            		{
            			if (this.aiData.Patterns[index].FirstFlg == 1)
            			{
            				this.aiFirstPriority = this.aiData.Patterns[index].Priority;
            			}
            			this.lotAiDataList.Add(this.aiData.Patterns[index]);
            			if (this.aiPriorityEndIndexDic.ContainsKey(index) && index == this.aiPriorityEndIndexDic[index])
            			{
            				this.aiTurnPriority = this.aiFirstPriority;
            			}
            			else
            			{
            				this.aiTurnPriority = this.aiData.Patterns[index].Priority + 1;
            			}
            			this.oldOptionType = this.aiData.Patterns[index].OptionType;
            			this.oldOptionNum = this.aiData.Patterns[index].OptionNum;
            			break;
            		}
            	}
            }
            
            // 味方が指定リベレーション数以下
            if (this.aiData.Patterns[index].Type == 26)
            {
            	int pieceNum = this.getAiPatternPieceTypeNum(this.aiData.Patterns[index].OptionType);
            	if (pieceNum <= this.aiData.Patterns[index].OptionNum)
            	{
            		if (this.aiData.Patterns[index].FirstFlg == 1)
            		{
            			this.lotAiDataList.Clear();
            			this.lotAiDataList.Add(this.aiData.Patterns[index]);
            			this.aiData.Patterns[index].ActionUsed = 1;
            			this.aiActionUsedList.Add(index);
            			return;
            		}
            		this.lotAiDataList.Add(this.aiData.Patterns[index]);
            	}
            }
            
            // 味方が指定リベレーション数以下（優先）
            if (this.aiData.Patterns[index].Type == 27)
            {
                int pieceNum = this.getAiPatternPieceTypeNum(this.aiData.Patterns[index].OptionType);
                if (pieceNum <= this.aiData.Patterns[index].OptionNum)
                {
                    if (this.oldOptionType != this.aiData.Patterns[index].OptionType || this.oldOptionNum != this.aiData.Patterns[index].OptionNum)
                    {
                        this.aiTurnPriority = 1;
                    }
                    if (this.aiData.Patterns[index].Priority == this.aiTurnPriority)
                    {
                        if (this.aiData.Patterns[index].FirstFlg == 1)
                        {
                            this.aiFirstPriority = this.aiData.Patterns[index].Priority;
                        }
                        this.lotAiDataList.Add(this.aiData.Patterns[index]);
                        if (this.aiPriorityEndIndexDic.ContainsKey(index) && index == this.aiPriorityEndIndexDic[index])
                        {
                            this.aiTurnPriority = this.aiFirstPriority;
                        }
                        else
                        {
                            this.aiTurnPriority = this.aiData.Patterns[index].Priority + 1;
                        }
                        this.oldOptionType = this.aiData.Patterns[index].OptionType;
                        this.oldOptionNum = this.aiData.Patterns[index].OptionNum;
                        break;
                    }
                }
            }
            
            // HP割合一致＋敵リスト一致＋味方リベレーション数以上
            if (this.aiData.Patterns[index].Type == 28)
            {
            	int hpRate = (int)((float)this.hp * 100f / (float)this.maxHp);
            	int pieceNum = this.getAiPatternPieceTypeNum(this.aiData.Patterns[index].OptionType);
            	// Every condition must hold: the HP band, the exact enemy count and at least
            	// OptionNum allies of OptionType.
            	if (this.aiData.Patterns[index].MinHpRange <= hpRate && hpRate <= this.aiData.Patterns[index].MaxHpRange && this.aiData.Patterns[index].EnemyNum == this.aiPatternInfo.enemyNum && pieceNum >= this.aiData.Patterns[index].OptionNum)
            	{
            		if (this.aiData.Patterns[index].FirstFlg == 1)
            		{
            			this.lotAiDataList.Clear();
            			this.lotAiDataList.Add(this.aiData.Patterns[index]);
            			this.aiData.Patterns[index].ActionUsed = 1;
            			this.aiActionUsedList.Add(index);
            			return;
            		}
            		this.lotAiDataList.Add(this.aiData.Patterns[index]);
            	}
            }
            
            // HP割合一致＋敵リスト一致＋味方リベレーション数以上（優先）
            if (this.aiData.Patterns[index].Type == 29)
            {
            	int hpRate = (int)((float)this.hp * 100f / (float)this.maxHp);
            	int pieceNum = this.getAiPatternPieceTypeNum(this.aiData.Patterns[index].OptionType);
            	if (this.aiData.Patterns[index].MinHpRange <= hpRate && hpRate <= this.aiData.Patterns[index].MaxHpRange && this.aiData.Patterns[index].EnemyNum == this.aiPatternInfo.enemyNum && pieceNum >= this.aiData.Patterns[index].OptionNum)
            	{
            		if (this.oldMaxRange != this.aiData.Patterns[index].MinHpRange || this.oldMinRange != this.aiData.Patterns[index].MaxHpRange || this.oldEnemyNum != this.aiData.Patterns[index].EnemyNum || this.oldOptionType != this.aiData.Patterns[index].OptionType || this.oldOptionNum != this.aiData.Patterns[index].OptionNum)
            		{
            			this.aiTurnPriority = 1;
            		}
            		if (this.aiData.Patterns[index].Priority == this.aiTurnPriority)
            		{
            			if (this.aiData.Patterns[index].FirstFlg == 1)
            			{
            				this.aiFirstPriority = this.aiData.Patterns[index].Priority;
            			}
            			this.lotAiDataList.Add(this.aiData.Patterns[index]);
            			if (this.aiPriorityEndIndexDic.ContainsKey(index) && index == this.aiPriorityEndIndexDic[index])
            			{
            				this.aiTurnPriority = this.aiFirstPriority;
            			}
            			else
            			{
            				this.aiTurnPriority = this.aiData.Patterns[index].Priority + 1;
            			}
            			this.oldMaxRange = this.aiData.Patterns[index].MinHpRange;
            			this.oldMinRange = this.aiData.Patterns[index].MaxHpRange;
            			this.oldEnemyNum = this.aiData.Patterns[index].EnemyNum;
            			this.oldOptionType = this.aiData.Patterns[index].OptionType;
            			this.oldOptionNum = this.aiData.Patterns[index].OptionNum;
            			break;
            		}
            	}
            }
            
            // HP割合一致＋敵リスト一致＋味方リベレーション数以下
            if (this.aiData.Patterns[index].Type == 30)
            {
            	int hpRate = (int)((float)this.hp * 100f / (float)this.maxHp);
            	int pieceNum = this.getAiPatternPieceTypeNum(this.aiData.Patterns[index].OptionType);
            	if (this.aiData.Patterns[index].MinHpRange <= hpRate && hpRate <= this.aiData.Patterns[index].MaxHpRange && this.aiData.Patterns[index].EnemyNum == this.aiPatternInfo.enemyNum && pieceNum <= this.aiData.Patterns[index].OptionNum)
            	{
            		if (this.aiData.Patterns[index].FirstFlg == 1)
            		{
            			this.lotAiDataList.Clear();
            			this.lotAiDataList.Add(this.aiData.Patterns[index]);
            			this.aiData.Patterns[index].ActionUsed = 1;
            			this.aiActionUsedList.Add(index);
            			return;
            		}
            		this.lotAiDataList.Add(this.aiData.Patterns[index]);
            	}
            }
            
            // HP割合一致＋敵リスト一致＋味方リベレーション数以下（優先）
            if (this.aiData.Patterns[index].Type == 31)
            {
            	int hpRate = (int)((float)this.hp * 100f / (float)this.maxHp);
            	int pieceNum = this.getAiPatternPieceTypeNum(this.aiData.Patterns[index].OptionType);
            	if (this.aiData.Patterns[index].MinHpRange <= hpRate && hpRate <= this.aiData.Patterns[index].MaxHpRange && this.aiData.Patterns[index].EnemyNum == this.aiPatternInfo.enemyNum && pieceNum <= this.aiData.Patterns[index].OptionNum)
            	{
            		if (this.oldMaxRange != this.aiData.Patterns[index].MinHpRange || this.oldMinRange != this.aiData.Patterns[index].MaxHpRange || this.oldEnemyNum != this.aiData.Patterns[index].EnemyNum || this.oldOptionType != this.aiData.Patterns[index].OptionType || this.oldOptionNum != this.aiData.Patterns[index].OptionNum)
            		{
            			this.aiTurnPriority = 1;
            		}
            		if (this.aiData.Patterns[index].Priority == this.aiTurnPriority)
            		{
            			if (this.aiData.Patterns[index].FirstFlg == 1)
            			{
            				this.aiFirstPriority = this.aiData.Patterns[index].Priority;
            			}
            			this.lotAiDataList.Add(this.aiData.Patterns[index]);
            			if (this.aiPriorityEndIndexDic.ContainsKey(index) && index == this.aiPriorityEndIndexDic[index])
            			{
            				this.aiTurnPriority = this.aiFirstPriority;
            			}
            			else
            			{
            				this.aiTurnPriority = this.aiData.Patterns[index].Priority + 1;
            			}
            			this.oldMaxRange = this.aiData.Patterns[index].MinHpRange;
            			this.oldMinRange = this.aiData.Patterns[index].MaxHpRange;
            			this.oldEnemyNum = this.aiData.Patterns[index].EnemyNum;
            			this.oldOptionType = this.aiData.Patterns[index].OptionType;
            			this.oldOptionNum = this.aiData.Patterns[index].OptionNum;
            			break;
            		}
            	}
            }

            // 対象の固有モンスター一致
            if (this.aiData.Patterns[index].Type == 33 && this.checkAiPatternUnitMonsterId(this.aiData.Patterns[index].TargetMonsterId))
            {
                if (this.aiData.Patterns[index].FirstFlg == 1)
                {
                    this.lotAiDataList.Clear();
                    this.lotAiDataList.Add(this.aiData.Patterns[index]);
                    this.aiData.Patterns[index].ActionUsed = 1;
                    this.aiActionUsedList.Add(index);
                    return;
                }
                this.lotAiDataList.Add(this.aiData.Patterns[index]);
            }
            
            // 対象の固有モンスター一致（優先）
            if (this.aiData.Patterns[index].Type == 34 && this.checkAiPatternUnitMonsterId(this.aiData.Patterns[index].TargetMonsterId))
            {
                // A different target monster restarts the rotation at priority 1.
                if (this.oldTargetMonsterId != this.aiData.Patterns[index].TargetMonsterId)
                {
                    this.aiTurnPriority = 1;
                }
                if (this.aiData.Patterns[index].Priority == this.aiTurnPriority)
                {
                    if (this.aiData.Patterns[index].FirstFlg == 1)
                    {
                        this.aiFirstPriority = this.aiData.Patterns[index].Priority;
                    }
                    this.lotAiDataList.Add(this.aiData.Patterns[index]);
                    if (this.aiPriorityEndIndexDic.ContainsKey(index) && index == this.aiPriorityEndIndexDic[index])
                    {
                        this.aiTurnPriority = this.aiFirstPriority;
                    }
                    else
                    {
                        this.aiTurnPriority = this.aiData.Patterns[index].Priority + 1;
                    }
                    this.oldTargetMonsterId = this.aiData.Patterns[index].TargetMonsterId;
                    break;
                }
            }

            // 対象のモンスター種族一致
            if (this.aiData.Patterns[index].Type == 48 && this.checkAiPatternUnitMonsterCategoryId(this.aiData.Patterns[index].TargetMonsterId))
            {
                if (this.aiData.Patterns[index].FirstFlg == 1)
                {
                    this.lotAiDataList.Clear();
                    this.lotAiDataList.Add(this.aiData.Patterns[index]);
                    this.aiData.Patterns[index].ActionUsed = 1;
                    this.aiActionUsedList.Add(index);
                    return;
                }
                this.lotAiDataList.Add(this.aiData.Patterns[index]);
            }
            
            // 対象のモンスター種族一致（優先）
            if (this.aiData.Patterns[index].Type == 49 && this.checkAiPatternUnitMonsterCategoryId(this.aiData.Patterns[index].TargetMonsterId))
            {
                // The category rotation keeps its own old value, separate from oldTargetMonsterId,
                // so category and monster chains reset independently.
                if (this.oldTargetMonsterCategoryId != this.aiData.Patterns[index].TargetMonsterId)
                {
                    this.aiTurnPriority = 1;
                }
                if (this.aiData.Patterns[index].Priority == this.aiTurnPriority)
                {
                    if (this.aiData.Patterns[index].FirstFlg == 1)
                    {
                        this.aiFirstPriority = this.aiData.Patterns[index].Priority;
                    }
                    this.lotAiDataList.Add(this.aiData.Patterns[index]);
                    if (this.aiPriorityEndIndexDic.ContainsKey(index) && index == this.aiPriorityEndIndexDic[index])
                    {
                        this.aiTurnPriority = this.aiFirstPriority;
                    }
                    else
                    {
                        this.aiTurnPriority = this.aiData.Patterns[index].Priority + 1;
                    }
                    this.oldTargetMonsterCategoryId = this.aiData.Patterns[index].TargetMonsterId;
                    break;
                }
            }
        }
    }

	/// <summary>
	/// True only when the party has exactly _num units of the attribute. A missing table or a
	/// missing key gives false, never an exception.
	/// </summary>
	private bool checkAiPatternUnitAttributeNum(int _attribute, int _num)
	{
        if (this.aiPatternInfo.partyAttributeNum == null)
        {
        	return false;
        }
        if (this.aiPatternInfo.partyAttributeNum.ContainsKey(_attribute) && this.aiPatternInfo.partyAttributeNum[_attribute] == _num)
        {
        	return true;
        }
        return false;
	}

	/// <summary>
	/// True when at least one party unit has the attribute. A null table or an absent key counts as
	/// none.
	/// </summary>
	private bool checkAiPatternUnitAttribute(int _attribute)
	{
        if (this.aiPatternInfo.partyAttributeNum == null)
        {
        	return false;
        }
        if (this.aiPatternInfo.partyAttributeNum.ContainsKey(_attribute) && this.aiPatternInfo.partyAttributeNum[_attribute] > 0)
        {
        	return true;
        }
        return false;
	}

	/// <summary>
	/// Exact-count match on a tribe, with the same null and missing-key handling as the attribute
	/// check.
	/// </summary>
	private bool checkAiPatternUnitTribeNum(int _tribe, int _num)
	{
        if (this.aiPatternInfo.partyTribeNum == null)
        {
        	return false;
        }
        if (this.aiPatternInfo.partyTribeNum.ContainsKey(_tribe) && this.aiPatternInfo.partyTribeNum[_tribe] == _num)
        {
        	return true;
        }
        return false;
	}

	/// <summary>
	/// True when the party holds at least one unit of the tribe.
	/// </summary>
	private bool checkAiPatternUnitTribe(int _tribe)
	{
        if (this.aiPatternInfo.partyTribeNum == null)
        {
        	return false;
        }
        if (this.aiPatternInfo.partyTribeNum.ContainsKey(_tribe) && this.aiPatternInfo.partyTribeNum[_tribe] > 0)
        {
        	return true;
        }
        return false;
	}

	/// <summary>
	/// True when the party has a unit of the requested gender, or a unit counted under key 3.
	/// </summary>
	private bool checkAiPatternUnitGender(int _gender)
	{
        // Gender 0 never matches, even if units are counted under key 0.
        if (_gender == 0)
        {
        	return false;
        }
        if (this.aiPatternInfo.partyGenderNum == null)
        {
        	return false;
        }
        if (this.aiPatternInfo.partyGenderNum.ContainsKey(_gender) && this.aiPatternInfo.partyGenderNum[_gender] > 0)
        {
        	return true;
        }
        // Units recorded under key 3 satisfy any non-zero gender request. This is checked only
        // after the direct key fails.
        int genderKey = 3;
        if (this.aiPatternInfo.partyGenderNum.ContainsKey(genderKey) && this.aiPatternInfo.partyGenderNum[genderKey] > 0)
        {
        	return true;
        }
        return false;
	}
}
