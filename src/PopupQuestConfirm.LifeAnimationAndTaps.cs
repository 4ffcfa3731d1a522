/*
 * Runs the life-counter and stage-message animations, banner and button taps, sub-popup handling
 * and several server requests for a quest confirmation popup. The life coroutine counts a label
 * down after a scale punch and then reveals a message label, whose text and colour the two
 * PingPong handlers then cycle on each tween pass. Most tap handlers and requests share one
 * wait-response flag: requests set it, their callbacks clear it, and handlers return early while
 * it is set. Modals opened from the swipe banner disable m_swipeRotation and re-enable it in their
 * close callback. m_uniqueDisplayCount is read as a token so coroutines from an earlier display
 * stop early.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// クエスト確認画面
public partial class PopupQuestConfirm : UIWindow
{
    /// <summary>
    /// Animates one or both life labels from their old value down to their new one, then reveals
    /// the matching message label. _single and _multi animate only when their from value is greater
    /// than their to value, so an unchanged or rising value skips straight to the reveal step. The
    /// whole sequence takes about 0.8 seconds per label: 0.4 seconds of scale punch, then 0.4
    /// seconds of counting.
    /// </summary>
    private IEnumerator StartLifeNumCount(LIFE_BAR_TYPE _type, UILabel _single, int _singleFrom, int _singleTo, UILabel _multi, int _multiFrom, int _multiTo)
    {
        // Snapshot of the display token; every check after a wait compares against it so a popup
        // that was redisplayed meanwhile does not get animated by this older coroutine.
        int displayCount = m_uniqueDisplayCount;
        //DeActiveするのを待つ
        while (IsAnimationPlaying())
        {
            yield return new WaitForEndOfFrame();
        }
        // Also stops here if the token changed while the open animation was still playing.
        if (displayCount != m_uniqueDisplayCount) { yield break; }

        // Shared duration for the scale punch and the extra delay before the multi reveal; the
        // count-down tweens below use their own literal 0.4.
        float _waitTime = 0.4f;

        // Scale Animation
        if (_single != null && _singleFrom > _singleTo)
        {
            // Grows the label from scale 1 to 2 with an overshooting ease, so the count-down below
            // can start at scale 2 and shrink back.
            iTween.ValueTo(
                this.gameObject,
                iTween.Hash
                (
                    "time", _waitTime,
                    "from", (float)1.0f,
                    "to", (float)2.0f,
                    "easetype", iTween.EaseType.easeOutBack,
                    "onupdate", (Action<float>)((float value) =>
                    {
                        // The null check runs on every update because the tween keeps firing after
                        // the label could have been destroyed.
                        if (_single != null)
                        {
                            float lastScale = value;
                            _single.gameObject.transform.localScale = new Vector3(lastScale, lastScale, 1.0f);
                        }
                    })
                )
            );
        }

        // Same punch for the multi label, under the same from-greater-than-to rule, run in
        // parallel with the single one.
        if (_multi != null && _multiFrom > _multiTo)
        {
            iTween.ValueTo(
                this.gameObject,
                iTween.Hash
                (
                    "time", _waitTime,
                    "from", (float)1.0f,
                    "to", (float)2.0f,
                    "easetype", iTween.EaseType.easeOutBack,
                    "onupdate", (Action<float>)((float value) =>
                    {
                        if (_multi != null)
                        {
                            float lastScale = value;
                            _multi.gameObject.transform.localScale = new Vector3(lastScale, lastScale, 1.0f);
                        }
                    })
                )
            );
        }

        // Waits out the punch before counting, then rechecks the display token.
        yield return new WaitForSeconds(_waitTime);
        if (displayCount != m_uniqueDisplayCount) { yield break; }

        // Records whether the single count-down was started, so the multi branch knows to wait for
        // it before revealing its own label.
        bool singleHasLifeAnimation = false;
        if (_single != null && _singleFrom > _singleTo)
        {
            singleHasLifeAnimation = true;
            // Counts the displayed number from _singleFrom down to _singleTo while shrinking the
            // label back from scale 2 to 1.
            iTween.ValueTo(
                this.gameObject,
                iTween.Hash
                (
                    "time", (float)0.4f,
                    "from", _singleFrom,
                    "to", _singleTo,
                    "oncomplete", (Action<float>)((float value) =>
                    {
                        // The reveal runs only when the count finishes, so the message label
                        // appears after the number has settled.
                        StartLifeAnimation(_type, true, false);
                    }),
                    "oncompletetarget", this.gameObject,
                    "onupdate", (Action<float>)((float value) =>
                    {
                        if( _single != null ) 
                        {
                            _single.text = ((int)value).ToString();
                            // Maps the current value linearly onto scale 2..1; for example from 10
                            // to 7, value 10 gives 2.0, 8.5 gives 1.5 and 7 gives 1.0. The outer
                            // from-greater-than-to check keeps the divisor above zero.
                            float lastScale = (1.0f + (value - _singleTo) / ((float)(_singleFrom - _singleTo)));
                            _single.gameObject.transform.localScale = new Vector3(lastScale, lastScale, 1.0f);
                        }
                    })
                )
            );
        } else if(m_messageList_single.Count > 0)
        {
            // No count-down for the single label, but messages exist, so it is revealed at once.
            StartLifeAnimation(_type, true, false);
        }

        if (_multi != null && _multiFrom > _multiTo)
        {
            // Multi count-down, built like the single one; its onupdate has no null check on
            // _multi.
            iTween.ValueTo(
                this.gameObject,
                iTween.Hash
                (
                    "time", (float)0.4f,
                    "from", _multiFrom,
                    "to", _multiTo,
                    "oncomplete", (Action<float>)((float value) =>
                    {
                        StartLifeAnimation(_type, false, true);
                    }),
                    "oncompletetarget", this.gameObject,
                    "onupdate", (Action<float>)((float value) =>
                    {
                        _multi.text = ((int)value).ToString();
                        float lastScale = (1.0f + (value - _multiTo) / ((float)(_multiFrom - _multiTo)));
                        _multi.gameObject.transform.localScale = new Vector3(lastScale, lastScale, 1.0f);
                    })
                )
            );
        }
        else
        {
            // When only the single label counted down, waits one more 0.4 seconds so the multi
            // reveal follows the single count instead of appearing alongside it.
            if(singleHasLifeAnimation)
            {
                yield return new WaitForSeconds(_waitTime);
                if (displayCount != m_uniqueDisplayCount) { yield break; }
            }
            if (m_messageList_multi.Count > 0)
            {
                // With LIFE_BAR_TYPE_SINGLE this call still only touches the single label, because
                // StartLifeAnimation ignores the _single and _multi flags for that bar type.
                StartLifeAnimation(_type, false, true);
            }
        }
    }

    /// <summary>
    /// Shows or hides a message label for the given bar type and restarts its tweens. For
    /// LIFE_BAR_TYPE_SINGLE only m_Life_SingleLabel is used. For LIFE_BAR_TYPE_DOUBLE the _single
    /// and _multi flags pick which of the two labels change.
    /// </summary>
    private void StartLifeAnimation(LIFE_BAR_TYPE _type, bool _single = false, bool _multi = false, bool _isActive = true)
    {
        if (_type == LIFE_BAR_TYPE.LIFE_BAR_TYPE_SINGLE)
        {
            // && binds tighter than ||, so hiding always applies while showing happens only when
            // the message list has entries.
            if (_isActive == true && m_messageList_single.Count > 0 || _isActive == false)
            {
                m_Life_SingleLabel.gameObject.SetActive(_isActive);
                PlayLabelTweenAnimation(m_Life_SingleLabel, _isActive);
            }
        }
        if (_type == LIFE_BAR_TYPE.LIFE_BAR_TYPE_DOUBLE)
        {
            if (_single == true)
            {
                if (_isActive == true && m_messageList_single.Count > 0 || _isActive == false)
                {
                    m_Life2_S_SingleLabel.gameObject.SetActive(_isActive);
                    PlayLabelTweenAnimation(m_Life2_S_SingleLabel, _isActive);
                }
            }
            if (_multi == true)
            {
                // The multi label is gated by the multi message list, the single ones by the
                // single list.
                if (_isActive == true && m_messageList_multi.Count > 0 || _isActive == false)
                {
                    m_Life2_M_SingleLabel.gameObject.SetActive(_isActive);
                    PlayLabelTweenAnimation(m_Life2_M_SingleLabel, _isActive);
                }
            }
        }
    }

    /// <summary>
    /// Hides all single labels and plural containers for both bar layouts and resets the tweens on
    /// every label, including each entry of the three plural label arrays.
    /// </summary>
    private void SetLifeLabelClear()
    {
        m_Life_SingleLabel.gameObject.SetActive(false);
        PlayLabelTweenAnimation(m_Life_SingleLabel, false);
        m_Life_PluralLabel.SetActive(false);
        for (int i = 0; i < m_Life_PluralLabelList.Length; i++)
        {
            PlayLabelTweenAnimation(m_Life_PluralLabelList[i], false);
        }

        m_Life2_S_SingleLabel.gameObject.SetActive(false);
        PlayLabelTweenAnimation(m_Life2_S_SingleLabel, false);
        m_Life2_S_PluralLabel.SetActive(false);
        for (int i = 0; i < m_Life2_S_PluralLabelList.Length; i++)
        {
            PlayLabelTweenAnimation(m_Life2_S_PluralLabelList[i], false);
        }

        m_Life2_M_SingleLabel.gameObject.SetActive(false);
        PlayLabelTweenAnimation(m_Life2_M_SingleLabel, false);
        m_Life2_M_PluralLabel.SetActive(false);
        for (int i = 0; i < m_Life2_M_PluralLabelList.Length; i++)
        {
            PlayLabelTweenAnimation(m_Life2_M_PluralLabelList[i], false);
        }
    }

    /// <summary>
    /// Restarts whichever of TweenColor, TweenAlpha and TweenPosition the label carries, enabling
    /// them only when _isEnable is true. A missing component is skipped.
    /// </summary>
    private void PlayLabelTweenAnimation(UILabel _label, bool _isEnable)
    {
        TweenColor _tc = _label.gameObject.transform.GetComponent<TweenColor>();
        if (_tc != null)
        {
            _tc.enabled = _isEnable;
            _tc.ResetToBeginning();
            _tc.PlayForward();

            // Sets the colour tween to fade the label's current colour in from alpha 0.01 to fully
            // opaque, keeping its RGB.
            _tc.to = _label.color;
            _tc.to.a = 1.0f;
            _tc.from = _tc.to;
            _tc.from.a = 0.01f;
        }

        TweenAlpha _ta = _label.gameObject.transform.GetComponent<TweenAlpha>();
        if (_ta != null)
        {
            _ta.enabled = _isEnable;
            _ta.ResetToBeginning();
            _ta.PlayForward();
        }

        TweenPosition _tp = _label.gameObject.transform.GetComponent<TweenPosition>();
        if (_tp != null)
        {
            _tp.enabled = _isEnable;
            _tp.ResetToBeginning();
            _tp.PlayForward();
        }

    }

    /// <summary>
    /// Advances the single message label to its next message and restarts the given tween. Both
    /// PingPong handlers divide by the larger of the two list sizes so they step through the same
    /// number of slots. A slot past the end of the single list shows an empty message; for example
    /// with 2 single and 3 multi messages, index 2 gives null text.
    /// </summary>
    public void PingPongMessageLabel_Single(UITweener tween, UILabel label)
    {
        int _stageMessageCount = Mathf.Max(m_messageList_multi.Count, m_messageList_single.Count);

        // With no messages at all, the label is cleared and the tween is not restarted, so the
        // cycle stops there.
        if (_stageMessageCount <= 0)
        {
            if (label != null)
            {
                label.text = string.Empty;
            }
            return;
        }

        // Incrementing before the modulo means the first call shows index 1 when the count is
        // above 1, not index 0.
        ++m_messageListIndex_single;

        int _index = m_messageListIndex_single % _stageMessageCount;
        
        StageMessage stageMessage = new StageMessage();
        stageMessage.Msg = null;
        stageMessage.OverrideColor = false;
        stageMessage.TextColor = Color.white;

        if (_index < m_messageList_single.Count)
        {
            stageMessage = m_messageList_single[_index];
        }

        if (label != null)
        {
            label.text = stageMessage.Msg;
            TweenColor _tc = label.gameObject.transform.GetComponent<TweenColor>();
            if (_tc != null)
            {
                // Applies the message's own colour when it overrides, else the cyclic index
                // colour; the start colour is the same with alpha 0.01 so each message fades in.
                _tc.to = GetMessageColor(_index, stageMessage);

                _tc.from = _tc.to;
                _tc.from.a = 0.01f;
            }
        }

        //ラベル線形補完
        if (tween != null)
        {
            // Clearing the delay makes the restarted tween run at once rather than waiting again.
            tween.delay = 0.0f;
            tween.ResetToBeginning();
            tween.PlayForward();
        }
    }

    /// <summary>
    /// Same cycle as PingPongMessageLabel_Single but with its own counter and the multi list; the
    /// shared divisor keeps the two labels' slot counts equal.
    /// </summary>
    public void PingPongMessageLabel_Multi(UITweener tween, UILabel label)
    {
        int _stageMessageCount = Mathf.Max(m_messageList_multi.Count, m_messageList_single.Count);
        if (_stageMessageCount <= 0)
        {
            if (label != null)
            {
                label.text = string.Empty;
            }
            return;
        }

        ++m_messageListIndex_multi;

        int _index = m_messageListIndex_multi % _stageMessageCount;

        StageMessage stageMessage = new StageMessage();
        stageMessage.Msg = null;
        stageMessage.OverrideColor = false;
        stageMessage.TextColor = Color.white;

        if (_index < m_messageList_multi.Count)
        {
            stageMessage = m_messageList_multi[_index];
        }

        if (label != null)
        {
            label.text = stageMessage.Msg;
            TweenColor _tc = label.gameObject.transform.GetComponent<TweenColor>();
            if (_tc != null)
            {
                _tc.to = GetMessageColor(_index, stageMessage);
                _tc.from = _tc.to;
                _tc.from.a = 0.01f;
            }
        }

        //ラベル線形補完
        if (tween != null)
        {
            tween.delay = 0.0f;
            tween.ResetToBeginning();
            tween.PlayForward();
        }
    }

    /// <summary>
    /// Returns the message's TextColor when OverrideColor is set, otherwise the colour picked by
    /// index.
    /// </summary>
    Color GetMessageColor(int index, StageMessage msg)
    {
        if(msg.OverrideColor)
        {
            return msg.TextColor;
        }
        return GetMessageColor(index);
    }

    /// <summary>
    /// Picks one of four fixed colours by index modulo 4; indexes 4 and 0 give the same colour. A
    /// negative index leaves a negative remainder, which becomes a large UInt16 value and falls
    /// through to the last return.
    /// </summary>
    Color GetMessageColor(int index)
    {
        UInt16 _index = (UInt16)(index % 4);
        switch (_index)
        {
            case 0: return new UnityEngine.Color(1.0f, 0.9f, 0.0f, 1.0f);
            case 1: return new UnityEngine.Color(0.58f, 0.9f, 0.0f, 1.0f);
            case 2: return new UnityEngine.Color(1.0f, 0.6f, 0.0f, 1.0f);
            case 3: return new UnityEngine.Color(0.0f, 1.0f, 0.9f, 1.0f);
        }
        return new UnityEngine.Color(0.6f, 0.2f, 0.7f, 1.0f);
    }

    /// <summary>
    /// Sets the two button lists to the same pattern from the IsLobiRec and IsLobiMic flags. Entry
    /// 0 is always on. With both flags, 0, 2 and 3 are on. With IsLobiRec only, 0, 1 and 3 are on.
    /// Otherwise only 0 and 1 are on. Both lists need at least four entries.
    /// </summary>
    private void SetLobiView()
    {
        if (RecWrapper.Instance.IsLobiRec && RecWrapper.Instance.IsLobiMic)
        {
            LobiButtonList[0].SetActive(true);
            LobiButtonList[1].SetActive(false);
            LobiButtonList[2].SetActive(true);
            LobiButtonList[3].SetActive(true);
            LobiButtonListCampaign[0].SetActive(true);
            LobiButtonListCampaign[1].SetActive(false);
            LobiButtonListCampaign[2].SetActive(true);
            LobiButtonListCampaign[3].SetActive(true);
        }
        else if (RecWrapper.Instance.IsLobiRec && !RecWrapper.Instance.IsLobiMic)
        {
            LobiButtonList[0].SetActive(true);
            LobiButtonList[1].SetActive(true);
            LobiButtonList[2].SetActive(false);
            LobiButtonList[3].SetActive(true);
            LobiButtonListCampaign[0].SetActive(true);
            LobiButtonListCampaign[1].SetActive(true);
            LobiButtonListCampaign[2].SetActive(false);
            LobiButtonListCampaign[3].SetActive(true);
        }
        else
        {
            LobiButtonList[0].SetActive(true);
            LobiButtonList[1].SetActive(true);
            LobiButtonList[2].SetActive(false);
            LobiButtonList[3].SetActive(false);
            LobiButtonListCampaign[0].SetActive(true);
            LobiButtonListCampaign[1].SetActive(true);
            LobiButtonListCampaign[2].SetActive(false);
            LobiButtonListCampaign[3].SetActive(false);
        }


    }

    /// <summary>
    /// When flg is true the object stops taking taps, because its collider is off, and gets a grey,
    /// partly transparent tint. When false, it takes taps again with a plain white tint. The object
    /// must have both a BoxCollider and a UISprite.
    /// </summary>
    private void SetGray(GameObject obj , bool flg)
    {
        if (flg == true)
        {
            obj.GetComponent<BoxCollider>().enabled = false;
            obj.GetComponent<UISprite>().color = new Color(0.678f, 0.678f, 0.678f, 0.623f);
        }
        else
        {
            obj.GetComponent<BoxCollider>().enabled = true;
            obj.GetComponent<UISprite>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        }
    }

    #region 表示物のプロパティペイン
    public void OnClick_RotationBannerTap()
    {
        // Taps are ignored during tutorials, the party hint, a pending request or an open boss
        // sub-popup.
        if (m_isTutorial || DataAgent.Instance.ShowPartyHint || getWaitResponse() || IsActiveSubPopAdventBoss() || m_transTutorial ||
        TutorialManager.isDispExpQuestTuto)
        {
            return;
        }

        // The index comes from the swipe view and is checked against m_rotationObjects, so an
        // out-of-range index does nothing.
        int _index = m_swipeRotation.GetCurrentDataIndex();

        if (_index >= 0 && _index < m_rotationObjects.Count)
        {
            switch (m_rotationObjects[_index])
            {
                case ROTATION_OBJECT.INVITE:
                    {
                        // 招待可能
                        if (masterDataManager.Instance.isFriendInviteAvailable())
                        {
                            if (TOM != null)
                            {
                                TOM.HideCursors();
                            }

                            // Swipe is turned off while the modal is open and turned back on in
                            // its close callback.
                            m_swipeRotation.SetEnabled(false);
                            UIManager.ShowModal("PopupInvite", null, (Dictionary<string, object> x) =>
                            {
                                m_swipeRotation.SetEnabled(true);
                            }, false);
                        }
                    }
                    break;
                case ROTATION_OBJECT.CAMPAIGN:
                    {
                        if (m_confirmCampaign != null)
                        {
                            int _campaignInformationId = m_confirmCampaign.GetInformationId();
                            // The information window opens only for a positive id; zero or less
                            // just logs a warning.
                            if (_campaignInformationId > 0)
                            {
                                Dictionary<string, object> QuestConfirmInfo = new Dictionary<string, object>();
                                UIUtil.OpenInformationWindow(_campaignInformationId, QuestConfirmInfo);
                            }
                            else
                            {
                                Debug.LogWarning("Campaign : " + m_confirmCampaign.campaignId + " has no information Id assigned");
                            }
                        }
                    }
                    break;
                case ROTATION_OBJECT.EVENT:
                    {
                        if (m_confirmEvent != null)
                        {
                            int _eventInformationId = 0;
                            // The "-1" default parses to -1 and so reaches the warning branch;
                            // text that does not parse as an int skips both branches.
                            if (int.TryParse(m_confirmEvent.GetSetting("infoId", "-1"), out _eventInformationId))
                            {
                                if (_eventInformationId > 0)
                                {
                                    Dictionary<string, object> QuestConfirmInfo = new Dictionary<string, object>();
                                    UIUtil.OpenInformationWindow(_eventInformationId, QuestConfirmInfo);
                                }
                                else
                                {
                                    Debug.LogWarning("Event : " + m_confirmEvent.eventId + " has no information Id assigned");
                                }
                            }
                        }
                    }
                    break;
                case ROTATION_OBJECT.TREASURE:
                    {
                        if (m_confirmTreasureEvent != null)
                        {
                            if (m_confirmTreasureEvent.informationId > 0)
                            {
                                Dictionary<string, object> QuestConfirmInfo = new Dictionary<string, object>();
                                UIUtil.OpenInformationWindow(m_confirmTreasureEvent.informationId, QuestConfirmInfo);
                            }
                            else
                            {
                                Debug.LogWarning("Treasure Event : " + m_confirmTreasureEvent.eventId + " has no information Id assigned");
                            }
                        }
                    }
                    break;
                case ROTATION_OBJECT.GUILD:
                    {
                        Dictionary<string, object> _data = new Dictionary<string, object>()
                        {
                            {"route",PopupBrotherHint.BeforeRoute.Other}
                        };

                        m_swipeRotation.SetEnabled(false);
                        UIManager.ShowModal("PopupGuildHint", _data, (Dictionary<string, object> x) =>
                        {
                            m_swipeRotation.SetEnabled(true);
                        }, false);
                    }
                    break;
                case ROTATION_OBJECT.EXPCARD:
                    {
                        PopupVipCardMerchant(false);
                    }
                    break;

                case ROTATION_OBJECT.ABILITY_CARD:
                    {
                        // Opens a web view modal built from the ArtifactManager hint address and a
                        // localized title; its close callback re-enables swipe.
                        Dictionary<string, object> _data = new Dictionary<string, object>()
                        {
                            { "url", Singleton<ArtifactManager>.Instance.GetWebViewURL(ArtifactManager.WebViewId.HINT) },
                            { "title", UIManager.LocalizeKey("ARTIFACT_HELP_TITLE", null) },
                            { "gacha", true}
                        };

                        UIManager.ShowModal("ModalWebType2", _data, (Dictionary<string, object> x) =>
                        {
                            m_swipeRotation.SetEnabled(true);
                        }, false);
                    }
                    break;
                case ROTATION_OBJECT.COMEBACK:
                    {
                        m_swipeRotation.SetEnabled(false);
                        Dictionary<string, object> _data = new Dictionary<string, object>();
                        _data.Add("type", 2);
                        _data.Add("comebackInvite", true);
                        m_swipeRotation.SetEnabled(false);
                        UIManager.ShowModal("PopupInvite", _data, (Dictionary<string, object> x) =>
                        {
                            m_swipeRotation.SetEnabled(true);
                        }, false);
                    }
                    break;
                case ROTATION_OBJECT.GET_BONUS_MONSTER:
                    {
                        m_swipeRotation.SetEnabled(false);
                        Dictionary<string, object> _data = new Dictionary<string, object>() 
                        { 
                            { "Banner", AssetManager.GetEventBannerTexture("bnr_seasonal_list_event") }, 
                            { "IsDisplayHelpButton", false },
                            { "IsNotArenaBonusMonster", true }
                        };
                        
                        // For tower events the seasonal list gets an extra ActiveEffectLabel flag
                        // set to false.
                        if(QuestManager.Instance.IsTowerEvent(m_stageData))
                        {
                            _data.Add("ActiveEffectLabel", false);
                        }

                        UIManager.ShowModal("PopupSeasonalList", _data, (Dictionary<string, object> x) =>
                        {
                            m_swipeRotation.SetEnabled(true);
                        }, false);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Scans the campaign list for two separate things. It takes the first valid campaign that has
    /// a useConfirmBanner setting and lists this stage's WorldAreaID as the confirm-banner
    /// campaign. It also takes the first valid campaign whose boostEffectType is set and not "0"
    /// and that lists the area, and switches the sub-buttons for it. A null list returns before
    /// m_confirmCampaign is reset, leaving any earlier value in place.
    /// </summary>
    private void CheckForCampaigns()
    {
        if (masterDataManager.Instance.userEtcData.campaignList == null)
        {
            return;
        }

        bool _specificCampaignFound = false;
        m_confirmCampaign = null;
        foreach (KeyValuePair<int, CampaignListItem> _entry in masterDataManager.Instance.userEtcData.campaignList)
        {
            // Checking m_confirmCampaign for null keeps the first match; later campaigns skip this
            // block.
            if (m_confirmCampaign == null &&
                _entry.Value.GetSetting("useConfirmBanner", null) != null &&
                _entry.Value.IsValid == true)
            {
                int[] _areaIds = _entry.Value.GetIntArray("areaList");
                if (_areaIds != null)
                {
                    foreach (int _areaId in _areaIds)
                    {
                        if (m_stageData != null && _areaId == m_stageData.WorldAreaID)
                        {
                            m_confirmCampaign = _entry.Value;
                            break;
                        }
                    }
                }
            }

            //指定キャンペーンが見つからず、かつ、キャンペーのターゲットエリアリストの中にQuestConfirmの対象エリアが存在したらコスト消費ブースト.
            if (!_specificCampaignFound &&
                    _entry.Value.GetSetting("boostEffectType", null) != null &&
                    _entry.Value.GetSetting("boostEffectType", null) != "0" &&
                    _entry.Value.IsValid == true)
            {
                int[] _areaIds = _entry.Value.GetIntArray("areaList");
                if (_areaIds != null)
                {
                    foreach (int _areaId in _areaIds)
                    {
                        if (m_stageData != null && _areaId == m_stageData.WorldAreaID)
                        {
                            //表示するものを切り替え
                            for (int i = 0; i < SubButtonContainers.Length; i++)
                            {
                                SubButtonContainers[i].SetActive(false);
                            }
                            SubButtonContainers[1].SetActive(true);
                            //挑戦回数ボタンを押させないため
                            _specificCampaignFound = true;
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Keeps the world treasure event only when it is valid and has a positive ConfirmBannerId;
    /// otherwise it is cleared along with its banner texture. The early return on a null event list
    /// also skips this treasure check, so earlier values stay in place.
    /// </summary>
    private void CheckForEvent()
    {
        if (masterDataManager.Instance.userEtcData.eventList == null)
        {
            return;
        }

        TreasureEventInfo _treasureEvent = masterDataManager.Instance.worldQuestData.GetTreasureEvent();
        if (_treasureEvent != null &&
            _treasureEvent.IsValid == true &&
            _treasureEvent.ConfirmBannerId > 0)
        {
            m_confirmTreasureEvent = _treasureEvent;
        }
        else
        {
            m_confirmTreasureEvent = null;
            m_treasureBannerTexture = null;
        }

        EventListItem _confirmEvent = null;
        if (_confirmEvent != m_confirmEvent)
        {
            m_eventBannerTexture = null;
        }
        m_confirmEvent = _confirmEvent;
    }

    /// <summary>
    /// Opens the campaign detail modal with the current stage and boost status, unless the party
    /// hint or a tutorial is showing.
    /// </summary>
    public void OnTapOpenCampaignBonus()
    {
        if (DataAgent.Instance.ShowPartyHint || m_transTutorial || TutorialManager.isDispExpQuestTuto)
        {
            return;
        }

        Dictionary<string, object> _data = new Dictionary<string, object>();
        _data.Add("stageData", m_stageData);
        _data.Add("boostStatus", m_boostStatus);

        UIManager.ShowModal("PopupQuestCampaignDetail", _data);
    }
    #endregion
    
    #region チャレンジ回数ボタン
    /// <summary>
    /// Opens the quest condition modal for the current party and stage. If the modal returns
    /// EditParty as true, party editing opens on the current index.
    /// </summary>
    public void OnTapEntryLimit()
    {
        // 通信中はキャンセル
        if (getWaitResponse() || IsActiveSubPopAdventBoss() || m_transTutorial ||
        DataAgent.Instance.ShowPartyHint)
        {
            return;
        }

        Dictionary<string, object> _modalData = new Dictionary<string, object>();
        _modalData.Add("PartyIndex", m_currentPartyIndex);
        _modalData.Add("WorldStageId", DungeonID);

        UIManager.ShowModal("PopupQuestCondition", _modalData, (Dictionary<string, object> x) =>
        {
            if (UIUtil.GetData(x, "EditParty", false))
            {
                WQPC.OpenPartyEditCurrentIndex();
            }
        });
    }
    #endregion

    #region LOBI
    /// <summary>
    /// Sets the wait flag before opening the modal, so the handlers here that check getWaitResponse
    /// ignore taps while it is open. On close the button pattern is refreshed and the modal result
    /// goes to ReturnToPartySelect.
    /// </summary>
    public void OnTapLobi()
    {
        // 通信中はキャンセル
        if (getWaitResponse() || IsActiveSubPopAdventBoss() || DataAgent.Instance.ShowPartyHint || m_transTutorial)
        {
            return;
        }

        setWaitResponse(true);
        UIManager.ShowModal("PopupLobiSettings", null, (Dictionary<string, object> x) =>
        {
            SetLobiView();
            ReturnToPartySelect(x);
        });
    }
    #endregion

    #region 討伐チャレンジ
    /// <summary>
    /// Opens the challenge modal for m_currentDungeonID; it checks only the tutorial and party-hint
    /// states, not the wait flag.
    /// </summary>
    public void OnTapChallenge()
    {
        if (m_transTutorial || DataAgent.Instance.ShowPartyHint)
        {
            return;
        }

        Dictionary<string, object> _data = new Dictionary<string, object>();
        _data.Add("stageId", m_currentDungeonID);

        UIManager.ShowModal("ModalChallenge", _data);
    }
    #endregion

    #region Advent Boss Hint
    /// <summary>
    /// Shows the boss hint sub-popup inside this window, with the wait flag set while it is open.
    /// The difficulty info comes from m_data if the popup was given one, otherwise from the master
    /// world event for this stage at difficulty 2. If neither exists, the widget gets only the
    /// stage id and NeedTitle.
    /// </summary>
    public void OnTapAdventHint()
    {
        if (getWaitResponse() || IsActiveSubPopAdventBoss())
        {
            return;
        }

        setWaitResponse(true);

        // detect if already have difficulty info
        WorldEventDifficultyInfo _diffInfo = null;
        if (m_data.ContainsKey("WorldEventDifficultyInfo"))
        {
            _diffInfo = (WorldEventDifficultyInfo)m_data["WorldEventDifficultyInfo"];
        }
        if (_diffInfo == null)
        {
            // if not, find it with stageId
            WorldEventInfo _worldEventInfo = masterDataManager.Instance.getWorldEventInfo(this.DungeonID, false);
            if (_worldEventInfo != null)
            {
                _diffInfo = _worldEventInfo.GetDifficultyInfo(2);
            }
        }

        // modal data
        Dictionary<string, object> modalData = new Dictionary<string, object>();
        modalData.Add("stageId", m_currentDungeonID);
        if (_diffInfo != null)
        {
            modalData.Add("MonsterID", _diffInfo.MonsterId);
            modalData.Add("WorldEventDifficultyInfo", _diffInfo);
            modalData.Add("NeedTitle", true);
        }
        else
        {
            modalData.Add("NeedTitle", true);
        }

        ItemGetContainer.SetActive(false);
        m_subPopAdventBossCapture.SetActive(true);
        // The widget is loaded once and cached. Later taps reuse it without passing the new
        // modalData, so it keeps the data from its first load.
        if( m_loadedSubPopWidget == null )
        {
            UIBase loadedBase = UIManager.LoadCommonWidget("UIPrefabs/WidgetAdventBossCapture", modalData, m_rootWidgetAdventBossCapture.transform, true);
            loadedBase.SetParent(this);

            // Sub-popup panel depth is set from this window, and each related panel is stacked one
            // above the previous; for example a sub-popup depth of 10 gives 11, 12 and so on.
            SetPanelDepthByParent(m_subPopAdventBossCapture.GetComponent<UIPanel>(), 1);
            for (int i = 0; i < m_relatedSubPopAdventBossPanel.Length; ++i)
            {
                m_relatedSubPopAdventBossPanel[i].depth =
                    i + 1 + m_subPopAdventBossCapture.GetComponent<UIPanel>().depth;
            }

            m_loadedSubPopWidget = loadedBase;
        }

        m_animation.Play("BossCapture_open");
        // The scroll view is reset only after the frame ends, once the newly shown content has
        // been laid out.
        StartCoroutine(CoPostProcessSubPop());
    }

    /// <summary>
    /// Any hide reported by a child widget closes the boss sub-popup the same way as its close
    /// button.
    /// </summary>
    public override void OnChildHide(UIBase child)
    {
        //Sub Popup will only close by their modal button, not by this return value.
        OnTapCloseSubPopBossCapture();
    }

    IEnumerator CoPostProcessSubPop()
    {
        yield return new WaitForEndOfFrame();
        m_sclViewSubPopAdventBoss.ResetPosition();
    }

    /// <summary>
    /// Closes the boss sub-popup unless the loaded widget reports itself locked, then passes null
    /// to ReturnToPartySelect and shows the item container again.
    /// </summary>
    public void OnTapCloseSubPopBossCapture()
    {
        if (IsLockedSubPop())
        {
            return;
        }

        m_animation.Play("BossCapture_close");
        m_subPopAdventBossCapture.SetActive(false);
        ReturnToPartySelect(null);
        ItemGetContainer.SetActive(true);
    }

    /// <summary>
    /// Destroys the cached boss widget so the next hint tap loads a fresh one with fresh data.
    /// </summary>
    private void RemoveSubPopBossCapture()
    {
        if (m_loadedSubPopWidget == null)
        {
            return;
        }
        Destroy(m_loadedSubPopWidget.gameObject);
        m_loadedSubPopWidget = null;
    }

    /// <summary>
    /// False when no widget is loaded or the sub-popup is inactive. Otherwise it asks the
    /// WindowAdventHint on the widget's root, which must carry that component.
    /// </summary>
    public bool IsLockedSubPop()
    {
        if (m_loadedSubPopWidget == null || !m_subPopAdventBossCapture.activeSelf)
        {
            return false;
        }
        return m_loadedSubPopWidget.transform.GetComponent<WindowAdventHint>().IsLocked();
    }

    #endregion

    /// <summary>
    /// Activates only the wrapper whose index equals the enum value; the value must be a valid
    /// index into WrapperList.
    /// </summary>
    private void SetWrapperActive(WRAP_TYPE type)
    {
        for (int i = 0; i < WrapperList.Length; ++i)
        {
            if (i == (int)type) continue;
            WrapperList[i].SetActive(false);
        }
        WrapperList[(int)type].SetActive(true);
    }



    #region チュートリアル 

    /// <summary>
    /// チュートリアル確認OK.
    /// </summary>
    public void TutoCheckOK()
    {
        // Success callback named by string in RequestTutoCheck: it clears the wait flag and the
        // mission-check stop, and queues the quest start for updateTutorial.
        setWaitResponse(false);
        m_myMonsterMissionCheckStop = false;

        m_tutorialStatus = TUTORIAL_STATUS.START_QUEST;
    }

    /// <summary>
    /// チュートリアル確認NG.
    /// </summary>
    public void TutoCheckNG()
    {
        // Failure callback named by string in RequestTutoCheck; it clears the tutorial state so no
        // quest start is queued.
        setWaitResponse(false);

        m_tutorialStatus = TUTORIAL_STATUS.NONE;
    }

    /// <summary>
    /// チュートリアル更新.
    /// </summary>
    /// <returns>true 更新する</returns>
    private bool updateTutorial()
    {
        // START_QUEST starts single or multi play for the selected mode, then returns to NONE, so
        // the start happens on one call only and that call returns true.
        switch (m_tutorialStatus)
        {
            // チュートリアルなし
            case TUTORIAL_STATUS.NONE:
                return false;

            // クエスト開始
            case TUTORIAL_STATUS.START_QUEST:
                if (m_selectMode == SELECT_PLAYMODE.SINGLE)
                {
                    StartSinglePlay();
                }
                else if (m_selectMode == SELECT_PLAYMODE.MULTI)
                {
                    StartMultiPlay();
                }
                m_tutorialStatus = TUTORIAL_STATUS.NONE;
                return true;
        }

        return false;
    }

     
    /// <summary>
    /// Sets the wait flag and asks the server for the tutorial check; TutoCheckOK or TutoCheckNG is
    /// called by name with the result.
    /// </summary>
    private void RequestTutoCheck()
    {
        Debug.LogWarning("Request MyMonsterMission");

        setWaitResponse(true);

        // チュートリアル確認
        APIAgent.Instance.Access(
            APIAccessId.ID.MISSION_TUTORIAL_CHECK,
            this,
            "TutoCheckOK",
            "TutoCheckNG"
            );
    }

    #endregion

    #region form interface

    /// <summary>
    /// Fills the last-used party with the four highest-rarity monsters, breaking ties by the lower
    /// UserMonsterId, then sends every party up to the smaller of the local party count and
    /// DeckNumMax. At least four owned monsters are needed, since the sorted list is indexed
    /// directly.
    /// </summary>
    private void RequestUpdateParty()
    {
        int _deckIndex = DataAgent.Instance.LastUsedParty;
        Dictionary<int, userMonsterData> _monsterDictionary = masterDataManager.Instance.userMonster.GetUserMonsterDataList();
        List<userMonsterData> _monsterList = new List<userMonsterData>();
        foreach (KeyValuePair<int, userMonsterData> _userMonster in _monsterDictionary)
        {
            _monsterList.Add(_userMonster.Value);
        }
        _monsterList.Sort((userMonsterData x, userMonsterData y) =>
        {
            monsterMasterData _xMaster = masterDataManager.Instance.getMonsterMasterData(x.MonsterId);
            monsterMasterData _yMaster = masterDataManager.Instance.getMonsterMasterData(y.MonsterId);

            if (_xMaster.Rare != _yMaster.Rare)
            {
                // Subtraction ordering: a higher Rare sorts first; for equal rarity, a lower
                // UserMonsterId sorts first.
                return _yMaster.Rare - _xMaster.Rare;
            }
            return x.UserMonsterId - y.UserMonsterId;
        });

        Singleton<MonsterManager>.Instance.monsterPartyList[_deckIndex].monsterData.Clear();
        for (int j = 0; j < 4; ++j)
        {
            UIMonsterData _monsterData = new UIMonsterData();
            _monsterData.IconState = UIMonsterData.ICON_STATE.PARTY_MONSTER;
            _monsterData.data = _monsterList[j];
            Singleton<MonsterManager>.Instance.monsterPartyList[_deckIndex].monsterData.Add(_monsterData);
        }

        APIAccessParameter _param = new APIAccessParameter();
        Dictionary<string, object> _parameterDictionary = new Dictionary<string, object>();

        // Party numbers sent to the server are 1-based, so local index 0 is sent as 1.
        _parameterDictionary.Add("m_nMonsterPartyDefaultNo", _deckIndex + 1);
        int _loopCount = Mathf.Min(Singleton<MonsterManager>.Instance.monsterPartyList.Count
                          , masterDataManager.Instance.userDataInfo.DeckNumMax);
        if (_loopCount > 0)
        {
            int[] _partyIndexs = new int[_loopCount];
            int[][] _partyMonsterIdsList = new int[_loopCount][];

            for (int i = 0; i < _loopCount; ++i)
            {
                _partyIndexs[i] = i + 1;
                _partyMonsterIdsList[i] = new int[MonsterManager.MonsterPartyMemberMax];
                for (int j = 0; j < MonsterManager.MonsterPartyMemberMax; ++j)
                {
                    // A party with no monster list leaves its row as the new array's zeros, and an
                    // empty slot is also sent as 0.
                    if (Singleton<MonsterManager>.Instance.monsterPartyList[i].monsterData == null)
                    {
                        continue;
                    }
                    if (Singleton<MonsterManager>.Instance.monsterPartyList[i].monsterData[j] != null)
                    {
                        _partyMonsterIdsList[i][j] = Singleton<MonsterManager>.Instance.monsterPartyList[i].monsterData[j].data.UserMonsterId;
                    }
                    else
                    {
                        _partyMonsterIdsList[i][j] = 0;
                    }
                }
            }

            _parameterDictionary.Add("m_naMonsterPartyNos", _partyIndexs);
            _parameterDictionary.Add("m_naaMonsterIdsForPartys", _partyMonsterIdsList);
        }
        _param.m_parameterDictionary = _parameterDictionary;
        setWaitResponse(true);
        // The failure callback names this method, so a failed request rebuilds and resends the
        // whole party set.
        APIAgent.Instance.Access(
            APIAccessId.ID.MONSTER_SET_PARTY_ALL,
            this,
            "CBRDUpdateSuccess",
            "RequestUpdateParty",
            _param
            );
    }

    private void CBRDUpdateSuccess()
    {
        // Refreshes the map avatar, plus local monster data, parties and icons when the party view
        // exists, before clearing the wait flag.
        WorldMapManager.GetNowWorldMap().UpdateAvatar();
        if (WQPC != null)
        {
            MonsterManager.UpdateMonsterData();
            MonsterManager.UpdateMonsterParty();
            WQPC.UpdateMonsterIcons();
        }
        setWaitResponse(false);
    }


    /// <summary>
    /// Waits until no other request is pending, then requests this stage's info. A failure clears
    /// the wait flag and reruns this coroutine.
    /// </summary>
    IEnumerator AccessStageInfo()
    {
        //通信が終わるまでビジーループ
        while (getWaitResponse())
        {
            yield return new WaitForEndOfFrame();
        }

        setWaitResponse(true);

        APIAccessParameter _param = new APIAccessParameter();
        List<int> _stageIdList = new List<int>();
        // The request carries a one-element stage list holding only this popup's stage.
        _stageIdList.Add(this.DungeonID);
        _param.m_parameterDictionary = new Dictionary<string, object>();
        _param.m_parameterDictionary.Add("stageIdList", _stageIdList);

        APIAgent.Instance.Access(
            APIAccessId.ID.WORLD_STAGE_INFO,
            this,
            "CBStageInfoSuccess",
            "CBStageInfoFailed",
            _param
        );
    }

    private void CBStageInfoFailed()
    {
        // The flag must be cleared before the retry, because AccessStageInfo loops while it is set
        // and would otherwise wait forever.
        setWaitResponse(false);
        StartCoroutine(AccessStageInfo());
    }

    private void CBStageInfoSuccess()
    {
        // Stage setup runs before the wait flag is cleared, so waiting handlers see the updated
        // entry-limit button and party icons.
        SetupStageInfo();
        setWaitResponse(false);
    }

    /// <summary>
    /// Refreshes the entry-limit button and the party monster icons from the newly received stage
    /// info.
    /// </summary>
    private void SetupStageInfo()
    {
        SetupEntryLimitButton();
        UpdatePartyMonsterIcons();
    }

    #endregion

}//class PopupQuestConfirm
