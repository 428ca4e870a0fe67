/*
 * Listens for fight-channel network events while the component is enabled and turns them into
 * updates on the 修真_战斗视图 view model: unit rows, hp bars, buff badges and a running battle log.
 * OnFightEvent dispatches on the event code, and battle-start and full-unit events rebuild
 * Snapshots through ParseSnapShot. Battle video events pass each behaviour record through
 * ParseVideo to a handler chosen by the record's type. Those handlers find units in Snapshots by
 * id, so a snapshot must arrive before any video that names its units. Log text collects in
 * battleMessage through AppendMessage and is sent to the view when an hp change or a 复位动作 record
 * flushes it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using Hope.Common.Code;
using Hope.Common.Protocol;
using UnityEngine;

public class XiuZhenBattleManager : MonoBehaviour
{
    /// <summary>
    /// Current unit state, replaced wholesale by each ParseSnapShot call. Owner and target lookups
    /// search this list by Id, and hp and buff changes from video records are written back into its
    /// entries.
    /// </summary>
    public List<BattleClientUnitSnapshot> Snapshots = new List<BattleClientUnitSnapshot>();

    /// <summary>
    /// Name colour for red-camp units, turned into an RGBA hex colour tag with ColorUtility.
    /// 解析近战攻击行为 and 解析被攻击行为 use it by default, while 解析群体特效 and UpdateUnit use the literal "red"
    /// instead.
    /// </summary>
    public Color 红方名字颜色;
    /// <summary>
    /// Name colour every handler switches to when the acting unit's camp is 蓝方.
    /// </summary>
    public Color 蓝方名字颜色;


    /// <summary>
    /// Highest round number announced so far. Battle start resets it to 0, so the first RoundStage
    /// with roundNo 1 prints a header, and further stage events for the same round print nothing.
    /// </summary>
    private short round;
    /// <summary>
    /// Pending log text built by AppendMessage. Null or empty means nothing is pending; hp changes
    /// and 复位动作 records send it to the view and clear it.
    /// </summary>
    private string battleMessage;


    void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable with the same method keeps the handler
        // registered only while the component is active.
        NetworkFactory.AddEventListener(EventCode.FightChanelEvent, OnFightEvent);
    }

    void OnDisable()
    {
        NetworkFactory.RemoveEventListener(EventCode.FightChanelEvent, OnFightEvent);
    }

    /// <summary>
    /// Reads the FightEventCode from parameter key 0, and each branch reads its own keys from the
    /// same parameter dictionary. An event code that matches no branch has no effect beyond the log
    /// line.
    /// </summary>
    private void OnFightEvent(EventData eventData)
    {
        FightEventCode code;
        GameUtils.TryReadDic(eventData.Parameters, 0, out code);
        Debug.LogFormat("OnFightEvent=" + code);


        if (code == FightEventCode.BattleStart)
        {
            BattleCamp camp;
            GameUtils.TryReadDic(eventData.Parameters, 3, out camp);
            bool support;
            GameUtils.TryReadDic(eventData.Parameters, 8, out support);

            IList redDic;
            GameUtils.TryReadDic(eventData.Parameters, 6, out redDic);
            IList blueDic;
            GameUtils.TryReadDic(eventData.Parameters, 7, out blueDic);

            bool enable;
            GameUtils.TryReadDic(eventData.Parameters, 9, out enable);
            bool enableAutoEnd;
            GameUtils.TryReadDic(eventData.Parameters, 10, out enableAutoEnd);
            string bossName;
            GameUtils.TryReadDic(eventData.Parameters, 11, out bossName);
            Debug.LogFormat("*** 收到了 战斗开始 {0},{1},support={2},enable={3}", redDic?.Count, blueDic?.Count, enable, enableAutoEnd);
            BaseViewModel<修真_战斗视图>.Instance.AddMessage("战斗开始");

            // The view's battle-start hook runs before the unit lists are parsed, and round is
            // reset so round headers count again from 1.
            BaseViewModel<修真_战斗视图>.Instance.OnBattleStart();
            round = 0;

            // Both camps are parsed here; a missing blue list leaves the red units only.
            var units = new ArrayList(redDic);
            if (blueDic != null)
            {
                units.AddRange(blueDic);
            }
            ParseSnapShot(units);
            
            return;
        }

        if (code == FightEventCode.BattleEnd)
        {
            BaseViewModel<修真_战斗视图>.Instance.AddMessage("   ");
            BaseViewModel<修真_战斗视图>.Instance.AddMessage("战斗结束");

            BaseViewModel<修真_战斗视图>.Instance.OnBattleEnd();
            return;
        }

        if (code == FightEventCode.RoundStage)
        {
            short roundNo;
            GameUtils.TryReadDic(eventData.Parameters, 1, out roundNo);
            RoundStageTypeCode roundStage;
            GameUtils.TryReadDic(eventData.Parameters, 2, out roundStage);
            // Example: events for round 2 arrive with stages A then B; the first raises round from
            // 1 to 2 and adds the header, and the second only logs, since 2 is not greater than 2.
            if (roundNo > round)
            {
                round = roundNo;
                BaseViewModel<修真_战斗视图>.Instance.AddMessage("  ");
                BaseViewModel<修真_战斗视图>.Instance.AddMessage(string.Format("【第{0}回合】", round));
            }
            Debug.LogFormat("第{0}回合,{1}", round, roundStage);
            return;
        }

        if (code == FightEventCode.InputStage)
        {
            Debug.LogFormat("输入状态变更");
            return;
        }

        if (code == FightEventCode.BattleUnits)
        {
            Debug.LogFormat("*** 收到了 全量战斗单位");
            IList list;
            GameUtils.TryReadDic(eventData.Parameters, 1, out list);
            ParseSnapShot(list);
            return;
        }

        if (code == FightEventCode.BattleVideo)
        {
            // Reads key 1 directly rather than through TryReadDic, and casts each element to
            // Dictionary<byte, object>; an element of another type makes ToList throw
            // InvalidCastException.
            var videos = ((IList)eventData.Parameters[1]).Cast<Dictionary<byte, object>>().ToList();
            ParseVideo(videos);
            // The coroutine waits one second and then ends.
            StartCoroutine(SetBattleVideoDone());
        }
    }

    private IEnumerator SetBattleVideoDone()
    {
        yield return new WaitForSeconds(1f);
    }

    /// <summary>
    /// Clears Snapshots and refills it with one deserialized snapshot per dictionary. It then
    /// merges each snapshot into the view's RedList or BlueList by Id: an existing row is updated
    /// in place and a missing one is appended. Rows whose units are absent from the new list stay
    /// in the view untouched.
    /// </summary>
    private void ParseSnapShot(IList battleUnitsDicList)
    {
        Snapshots.Clear();
        foreach (var o in battleUnitsDicList)
        {
            var newUnit = new BattleClientUnitSnapshot();
            NetworkDataContract<BattleClientUnitSnapshot>.Deserialize((Dictionary<byte, object>)o, newUnit);
            Snapshots.Add(newUnit);
            
        }

        for (int i = 0; i < Snapshots.Count; i++)
        {
            var snapshot = Snapshots[i];
            // Any camp other than 红方 is placed in BlueList.
            if (snapshot.Id.Camp == BattleCamp.红方)
            {
                var item = BaseViewModel<修真_战斗视图>.Instance.RedList.FirstOrDefault(p => p.Id == snapshot.Id);
                if (item == null)
                {
                    item = new 修真_战斗视图.BattleItemViewModel();
                    item.Id = snapshot.Id;
                    item.UnitName = snapshot.Name;
                    item.Hp = snapshot.Hp;
                    item.HpMax = snapshot.HpMax;
                    item.Level = snapshot.Level;
                    // The 境界 text is the name of the 境界类型 member equal to Level; a level with no
                    // named member prints as its number.
                    item.境界 = ((境界类型)item.Level).ToString();
                    // The cast makes this a float division, e.g. Hp 30 and HpMax 120 give a bar of
                    // 0.25.
                    item.HpBar = (float)item.Hp / item.HpMax;
                    BaseViewModel<修真_战斗视图>.Instance.RedList.Add(item);
                }
                else
                {
                    item.UnitName = snapshot.Name;
                    // HpMax and Hp are both refreshed before the bar is recomputed, so the ratio
                    // uses the new maximum.
                    item.HpMax = snapshot.HpMax;
                    item.Hp = snapshot.Hp;
                    item.Level = snapshot.Level;
                    item.境界 = ((境界类型)item.Level).ToString();
                    item.HpBar = (float)item.Hp / item.HpMax;
                }
            }
            else
            {
                var item = BaseViewModel<修真_战斗视图>.Instance.BlueList.FirstOrDefault(p => p.Id == snapshot.Id);
                if (item == null)
                {
                    item = new 修真_战斗视图.BattleItemViewModel();
                    item.Id = snapshot.Id;
                    item.UnitName = snapshot.Name;
                    item.Hp = snapshot.Hp;
                    item.HpMax = snapshot.HpMax;
                    item.Level = snapshot.Level;
                    item.境界 = ((境界类型)item.Level).ToString();
                    item.HpBar = (float)item.Hp / item.HpMax;
                    BaseViewModel<修真_战斗视图>.Instance.BlueList.Add(item);
                }
                else
                {
                    item.UnitName = snapshot.Name;
                    item.HpMax = snapshot.HpMax;
                    item.Hp = snapshot.Hp;
                    item.Level = snapshot.Level;
                    item.境界 = ((境界类型)item.Level).ToString();
                    item.HpBar = (float)item.Hp / item.HpMax;
                }
            }

        }
    }


    /// <summary>
    /// Handles behaviour records strictly in list order, because they share battleMessage. The type
    /// is unboxed from key 0 as a byte and defaults to 静态动作 when the key is absent, so such records
    /// go to UpdateUnit. A key-0 value boxed as any type other than byte throws.
    /// </summary>
    private void ParseVideo(List<Dictionary<byte, object>> videos)
    {
        Debug.LogFormat("*** 收到了战斗录像:{0}", videos.Count);
        for (var i = 0; i < videos.Count; i++)
        {
            var dic = videos[i];
            var type = BattleClientBehaviorTypeCode.静态动作;
            object obj;
            if (dic.TryGetValue(0, out obj))
            {
                type = (BattleClientBehaviorTypeCode)(byte)obj;
            }
            switch (type)
            {
                // 倒地动作 records change nothing.
                case BattleClientBehaviorTypeCode.倒地动作:
                    break;

                case BattleClientBehaviorTypeCode.近战攻击:
                    解析近战攻击行为(dic);
                        break;

                case BattleClientBehaviorTypeCode.被攻击动作:
                    解析被攻击行为(dic);
                    break;

                case BattleClientBehaviorTypeCode.静态动作:
                    UpdateUnit(dic);
                    break;


                case BattleClientBehaviorTypeCode.群体特效:
                    解析群体特效(dic);
                    break;

                // A 复位动作 record ends one action: whatever text is pending becomes one log line and
                // the buffer is emptied for the next action.
                case BattleClientBehaviorTypeCode.复位动作:
                    Debug.LogFormat("----------------------");
                    if (!string.IsNullOrEmpty(battleMessage))
                    {
                        BaseViewModel<修真_战斗视图>.Instance.AddMessage(battleMessage);
                    }
                    battleMessage = "";
                    break;

                case BattleClientBehaviorTypeCode.离场动作:
                    解析离场行为(dic, ref battleMessage);
                    break;

                default:
                    Debug.LogErrorFormat("暂未开发:{0}", type);
                    break;
            }

        }

    }



    /// <summary>
    /// Needs both the owner (key 1) and the target (key 13) to resolve in Snapshots; if either
    /// fails it only logs. When key 17 is present it adds a trigger line for show types other than
    /// 普攻 and Nil. When key 17 is absent it adds a normal-attack line, which AppendMessage shortens
    /// from 普通攻击 to 普攻.
    /// </summary>
    private void 解析近战攻击行为(Dictionary<byte, object> dic)
    {
        BattleClientUnitSnapshot owner;
        if (!TryGetOwner(dic, out owner))
        {
            Debug.LogFormat("未找到owner");
            return;
        }
        BattleClientUnitSnapshot target;
        if (!TryGetTarget(dic, out target))
        {
            Debug.LogFormat("目标丢失了");
            return;
        }

        var htmlcolor = "#" + ColorUtility.ToHtmlStringRGBA(红方名字颜色);
        if (owner.Id.Camp == BattleCamp.蓝方)
        {
            htmlcolor = "#" + ColorUtility.ToHtmlStringRGBA(蓝方名字颜色);
        }
        BattleShowTypeCode behaviorType;
        if (GameUtils.TryReadDic(dic, 17, out behaviorType))
        {
            if (behaviorType != BattleShowTypeCode.普攻 && behaviorType != BattleShowTypeCode.Nil)
            {
                AppendMessage(string.Format("<color={0}>{1}</color>触发了<color=orange>{2}</color>", htmlcolor, owner.Name, behaviorType));
            }
        }
        else
        {
            var message = "<color=" + htmlcolor + ">" + owner.Name + "</color>使用普通攻击";
            AppendMessage(message);
        }
    }

    /// <summary>
    /// Adds a hit line for the owner, then applies hp and buff parameters when present. Example:
    /// the stored hp is 100 and the record carries 70, so hpChange is -30; SetNewHp stores 70, the
    /// red "-30" text is appended, and the pending message is sent as one log line. A defeat line
    /// after that flush starts a new pending message.
    /// </summary>
    private void 解析被攻击行为(Dictionary<byte, object> dic)
    {
        BattleClientUnitSnapshot owner;
        if (!TryGetOwner(dic, out owner))
        {
            Debug.LogFormat("未找到owner");
            return;
        }

        var htmlcolor = "#" + ColorUtility.ToHtmlStringRGBA(红方名字颜色);
        if (owner.Id.Camp == BattleCamp.蓝方)
        {
            htmlcolor = "#" + ColorUtility.ToHtmlStringRGBA(蓝方名字颜色);
        }

        AppendMessage("<color=" + htmlcolor + ">" + owner.Name + "</color>被击中");

        int hp;
        if (TryParse(dic, BattleParameterCode.Hp, out hp))
        {
            // The difference is taken before SetNewHp overwrites owner.Hp, which is what keeps the
            // change relative to the previous value.
            var hpChange = hp - owner.Hp;
            if (hpChange != 0)
            {
                SetNewHp(owner, hp);
                if (hpChange > 0)
                {
                    AppendMessage(string.Format("血量+{0}", hpChange));
                    BaseViewModel<修真_战斗视图>.Instance.AddMessage(battleMessage);
                    battleMessage = "";
                }
                else
                {
                    AppendMessage(string.Format("血量<color=red>{0}</color>", hpChange));
                    BaseViewModel<修真_战斗视图>.Instance.AddMessage(battleMessage);
                    battleMessage = "";
                }
            }

            // Checked after any update, so it also fires when the record repeats an hp that was
            // already 0 or less.
            if (owner.Hp <= 0)
            {
                AppendMessage("<color=" + htmlcolor + ">" + owner.Name + "</color>被击败");
            }
        }


        Dictionary<byte, byte> buffs;
        if (TryParse(dic, BattleParameterCode.Buffs, out buffs))
        {
            owner.Buffs = buffs;
            UpdateBuffs(owner);
        }
    }

    /// <summary>
    /// Writes the new hp to the snapshot, then looks for a row with the same Id in RedList first
    /// and BlueList second. A unit in neither list updates only its snapshot.
    /// </summary>
    private void SetNewHp(BattleClientUnitSnapshot owner, int newHp)
    {
        owner.Hp = newHp;
        var item = BaseViewModel<修真_战斗视图>.Instance.RedList.FirstOrDefault(p => p.Id == owner.Id);
        if (item == null)
        {
            item = BaseViewModel<修真_战斗视图>.Instance.BlueList.FirstOrDefault(p => p.Id == owner.Id);
        }

        if (item != null)
        {
            item.Hp = newHp;
            item.HpBar = (float)item.Hp / item.HpMax;
        }
    }

    /// <summary>
    /// Logs the buffs, then rebuilds the matching view row's badge list from scratch. Only keys 8,
    /// 12 and 13 produce badges, always in that order; other keys are only logged.
    /// </summary>
    private void UpdateBuffs(BattleClientUnitSnapshot owner)
    {
        var item = BaseViewModel<修真_战斗视图>.Instance.RedList.FirstOrDefault(p => p.Id == owner.Id);
        if (item == null)
        {
            item = BaseViewModel<修真_战斗视图>.Instance.BlueList.FirstOrDefault(p => p.Id == owner.Id);
        }

        if (owner.Buffs.Count > 0)
        {
            Debug.LogFormat("***************发现buff888=" + owner.Buffs.Count);
        }

        foreach (var buff in owner.Buffs)
        {
            Debug.Log($"bfff888---{(BattleBuffType)buff.Key}={buff.Value}");
        }

        if (item != null)
        {
            // Clearing first makes the badges mirror the latest buff dictionary, so a key missing
            // from it removes its badge.
            item.Buffs.Clear();
            if (owner.Buffs.ContainsKey(8))
            {
                item.Buffs.Add(new 修真_战斗视图.BattleItemBuffViewModel()
                {
                    BuffName = "晕眩",
                });
            }
            if (owner.Buffs.ContainsKey(12))
            {
                item.Buffs.Add(new 修真_战斗视图.BattleItemBuffViewModel()
                {
                    BuffName = "流血",
                });
            }
            if (owner.Buffs.ContainsKey(13))
            {
                item.Buffs.Add(new 修真_战斗视图.BattleItemBuffViewModel()
                {
                    BuffName = "破防",
                });
            }
        }
    }


    /// <summary>
    /// Adds a group-skill line naming the EffectTypeCode only when key 11 is present. It does not
    /// flush, so the text waits in battleMessage for the next flush.
    /// </summary>
    private void 解析群体特效(Dictionary<byte, object> dic)
    {
        BattleClientUnitSnapshot owner;
        if (!TryGetOwner(dic, out owner))
        {
            Debug.LogFormat("未找到owner");
            return;
        }

        var htmlcolor = "red";
        if (owner.Id.Camp == BattleCamp.蓝方)
        {
            htmlcolor = "#" + ColorUtility.ToHtmlStringRGBA(蓝方名字颜色);
        }

        EffectTypeCode effectId;
        if (GameUtils.TryReadDic(dic, 11, out effectId))
        {
            AppendMessage("<color=" + htmlcolor + ">" + owner.Name + "</color>使用群体技能[" + effectId.ToString() + "]");
        }

    }

    /// <summary>
    /// Resolves the owner and logs when it cannot be found.
    /// </summary>
    private void 解析离场行为(Dictionary<byte, object> dic, ref string message)
    {
        BattleClientUnitSnapshot owner;
        if (!TryGetOwner(dic, out owner))
        {
            Debug.LogFormat("未找到owner");
            return;
        }
    }

    /// <summary>
    /// Handles 静态动作 records and returns silently when the owner is not found. A key-17 trigger line
    /// is added as in the melee handler but with no normal-attack fallback. Hp changes are handled
    /// as in 解析被攻击行为, except the hp line includes the unit's coloured name, and a Message parameter
    /// and buffs follow.
    /// </summary>
    private void UpdateUnit(Dictionary<byte, object> dic)
    {
        BattleClientUnitSnapshot owner;
        if (!TryGetOwner(dic, out owner))
        {
            return;
        }
        
        var htmlcolor = "red";
        if (owner.Id.Camp == BattleCamp.蓝方)
        {
            htmlcolor = "#" + ColorUtility.ToHtmlStringRGBA(蓝方名字颜色);
        }

        BattleShowTypeCode behaviorType;
        if (GameUtils.TryReadDic(dic, 17, out behaviorType))
        {
            if (behaviorType != BattleShowTypeCode.普攻 && behaviorType != BattleShowTypeCode.Nil)
            {
                AppendMessage(string.Format("<color={0}>{1}</color>触发了<color=orange>{2}</color>", htmlcolor, owner.Name, behaviorType));
            }
        }

        int hp;
        string message;
        Dictionary<byte, byte> buffs;
        if (TryParse(dic, BattleParameterCode.Hp, out hp))
        {
            var hpChange = hp - owner.Hp;
            if (hpChange != 0)
            {
                SetNewHp(owner, hp);
                if (hpChange > 0)
                {
                    AppendMessage(string.Format("<color={0}>{1}</color>血量+{2}", htmlcolor, owner.Name, hpChange));
                    BaseViewModel<修真_战斗视图>.Instance.AddMessage(battleMessage);
                    battleMessage = "";
                }
                else
                {
                    AppendMessage(string.Format("<color={0}>{1}</color>血量{2}", htmlcolor, owner.Name, hpChange));
                    BaseViewModel<修真_战斗视图>.Instance.AddMessage(battleMessage);
                    battleMessage = "";
                }
            }

            if (owner.Hp <= 0)
            {
                AppendMessage("<color=" + htmlcolor + ">" + owner.Name + "</color>被击败");
            }

        }

        // The text is appended with force, so keyword matching cannot shorten it, and its trailing
        // newline lets the next piece be joined without the comma separator.
        if (TryParse(dic, BattleParameterCode.Message, out message))
        {
            AppendMessage("(" + message + ")\n", true);
        }

        if (TryParse(dic, BattleParameterCode.Buffs, out buffs))
        {
            owner.Buffs = buffs;
            UpdateBuffs(owner);
        }
    }



    /// <summary>
    /// Adds text to battleMessage after shortening 普通攻击 to 普攻. Empty pending text takes the whole
    /// string, and force appends it unchanged. Otherwise the first keyword matched, checked in the
    /// order 连击, 暴击, 分裂攻击, 吸血, adds only a coloured tag for that keyword and drops the rest of the
    /// string. Example: "甲使用普攻" followed by "乙被击中" gives "甲使用普攻，乙被击中".
    /// </summary>
    private void AppendMessage(string str, bool force = false)
    {
        str = str.Replace("普通攻击", "普攻");
        if (string.IsNullOrEmpty(battleMessage))
        {
            battleMessage = str;
            return;
        }

        if (force)
        {
            battleMessage += str;
            return;
        }

        if (str.Contains("连击"))
        {
            battleMessage += "(<color=red>连击</color>)";
            return;
        }

        if (str.Contains("暴击"))
        {
            battleMessage += "(<color=red>暴击</color>)";
            return;
        }

        if (str.Contains("分裂攻击"))
        {
            battleMessage += "(<color=red>分裂攻击</color>)";
            return;
        }

        if (str.Contains("吸血"))
        {
            battleMessage += "(<color=orange>吸血</color>)";
            return;
        }

        // After a forced line ending in a newline, the next piece starts on its own line without
        // the full-width comma.
        if (battleMessage.EndsWith("\n"))
        {
            battleMessage += str;
            return;
        }

        battleMessage = battleMessage + "，" + str;
    }

    /// <summary>
    /// Looks up the byte value of the parameter code and unboxes with a direct cast, so the stored
    /// value must already be a T; a boxed short read as int throws InvalidCastException. A missing
    /// key returns false with default(T).
    /// </summary>
    private bool TryParse<T>(Dictionary<byte, object> dic, BattleParameterCode key, out T target)
    {
        object obj;
        if (dic.TryGetValue((byte)key, out obj))
        {
            target = (T)obj;
            return true;
        }



        target = default(T);
        return false;
    }

    /// <summary>
    /// The owner's BattleUnitId sits at key 1. Fails on a missing key, an id whose IsValid is
    /// false, or no snapshot whose Id compares equal; bu is null in every failing case.
    /// </summary>
    protected bool TryGetOwner(Dictionary<byte, object> dic, out BattleClientUnitSnapshot bu)
    {
        bu = null;
        object obj;
        if (!dic.TryGetValue(1, out obj))
        {
            return false;
        }
        var id = (BattleUnitId)obj;
        if (!id.IsValid())
        {
            return false;
        }

        bu = Snapshots.FirstOrDefault(p => p.Id == id);
        if (bu == null)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Same steps as TryGetOwner, but reads the target's id from key 13.
    /// </summary>
    protected bool TryGetTarget(Dictionary<byte, object> dic, out BattleClientUnitSnapshot bu)
    {
        bu = null;
        object obj;
        if (!dic.TryGetValue(13, out obj))
        {
            return false;
        }
        var id = (BattleUnitId)obj;
        if (!id.IsValid())
        {
            return false;
        }
        bu = Snapshots.FirstOrDefault(p => p.Id == id);
        if (bu == null)
        {
            return false;
        }
        return true;
    }


    /// <summary>
    /// Per-unit state filled by NetworkDataContract&lt;BattleClientUnitSnapshot&gt;.Deserialize
    /// from each dictionary in ParseSnapShot. Each property carries a NetworkDataMember code, and
    /// the codes do not follow the order in which the properties are declared.
    /// </summary>
    public class BattleClientUnitSnapshot
    {
        [NetworkDataMember(Code = 1)]
        public BattleUnitId Id { get; set; }

        [NetworkDataMember(Code = 2)]
        public string Name { get; set; }

        [NetworkDataMember(Code = 23)]
        public string Title { get; set; }


        [NetworkDataMember(Code = 3)]
        public int ModelTypeId { get; set; }


        [NetworkDataMember(Code = 24)]
        public int Level { get; set; }

        [NetworkDataMember(Code = 4)]
        public int Hp { get; set; }

        [NetworkDataMember(Code = 5)]
        public int HpMax { get; set; }

        [NetworkDataMember(Code = 6)]
        public int Mp { get; set; }

        [NetworkDataMember(Code = 7)]
        public int MpMax { get; set; }

        /// <summary>
        /// Replaced wholesale by hit and static records that carry buffs, then read by UpdateBuffs
        /// to rebuild the view's badges.
        /// </summary>
        [NetworkDataMember(Code = 15)]
        public Dictionary<byte, byte> Buffs { get; set; }

        [NetworkDataMember(Code = 8)]
        public string Message { get; set; }

        [NetworkDataMember(Code = 16)]
        public byte Star { get; set; }
        
        [NetworkDataMember(Code = 21)]
        public byte Stage { get; set; }

        [NetworkDataMember(Code = 20)]
        public byte BottomEffectType { get; set; }

        [NetworkDataMember(Code = 22)]
        public byte WeaponEffectType { get; set; }
    }



}
