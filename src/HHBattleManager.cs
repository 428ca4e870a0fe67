/*
 * Turns fight channel events into a text battle log and HP bars on the battle view while this
 * component is enabled. OnFightEvent reads the event code and then branches. Battle start resets
 * the round and rebuilds unit snapshots from the red and blue lists. A full unit list rebuilds the
 * snapshots again. Round stages add a round header, and battle video records are replayed in order
 * into messages. The replay handlers share Snapshots, found by owner or target id, and
 * battleMessage, which AppendMessage builds up and each reset record flushes to the view.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using Hope.Common.Code;
using Hope.Common.Data;
using Hope.Common.Protocol;
using UnityEngine;

public class HHBattleManager : MonoBehaviour
{
    /// <summary>
    /// These colours are turned into RGBA hex strings for rich-text &lt;color&gt; tags around unit
    /// names.
    /// </summary>
    public Color 红方名字颜色;
    public Color 蓝方名字颜色;

    /// <summary>
    /// NetworkDataMember ties each property to a BattleParameterCode key.
    /// NetworkDataContract.Deserialize fills them from a received dictionary in ParseSnapShot.
    /// </summary>
    public class BattleClientUnitSnapshot
    {
        [NetworkDataMember(Code = (byte)BattleParameterCode.OwnerId)]
        public BattleUnitId Id { get; set; }

        [NetworkDataMember(Code = (byte)BattleParameterCode.Name)]
        public string Name { get; set; }

        [NetworkDataMember(Code = (byte)BattleParameterCode.Title)]
        public string Title { get; set; }

        [NetworkDataMember(Code = (byte)BattleParameterCode.ModelTypeId)]
        public int ModelTypeId { get; set; }


        [NetworkDataMember(Code = (byte)BattleParameterCode.Level)]
        public int Level { get; set; }

        [NetworkDataMember(Code = (byte)BattleParameterCode.Hp)]
        public int Hp { get; set; }

        [NetworkDataMember(Code = (byte)BattleParameterCode.HpMax)]
        public int HpMax { get; set; }

        [NetworkDataMember(Code = (byte)BattleParameterCode.Mp)]
        public int Mp { get; set; }

        [NetworkDataMember(Code = (byte)BattleParameterCode.MpMax)]
        public int MpMax { get; set; }

        [NetworkDataMember(Code = (byte)BattleParameterCode.Buffs)]
        public Dictionary<byte, byte> Buffs { get; set; }

        [NetworkDataMember(Code = (byte)BattleParameterCode.Message)]
        public string Message { get; set; }

        [NetworkDataMember(Code = (byte)BattleParameterCode.Star)]
        public byte Star { get; set; }

        /// <summary>
        /// 介质阶段
        /// </summary>
        [NetworkDataMember(Code = (byte)BattleParameterCode.Stage)]
        public byte Stage { get; set; }

        /// <summary>
        /// UnitSkinTypeCode
        /// </summary>
        [NetworkDataMember(Code = (byte)BattleParameterCode.BottomEffectType)]
        public byte BottomEffectType { get; set; }

        /// <summary>
        /// UnitSkinTypeCode
        /// </summary>
        [NetworkDataMember(Code = (byte)BattleParameterCode.WeaponEffectType)]
        public byte WeaponEffectType { get; set; }
    }

    /// <summary>
    /// Rebuilt by each ParseSnapShot. SetNewHp later changes Hp in place, so video records can show
    /// HP deltas against the last known value.
    /// </summary>
    public List<BattleClientUnitSnapshot> Snapshots = new List<BattleClientUnitSnapshot>();

    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable means a disabled manager gets no fight
    /// events.
    /// </summary>
    void OnEnable()
    {
        NetworkFactory
            .AddEventListener(EventCode.FightChanelEvent, OnFightEvent);
    }

    void OnDisable()
    {
        NetworkFactory
            .RemoveEventListener(EventCode.FightChanelEvent, OnFightEvent);
    }

    private void OnFightEvent(EventData eventData)
    {
        FightEventCode fec;
        // The result of TryReadDic is not checked, so a missing or mistyped event code leaves fec
        // at its default value. The same holds for every field read below.
        eventData.Parameters.TryReadDic((byte)FightRequestParameterCode.EventCode, out fec);

        if (fec == FightEventCode.BattleStart)
        {
            BattleCamp camp;
            eventData.Parameters.TryReadDic((byte)FightRequestParameterCode.Camp, out camp);
            bool autoPlay;
            eventData.Parameters.TryReadDic((byte)FightRequestParameterCode.自动战斗, out autoPlay);
            IList red;
            eventData.Parameters.TryReadDic((byte)FightRequestParameterCode.RedUnits, out red);
            IList blue;
            eventData.Parameters.TryReadDic((byte)FightRequestParameterCode.BlueUnits, out blue);
            bool supportAuto;
            eventData.Parameters.TryReadDic((byte)FightRequestParameterCode.SupportAutoBattle, out supportAuto);
            bool 保存战斗录像;
            eventData.Parameters.TryReadDic((byte)FightRequestParameterCode.SaveBattleVideo, out 保存战斗录像);
            string name;
            eventData.Parameters.TryReadDic((byte)FightRequestParameterCode.BattleName, out name);
            Debug.LogFormat("*** 收到了 战斗开始 {0},{1},support={2},enable={3}", red?.Count, blue?.Count,
                supportAuto, 保存战斗录像);
            BaseViewModel<战斗视图>.Instance.AddMessage("战斗开始");
            BaseViewModel<战斗视图>.Instance.OnBattleStart();

            // Resetting round means the next RoundStage with a round number above 0 prints a
            // header again.
            round = 0;
            // Both camps are parsed at start; a missing blue list leaves the red units only.
            var units = new ArrayList(red);
            if (blue != null)
            {
                units.AddRange(blue);
            }
            ParseSnapShot(units);
        }
        else if (fec == FightEventCode.BattleEnd)
        {
            BaseViewModel<战斗视图>.Instance.AddMessage("   ");
            BaseViewModel<战斗视图>.Instance.AddMessage("战斗结束");
        }
        else if (fec == FightEventCode.RoundStage)
        {
            short roundNumber;
            eventData.Parameters.TryReadDic((byte)FightRequestParameterCode.Round, out roundNumber);
            RoundStageTypeCode roundStage;
            eventData.Parameters.TryReadDic((byte)FightRequestParameterCode.RoundStage, out roundStage);
            // A header prints only when the round number goes up. Example: stages for round 1,
            // round 1, then round 2 give headers for 1 and 2 only, and each stage is still logged.
            if (roundNumber > round)
            {
                round = roundNumber;
                BaseViewModel<战斗视图>.Instance.AddMessage("  ");
                BaseViewModel<战斗视图>.Instance.AddMessage($"【第{round}回合】");
            }

            Debug.LogFormat("第{0}回合,{1}", round, roundStage);
        }
        else if (fec == FightEventCode.InputStage)
        {
            Debug.LogFormat("输入状态变更");

        }
        else if (fec == FightEventCode.BattleUnits)
        {
            Debug.LogFormat("*** 收到了 全量战斗单位");
            IList battleUnitsDicList;

            // A full unit list replaces Snapshots and updates the view items in the same way as at
            // battle start.
            eventData.Parameters.TryReadDic((byte)FightRequestParameterCode.BattleUnits, out battleUnitsDicList);
            ParseSnapShot(battleUnitsDicList);
        }
        else if (fec == FightEventCode.BattleVideo)
        {
            // Here the parameter is indexed directly, not read with TryReadDic, and each element
            // is cast to Dictionary<byte, object>. All records are parsed at once, and only after
            // that is completion reported.
            var videos = ((IList)eventData.Parameters[(byte)FightRequestParameterCode.BattleVideo]).Cast<Dictionary<byte, object>>().ToList();
            ParseVideo(videos);
            StartCoroutine(SetBattleVideoDone());
        }
    }

    /// <summary>
    /// Reports the video as played one second after parsing. The coroutine runs on this component,
    /// so it stops if the GameObject is deactivated before then.
    /// </summary>
    IEnumerator SetBattleVideoDone()
    {
        yield return new WaitForSeconds(1);
        NetworkFactory.SendOperation((OperationCode)(byte)RequestTypeCode.前置层反馈战斗录像已播放完成);
    }

    /// <summary>
    /// First every dictionary becomes a snapshot, and then each snapshot is merged into the view
    /// list for its camp by Id. Existing items are updated in place and new ones are appended.
    /// Items whose Id is missing from this batch stay in the lists.
    /// </summary>
    private void ParseSnapShot(IList battleUnitsDicList)
    {
        Snapshots.Clear();
        foreach (var dic in battleUnitsDicList.Cast<Dictionary<byte, object>>())
        {
            BattleClientUnitSnapshot bu = new BattleClientUnitSnapshot();
            NetworkDataContract<BattleClientUnitSnapshot>.Deserialize(dic, bu);
            Snapshots.Add(bu);
        }

        foreach (var snapshot in Snapshots)
        {
            // Any camp other than 红方 goes to the blue list.
            if (snapshot.Id.Camp == BattleCamp.红方)
            {
                var item = BaseViewModel<战斗视图>.Instance.RedList.FirstOrDefault(p => p.Id == snapshot.Id);
                if (item == null)
                {
                    item = new 战斗视图.BattleItemViewModel();
                    item.Id = snapshot.Id;
                    item.UnitName = snapshot.Name;
                    item.Hp = snapshot.Hp;
                    item.HpMax = snapshot.HpMax;
                    item.Level = snapshot.Level;
                    // Float division gives the bar fraction. Example: Hp 300 and HpMax 1200 give
                    // 0.25. An HpMax of 0 yields infinity or NaN instead of throwing.
                    item.HpBar = (float)item.Hp / item.HpMax;
                    BaseViewModel<战斗视图>.Instance.RedList.Add(item);
                }
                else
                {
                    item.UnitName = snapshot.Name;
                    // HpMax is set before HpBar is worked out again, so the bar uses the new
                    // maximum.
                    item.HpMax = snapshot.HpMax;
                    item.Hp = snapshot.Hp;
                    item.Level = snapshot.Level;
                    item.HpBar = (float)item.Hp / item.HpMax;
                }
            }
            else
            {
                var item = BaseViewModel<战斗视图>.Instance.BlueList.FirstOrDefault(p => p.Id == snapshot.Id);
                if (item == null)
                {
                    item = new 战斗视图.BattleItemViewModel();
                    item.Id = snapshot.Id;
                    item.UnitName = snapshot.Name;
                    item.Hp = snapshot.Hp;
                    item.HpMax = snapshot.HpMax;
                    item.Level = snapshot.Level;
                    item.HpBar = (float)item.Hp / item.HpMax;
                    BaseViewModel<战斗视图>.Instance.BlueList.Add(item);
                }
                else
                {
                    item.UnitName = snapshot.Name;
                    item.HpMax = snapshot.HpMax;
                    item.Hp = snapshot.Hp;
                    item.Level = snapshot.Level;
                    item.HpBar = (float)item.Hp / item.HpMax;
                }
            }
        }
    }

    /// <summary>
    /// Holds the parts of one action's text, joined by AppendMessage, until a 复位动作 record sends it
    /// to the view and clears it.
    /// </summary>
    string battleMessage;
    /// <summary>
    /// The highest round number whose header has been shown.
    /// </summary>
    short round;

    /// <summary>
    /// Records are handled in order, and their text builds up in battleMessage until a reset
    /// record. A record with no BehaviorType is treated as 静态动作. A present value is cast through
    /// byte, so it must arrive boxed as a byte.
    /// </summary>
    private void ParseVideo(List<Dictionary<byte, object>> videos)
    {
        Debug.LogFormat("*** 收到了战斗录像:{0}", videos.Count);

        for (int i = 0; i < videos.Count; i++)
        {
            var record = videos[i];

            BattleClientBehaviorTypeCode code = BattleClientBehaviorTypeCode.静态动作;

            if (record.TryGetValue((byte)BattleParameterCode.BehaviorType, out object v))
            {
                code = (BattleClientBehaviorTypeCode)(byte)v;
            }

            switch (code)
            {
                case BattleClientBehaviorTypeCode.近战攻击:
                    解析近战攻击行为(record);
                    break;
                case BattleClientBehaviorTypeCode.被攻击动作:
                    解析被攻击行为(record);
                    break;
                case BattleClientBehaviorTypeCode.静态动作:
                    UpdateUnit(record);
                    break;
                case BattleClientBehaviorTypeCode.群体特效:
                    解析群体特效(record);
                    break;
                // Knock-down records produce no text or state change.
                case BattleClientBehaviorTypeCode.倒地动作:

                    break;
                case BattleClientBehaviorTypeCode.复位动作:

                    // A reset record sends the text gathered so far as one view message, and an
                    // empty buffer sends nothing.
                    if (!string.IsNullOrEmpty(battleMessage))
                    {
                        BaseViewModel<战斗视图>.Instance.AddMessage(battleMessage);
                    }

                    battleMessage = "";
                    break;
                case BattleClientBehaviorTypeCode.离场动作:
                    解析离场行为(record, ref battleMessage);
                    break;
                // Any behaviour code without a handler is logged as an error and skipped.
                default:
                    Debug.LogErrorFormat("暂未开发:{0}", code);
                    break;
            }
        }
    }

    /// <summary>
    /// Both the owner and the target must be found in Snapshots. If either is missing, nothing is
    /// added. The target only needs to exist, since the text names the attacker only.
    /// </summary>
    private void 解析近战攻击行为(Dictionary<byte, object> dic)
    {
        if (!TryGetOwner(dic, out BattleClientUnitSnapshot owner))
        {
            Debug.LogFormat("未找到owner");
            return;
        }

        if (!TryGetTarget(dic, out BattleClientUnitSnapshot target))
        {
            Debug.LogFormat("目标丢失了");
            return;
        }

        string color = "#" + ColorUtility.ToHtmlStringRGBA(红方名字颜色);
        if (owner.Id.Camp == BattleCamp.蓝方)
        {
            color = "#" + ColorUtility.ToHtmlStringRGBA(蓝方名字颜色);
        }

        var str = $"<color={color}>{owner.Name}</color>使用普通攻击";
        AppendMessage(str);
    }

    /// <summary>
    /// The HP delta is taken from the snapshot before SetNewHp changes it. Example: a snapshot Hp
    /// of 500 and a record Hp of 420 give -80, which shows as
    /// "血量&lt;color=red&gt;-80&lt;/color&gt;" because the minus sign comes from the number. The
    /// defeat check runs even when the delta is 0, so a unit already at 0 HP is reported as
    /// defeated again.
    /// </summary>
    private void 解析被攻击行为(Dictionary<byte, object> dic)
    {
        if (!TryGetOwner(dic, out BattleClientUnitSnapshot owner))
        {
            Debug.LogFormat("未找到owner");
            return;
        }

        string color = "#" + ColorUtility.ToHtmlStringRGBA(红方名字颜色);
        if (owner.Id.Camp == BattleCamp.蓝方)
        {
            color = "#" + ColorUtility.ToHtmlStringRGBA(蓝方名字颜色);
        }

        var str = $"<color={color}>{owner.Name}</color>被击中";

        AppendMessage(str);

        if (TryParse(dic, BattleParameterCode.Hp, out int hp))
        {
            var delta = hp - owner.Hp;
            if (delta != 0)
            {
                SetNewHp(owner, hp);
                if (delta > 0)
                {
                    AppendMessage($"血量+{delta}");
                }
                else
                {
                    AppendMessage($"血量<color=red>{delta}</color>");
                }
            }

            if (owner.Hp <= 0)
            {
                AppendMessage($"<color={color}>{owner.Name}</color>被击败");
            }
        }
    }

    /// <summary>
    /// Updates the snapshot and then the matching view item, searching the red list first and then
    /// the blue list. When neither list has the Id, only the snapshot changes.
    /// </summary>
    void SetNewHp(BattleClientUnitSnapshot owner, int newHp)
    {
        owner.Hp = newHp;
        var item = BaseViewModel<战斗视图>.Instance.RedList.FirstOrDefault(p => p.Id == owner.Id);

        if (item == null)
            item = BaseViewModel<战斗视图>.Instance.BlueList.FirstOrDefault(p => p.Id == owner.Id);

        if (item != null)
        {
            item.Hp = newHp;
            item.HpBar = (float)item.Hp / item.HpMax;
        }
    }

    /// <summary>
    /// Owners outside the blue camp get the literal "red" here, not 红方名字颜色. The text is added only
    /// when EffectId reads as an HHEffectTypeCode.
    /// </summary>
    private void 解析群体特效(Dictionary<byte, object> dic)
    {
        if (!TryGetOwner(dic, out BattleClientUnitSnapshot owner))
        {
            Debug.LogFormat("未找到owner");
            return;
        }

        var color = "red";
        if (owner.Id.Camp == BattleCamp.蓝方)
        {
            color = "#" + ColorUtility.ToHtmlStringRGBA(蓝方名字颜色);
        }

        if (dic.TryReadDic((byte)BattleParameterCode.EffectId, out HHEffectTypeCode 群体特效))
        {
            AppendMessage($"<color={color}>{owner.Name}</color>使用群体技能[{群体特效.ToString()}]");
        }
    }

    /// <summary>
    /// battleMessage is passed by ref, but only the owner lookup runs, and nothing is appended.
    /// </summary>
    private void 解析离场行为(Dictionary<byte, object> dic, ref string message)
    {
        if (!TryGetOwner(dic, out BattleClientUnitSnapshot owner))
        {
            Debug.LogFormat("未找到owner");
            return;
        }
    }

    /// <summary>
    /// Static records can add three things: a triggered-show line, an HP change with a possible
    /// defeat line, and a buff replacement. Each is applied only when its key is present. Records
    /// whose owner is not in Snapshots are skipped without a log.
    /// </summary>
    void UpdateUnit(Dictionary<byte, object> dic)
    {
        if (!TryGetOwner(dic, out BattleClientUnitSnapshot owner))
        {
            return;
        }

        var color = "red";
        if (owner.Id.Camp == BattleCamp.蓝方)
        {
            color = "#" + ColorUtility.ToHtmlStringRGBA(蓝方名字颜色);
        }

        if (dic.TryReadDic((byte)BattleParameterCode.ShowType, out BattleShowTypeCode showType))
        {
            // Plain attacks and Nil are not announced. Every other show type is named in orange.
            if (showType != BattleShowTypeCode.普攻 && showType != BattleShowTypeCode.Nil)
            {
                AppendMessage($"<color={color}>{owner.Name}</color>触发了<color=orange>{showType}</color>");
            }
        }

        if (TryParse(dic, BattleParameterCode.Hp, out int hp))
        {
            var delta = hp - owner.Hp;
            if (delta != 0)
            {
                SetNewHp(owner, hp);

                if (delta > 0)
                {
                    AppendMessage($"<color={color}>{owner.Name}</color>血量+{delta}");
                }
                else
                {
                    AppendMessage($"<color={color}>{owner.Name}</color>血量{delta}");
                }
            }

            if (owner.Hp <= 0)
            {
                AppendMessage($"<color={color}>{owner.Name}</color>被击败");
            }
        }

        TryParse(dic, BattleParameterCode.Message, out string message);

        // The received buff dictionary replaces the old one as a whole. It is not merged.
        if (TryParse(dic, BattleParameterCode.Buffs, out Dictionary<byte, byte> buffs))
        {
            owner.Buffs = buffs;
        }
    }

    /// <summary>
    /// Example: "A使用普通攻击" followed by "B被击中" becomes "A使用普通攻击，B被击中", joined by a full-width comma.
    /// </summary>
    void AppendMessage(string str)
    {
        if (string.IsNullOrEmpty(battleMessage))
        {
            battleMessage = str;
            return;
        }

        battleMessage += "，" + str;
    }

    /// <summary>
    /// Unlike TryReadDic, the cast here is not caught, so a value of the wrong type throws instead
    /// of returning false.
    /// </summary>
    bool TryParse<T>(Dictionary<byte, object> dic, BattleParameterCode key, out T target)
    {
        if (dic.TryGetValue((byte)key, out object val))
        {
            target = (T)val;
            return true;
        }

        target = default(T);
        return false;
    }

    /// <summary>
    /// Succeeds only when OwnerId is present, the id is valid, and a snapshot with an equal Id
    /// exists.
    /// </summary>
    protected bool TryGetOwner(Dictionary<byte, object> dic, out BattleClientUnitSnapshot bu)
    {
        bu = null;

        if (!dic.TryGetValue((byte)BattleParameterCode.OwnerId, out object id))
        {
            return (false);
        }

        var val = (BattleUnitId)id;
        if (!val.IsValid())
        {
            return false;
        }

        bu = Snapshots.FirstOrDefault(p => p.Id == val);

        if (bu == null)
            return (false);
        return (true);
    }

    /// <summary>
    /// Same three checks as TryGetOwner, but read from the TargetId key.
    /// </summary>
    protected bool TryGetTarget(Dictionary<byte, object> dic, out BattleClientUnitSnapshot bu)
    {
        bu = null;

        if (!dic.TryGetValue((byte)BattleParameterCode.TargetId, out object id))
        {
            return (false);
        }

        var val = (BattleUnitId)id;
        if (!val.IsValid())
        {
            return false;
        }

        bu = Snapshots.FirstOrDefault(p => p.Id == val);

        if (bu == null)
            return (false);
        return (true);
    }
}
