/*
 * Drives a battle screen: when shown it asks the server for preparation data, and while enabled it
 * listens for fight channel events that it turns into seven fixed unit slots, a scrolling battle
 * log and on-screen effects. A BattleInit or BattleUnits event rebuilds Snapshots and fills the
 * matching slots in VmList. A BattleVideo event then replays recorded behaviors in a coroutine,
 * and each record handler finds its acting unit by id in Snapshots before it updates that unit's
 * slot, HP, buffs and the log. Records whose unit is not in Snapshots are skipped. The button
 * commands created in OnStart send requests carrying MasterId, which only the preparation reply
 * sets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Peppermint.DataBinding;
using ExitGames.Client.Photon;
using Hope.Common.Code;
using Hope.Common.Protocol;
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;

public class 赏金三国战斗视图 : BaseViewModel<赏金三国战斗视图>
{

    /// <summary>
    /// Static, so it is shared by every instance and outlives any one battle; AddMessage adds to it
    /// alongside MessageList and trims it to about 500 entries.
    /// </summary>
    public static List<string> MessageCache = new List<string>();

    /// <summary>
    /// Holds the current battle's units. ParseSnapShot replaces its whole contents, TryGetOwner and
    /// TryGetTarget resolve ids only against it, and SetNewHp and the buff updates change its
    /// objects in place.
    /// </summary>
    public List<BattleManager.BattleClientUnitSnapshot> Snapshots = new List<BattleManager.BattleClientUnitSnapshot>();

    /// <summary>
    /// Filled once in OnStart with the seven slots below. Every lookup uses FirstOrDefault by Id,
    /// so a unit whose id matches no slot still lives in Snapshots but has nothing on screen.
    /// </summary>
    public ObservableList<战斗视图.BattleItemViewModel> VmList { get; set; } = new ObservableList<战斗视图.BattleItemViewModel>();

    /// <summary>
    /// The seven slots start hidden (IsReady false) and appear only once a snapshot carries a unit
    /// with the same Id.
    /// </summary>
    public 战斗视图.BattleItemViewModel 主怪 { get; set; } = new 战斗视图.BattleItemViewModel { IsReady = false, Id = BattleUnitId.B_F_1 };
    public 战斗视图.BattleItemViewModel 小怪1 { get; set; } = new 战斗视图.BattleItemViewModel { IsReady = false, Id = BattleUnitId.B_B_1 };
    public 战斗视图.BattleItemViewModel 小怪2 { get; set; } = new 战斗视图.BattleItemViewModel { IsReady = false, Id = BattleUnitId.B_B_2 };
    public 战斗视图.BattleItemViewModel 小怪3 { get; set; } = new 战斗视图.BattleItemViewModel { IsReady = false, Id = BattleUnitId.B_B_3 };
    public 战斗视图.BattleItemViewModel 小怪4 { get; set; } = new 战斗视图.BattleItemViewModel { IsReady = false, Id = BattleUnitId.B_B_4 };
    public 战斗视图.BattleItemViewModel 小怪5 { get; set; } = new 战斗视图.BattleItemViewModel { IsReady = false, Id = BattleUnitId.B_B_5 };
    public 战斗视图.BattleItemViewModel 玩家 { get; set; } = new 战斗视图.BattleItemViewModel { IsReady = false, Id = BattleUnitId.R_B_3 };

    public ObservableList<战斗视图.MessageItemViewModel> MessageList { get; set; } = new ObservableList<战斗视图.MessageItemViewModel>();

    /// <summary>
    /// Turned into "#RRGGBBAA" strings for rich-text color tags around unit names; UpdateUnit and
    /// 解析群体特效 use the literal "red" for the non-blue camp instead of 红方名字颜色.
    /// </summary>
    public Color 红方名字颜色;
    public Color 蓝方名字颜色;

    /// <summary>
    /// Assigned from outside; ScrollDown does nothing while it is null.
    /// </summary>
    ScrollRect messageScrollView;
    public ScrollRect MessageScrollView
    {
        get { return messageScrollView; }
        set { messageScrollView = value; }
    }
    /// <summary>
    /// Flips 静音 and, if an ExplosionManager instance exists, sets EnableAudio to the opposite.
    /// EnableAudio is written only here, not when OnStart sets 静音 to true.
    /// </summary>
    void 点击切换静音按钮()
    {
        静音 = !静音;
        if (ExplosionManager.Instance != null)
        {
            ExplosionManager.Instance.EnableAudio = !静音;
        }
    }
    private bool _静音;
    public bool 静音
    {
        get { return _静音; }
        set { this.SetProperty(ref _静音, value); }
    }
    private Peppermint.DataBinding.ICommand _切换静音按钮;
    public Peppermint.DataBinding.ICommand 切换静音按钮
    {
        get { return _切换静音按钮; }
        set { this.SetProperty(ref _切换静音按钮, value); }
    }
    /// <summary>
    /// The two listeners are added here and removed in OnDisable with the same handlers, so events
    /// reach this view only while it is enabled; the pair must stay matched or a disabled view
    /// keeps reacting.
    /// </summary>
    void OnEnable()
    {
        NetworkFactory.AddEventListener(EventCode.FightChanelEvent, OnFightEvent);
        NetworkFactory.AddSubEventListener(SubEventCode.洪荒_战斗准备, On洪荒_战斗准备);
    }
    void OnDisable()
    {
        NetworkFactory.RemoveEventListener(EventCode.FightChanelEvent, OnFightEvent);
        NetworkFactory.RemoveSubEventListener(SubEventCode.洪荒_战斗准备, On洪荒_战斗准备);
    }
    /// <summary>
    /// The preparation request sent here is answered through On洪荒_战斗准备, which only runs if the
    /// listener from OnEnable is in place.
    /// </summary>
    public override void OnShowStart()
    {
        isVisible = true;
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_战斗准备);
    }
    /// <summary>
    /// isVisible gates only popups, explosions and lightning; HP, buffs and log lines are still
    /// updated while hidden.
    /// </summary>
    public void OnHide()
    {
        isVisible = false;
    }
    private bool isVisible;
    /// <summary>
    /// Reads keys 0, 16, 17, 4, 18 and 20 from the reply. The TryReadDic results are not checked,
    /// so a missing key assigns whatever value the out variable was left with.
    /// </summary>
    private void On洪荒_战斗准备(EventData response)
    {
        short worldLevelId;
        GameUtils.TryReadDic(response.Parameters, 0, out worldLevelId);
        string 洪荒名字;
        GameUtils.TryReadDic(response.Parameters, 16, out 洪荒名字);
        string 洪荒标题;
        GameUtils.TryReadDic(response.Parameters, 17, out 洪荒标题);
        int 洪荒等级;
        GameUtils.TryReadDic(response.Parameters, 4, out 洪荒等级);
        bool 连续战斗中;
        GameUtils.TryReadDic(response.Parameters, 18, out 连续战斗中);
        bool isContinueFight;
        GameUtils.TryReadDic(response.Parameters, 20, out isContinueFight);

        挑战 = isContinueFight;
        // Every button command sends MasterId, so until this reply arrives they send 0.
        MasterId = worldLevelId;
        怪物名字 = 洪荒名字;
        怪物等级 = 洪荒等级;
        副本名字 = 洪荒标题;
        this.连续战斗中 = 连续战斗中;
    }
    /// <summary>
    /// A plain field, unlike the bound properties below, so binding is not told when it changes.
    /// </summary>
    public short MasterId;

    private string _怪物名字;
    public string 怪物名字
    {
        get { return _怪物名字; }
        set { this.SetProperty(ref _怪物名字, value); }
    }

    private bool _挑战;
    public bool 挑战
    {
        get { return _挑战; }
        set { this.SetProperty(ref _挑战, value); }
    }
    private string _副本名字;
    public string 副本名字
    {
        get { return _副本名字; }
        set { this.SetProperty(ref _副本名字, value); }
    }

    private int _怪物等级;
    public int 怪物等级
    {
        get { return _怪物等级; }
        set { this.SetProperty(ref _怪物等级, value); }
    }

    private bool _连续战斗中;
    public bool 连续战斗中
    {
        get { return _连续战斗中; }
        set { this.SetProperty(ref _连续战斗中, value); }
    }


    /// <summary>
    /// Reset to 0 by BattleInit and raised only by RoundStage events carrying a higher round
    /// number.
    /// </summary>
    private int _回合;
    public int 回合
    {
        get { return _回合; }
        set { this.SetProperty(ref _回合, value); }
    }

    private Peppermint.DataBinding.ICommand _广告按钮;
    public Peppermint.DataBinding.ICommand 广告按钮
    {
        get { return _广告按钮; }
        set { this.SetProperty(ref _广告按钮, value); }
    }
    private Peppermint.DataBinding.ICommand _签到按钮;
    public Peppermint.DataBinding.ICommand 签到按钮
    {
        get { return _签到按钮; }
        set { this.SetProperty(ref _签到按钮, value); }
    }
    private Peppermint.DataBinding.ICommand _开始战斗按钮;
    public Peppermint.DataBinding.ICommand 开始战斗按钮
    {
        get { return _开始战斗按钮; }
        set { this.SetProperty(ref _开始战斗按钮, value); }
    }
    private Peppermint.DataBinding.ICommand _扫荡按钮;
    public Peppermint.DataBinding.ICommand 扫荡按钮
    {
        get { return _扫荡按钮; }
        set { this.SetProperty(ref _扫荡按钮, value); }
    }
    private Peppermint.DataBinding.ICommand _停止战斗按钮;
    public Peppermint.DataBinding.ICommand 停止战斗按钮
    {
        get { return _停止战斗按钮; }
        set { this.SetProperty(ref _停止战斗按钮, value); }
    }
    /// <summary>
    /// Creates the commands, mutes by default and appends the seven slots in a fixed order; VmList
    /// is not cleared first.
    /// </summary>
    protected override void OnStart()
    {
        开始战斗按钮 = new DelegateCommand(点击开始战斗按钮);
        停止战斗按钮 = new DelegateCommand(点击开停止战斗按钮);
        广告按钮 = new DelegateCommand(点击广告按钮);
        签到按钮 = new DelegateCommand(点击签到按钮);
        扫荡按钮 = new DelegateCommand(点击扫荡按钮);
        切换静音按钮 = new DelegateCommand(点击切换静音按钮);
        静音 = true;
        VmList.Add(主怪);
        VmList.Add(小怪1);
        VmList.Add(小怪2);
        VmList.Add(小怪3);
        VmList.Add(小怪4);
        VmList.Add(小怪5);
        VmList.Add(玩家);
    }
    void 点击签到按钮()
    {
        //请求签到
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_怪物签到, MasterId);
    }
    void 点击广告按钮()
    {
        //请求广告
        NetworkFactory.SendOperationEvent((OperationEventCode)9076, MasterId);
    }
    /// <summary>
    /// Sends the stop request for the current MasterId.
    /// </summary>
    void 点击开停止战斗按钮()
    {
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_停止战斗, MasterId);
    }
    /// <summary>
    /// Sends the start request for the current MasterId; the battle itself then arrives as fight
    /// channel events handled by OnFightEvent.
    /// </summary>
    void 点击开始战斗按钮()
    {
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_开始战斗, MasterId);
    }
    void 点击扫荡按钮()
    {
        //请求扫荡
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_挑战_扫荡, MasterId);
    }
    /// <summary>
    /// The event kind is read from key 0 and every other key's meaning depends on it.
    /// </summary>
    private void OnFightEvent(EventData eventData)
    {
        FightEventCode tag;
        GameUtils.TryReadDic(eventData.Parameters, 0, out tag);
        switch (tag)
        {
            // BattleInit reads several values, but only the unit list at key 6 drives what
            // follows: the log is cleared, the round counter reset and the slots rebuilt.
            case FightEventCode.BattleInit://战斗开始
                BattleCamp attacker;
                GameUtils.TryReadDic(eventData.Parameters, 3, out attacker);
                bool isPve;
                GameUtils.TryReadDic(eventData.Parameters, 8, out isPve);
                IList snapshotBegin;
                GameUtils.TryReadDic(eventData.Parameters, 6, out snapshotBegin);
                IList infoBegin;
                GameUtils.TryReadDic(eventData.Parameters, 7, out infoBegin);
                bool isArena;
                GameUtils.TryReadDic(eventData.Parameters, 9, out isArena);
                bool isArenaWithTimeLimit;
                GameUtils.TryReadDic(eventData.Parameters, 10, out isArenaWithTimeLimit);
                string matchHistory;
                GameUtils.TryReadDic(eventData.Parameters, 11, out matchHistory);

                // Only this instance's list is cleared; the static MessageCache keeps earlier
                // lines.
                MessageList.Clear();
                AddMessage("战斗开始");
                回合 = 0;
                ParseSnapShot(snapshotBegin);

                break;
            case FightEventCode.BattleEnd://战斗结束
                AddMessage("   ");
                AddMessage("战斗结束");

                // Hides every slot but leaves Snapshots intact, so records arriving later can
                // still resolve units.
                foreach (var item in VmList)
                {
                    item.IsReady = false;
                }

                break;
            case FightEventCode.RoundStage:
                short roundNumber;
                GameUtils.TryReadDic(eventData.Parameters, 1, out roundNumber);
                RoundStageTypeCode roundStageType;
                GameUtils.TryReadDic(eventData.Parameters, 2, out roundStageType);
                // Several stages of one round share a round number, so the header is written once
                // per round. Example: 回合 is 0, a stage for round 1 prints "【第1回合】" and sets 回合 to
                // 1; a later stage of round 1 prints nothing.
                if (roundNumber > 回合)
                {
                    回合 = roundNumber;
                    AddMessage("  ");
                    AddMessage(string.Format("【第{0}回合】", 回合));
                }
                break;
            case FightEventCode.InputStage:
                break;
            case FightEventCode.BattleUnits:
                IList snapshot;
                GameUtils.TryReadDic(eventData.Parameters, 1, out snapshot);
                ParseSnapShot(snapshot);
                break;
            case FightEventCode.BattleVideo:
                // Indexes and casts key 1 directly, so a missing key or an element that is not a
                // Dictionary<byte, object> throws here instead of being skipped.
                List<Dictionary<byte, object>> videos = ((IList)eventData.Parameters[1]).Cast<Dictionary<byte, object>>().ToList();

                bool isPrePk;
                GameUtils.TryReadDic(eventData.Parameters, 2, out isPrePk);
                // Each video event starts its own replay coroutine.
                StartCoroutine(播放战斗录像(videos, isPrePk));
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Rewrites keywords into short or colored rich text, then either adds a new log line or, in
    /// append mode, joins the text to the last line with a full-width comma, and mirrors the same
    /// step into MessageCache.
    /// </summary>
    public void AddMessage(string message, bool appendMode = false)
    {
        // "普通攻击" is shortened first, so "使用普通攻击" becomes "使用普攻"; "连击", "分裂攻击" and "吸血" are wrapped
        // in parentheses with color tags.
        message = message.Replace("普通攻击", "普攻");
        message = message.Replace("连击", "(<color=red>连击</color>)");
        message = message.Replace("分裂攻击", "(<color=red>分裂攻击</color>)");
        message = message.Replace("吸血", "(<color=orange>吸血</color>)");

        // Append mode with an empty list falls back to adding a new line.
        if (appendMode && MessageList.Count > 0)
        {
            MessageList[MessageList.Count - 1].Message = MessageList[MessageList.Count - 1].Message + "，" + message;
        }
        else
        {
            战斗视图.MessageItemViewModel messageItem = new 战斗视图.MessageItemViewModel();
            messageItem.Message = message;
            MessageList.Add(messageItem);
        }
        // One scroll coroutine is started per message.
        StartCoroutine(ScrollDown());

        int MessageCacheMax = 500;
        // Example: with 501 cached lines, count is 1 and two are removed, leaving 499 before this
        // message is added; the cache so moves between 500 and 501 lines.
        if (MessageCache.Count > MessageCacheMax)
        {
            var count = MessageCache.Count - MessageCacheMax;
            MessageCache.RemoveRange(0, count + 1);
        }
        // The cache is checked on its own count, separately from MessageList, and it is static, so
        // its last entry may come from an earlier battle.
        if (appendMode && MessageCache.Count > 0)
        {
            MessageCache[MessageCache.Count - 1] = MessageCache[MessageCache.Count - 1] + "，" + message;
        }
        else
        {
            MessageCache.Add(message);
        }
    }
    /// <summary>
    /// Waits for the end of the frame before setting the position; 0 puts the vertical scroll at
    /// the bottom, where the newest line is.
    /// </summary>
    IEnumerator ScrollDown()
    {
        yield return new WaitForEndOfFrame();
        if (MessageScrollView != null)
        {
            MessageScrollView.verticalNormalizedPosition = 0;
        }
    }

    /// <summary>
    /// Replays records in order: each one waits for the end of a frame, is dispatched by behavior
    /// type, then pauses for delayTime unless isPrePk. Example: a melee record pauses 0.05 s, a hit
    /// record 0.01 s, and fall, exit and reset records 0 s.
    /// </summary>
    IEnumerator 播放战斗录像(List<Dictionary<byte, object>> videos, bool isPrePk)
    {
        for (int i = 0; i < videos.Count; i++)
        {
            var record = videos[i];

            BattleClientBehaviorTypeCode behaviorType = BattleClientBehaviorTypeCode.静态动作;
            object obj;
            if (record.TryGetValue((byte)BattleParameterCode.BehaviorType, out obj))
            {
                // The value is unboxed as byte, so it must be a boxed byte or the cast throws; a
                // record with no behavior key is treated as 静态动作.
                behaviorType = (BattleClientBehaviorTypeCode)(byte)obj;
            }

            float delayTime = 0;
            yield return new WaitForEndOfFrame();
            switch (behaviorType)
            {
                case BattleClientBehaviorTypeCode.近战攻击:
                    解析近战攻击行为(record);
                    delayTime = 0.05f;
                    break;
                case BattleClientBehaviorTypeCode.被攻击动作:
                    解析被攻击行为(record);
                    delayTime = 0.01f;
                    break;
                case BattleClientBehaviorTypeCode.静态动作:
                    UpdateUnit(record);
                    delayTime = 0.01f;
                    break;
                case BattleClientBehaviorTypeCode.群体特效:
                    解析群体特效(record);
                    delayTime = 0.05f;
                    break;
                case BattleClientBehaviorTypeCode.倒地动作:
                    break;
                case BattleClientBehaviorTypeCode.离场动作:
                    解析离场行为(record);
                    break;
                case BattleClientBehaviorTypeCode.复位动作:
                    break;
                default:
                    Debug.LogErrorFormat("暂未开发:{0}", behaviorType);
                    break;
            }
            // With isPrePk the timed waits are skipped and replay advances one record per frame.
            if (!isPrePk)
            {
                yield return new WaitForSeconds(delayTime);
            }
        }
    }
    /// <summary>
    /// Hides the leaving unit's slot; its snapshot stays in Snapshots, so later records can still
    /// find it.
    /// </summary>
    private void 解析离场行为(Dictionary<byte, object> dic)
    {
        BattleManager.BattleClientUnitSnapshot owner;
        if (!TryGetOwner(dic, out owner))
        {
            Debug.LogFormat("未找到owner");
            return;
        }
        var vm = VmList.FirstOrDefault(p => p.Id == owner.Id);
        if (vm != null) { vm.IsReady = false; return; }
    }
    /// <summary>
    /// Handles 静态动作 records: applies the HP change with a log line and popup, then the show type,
    /// any message text and the buffs.
    /// </summary>
    private void UpdateUnit(Dictionary<byte, object> dic)
    {
        BattleManager.BattleClientUnitSnapshot owner;
        if (!TryGetOwner(dic, out owner))
        {
            return;
        }
        string color = "red";
        if (owner.Id.Camp == BattleCamp.蓝方)
        {
            color = "#" + ColorUtility.ToHtmlStringRGBA(蓝方名字颜色);
        }

        //对持有者的属性进行改变
        int hp;
        if (TryParse(dic, BattleParameterCode.Hp, out hp))
        {
            var target = GetVm(owner.Id);
            // Example: snapshot Hp 120 and record hp 90 give changedHp -30; SetNewHp stores 90 and
            // the log gets "血量<color=red>-30</color>". A record hp equal to the stored Hp produces
            // no line.
            int changedHp = hp - owner.Hp;
            if (changedHp != 0)
            {
                SetNewHp(owner, hp);

                if (changedHp > 0)
                {
                    AddMessage(string.Format("血量+{0}", changedHp));
                    if (target != null && isVisible) { DamageNumberManager.Show("加血", target.RectTransform, "+" + changedHp.ToString()); }
                }
                else
                {
                    var msg = string.Format("血量<color=red>{0}</color>", changedHp);
                    // Runs after SetNewHp, so it tests the new HP: a record hp of 0 adds the 被击败
                    // tag.
                    if (owner.Hp <= 0)
                    {
                        msg += "(<color=red>被击败</color>)";
                    }
                    AddMessage(msg);
                    if (target != null && isVisible) { DamageNumberManager.Show("Blood Text", target.RectTransform, changedHp.ToString()); }
                }
            }

            // This return leaves the whole method, so with a missing slot the show type, message
            // text and buffs are skipped too; without an Hp key they are still processed.
            if (target == null)
            {
                return;
            }
            BattleShowTypeCode showType;
            if (GameUtils.TryReadDic(dic, (byte)BattleParameterCode.ShowType, out showType))
            {
                if (showType != BattleShowTypeCode.普攻 && showType != BattleShowTypeCode.Nil && isVisible)
                {
                    DamageNumberManager.Show("特殊攻击", target.RectTransform, showType.ToString());
                }
                if (showType != BattleShowTypeCode.普攻 && showType != BattleShowTypeCode.Nil)
                {
                    // Joined to the previous log line rather than started on a new one.
                    AddMessage(string.Format("<color={0}>{1}</color>触发了<color=orange>{2}</color>", color, owner.Name, showType), true);
                }
            }
        }

        string msgStr;
        if (TryParse(dic, BattleParameterCode.Message, out msgStr))
        {
            // The server text is joined to the last line in parentheses, followed by a line break.
            AddMessage("(" + msgStr + ")" + "\n", true);
        }

        Dictionary<byte, byte> buffs;
        // The received buff map replaces the snapshot's whole map before the badges are rebuilt.
        if (TryParse(dic, BattleParameterCode.Buffs, out buffs))
        {
            owner.Buffs = buffs;
            UpdateBuffs(owner);
        }
    }
    /// <summary>
    /// Handles a hit: special-attack popup, explosion effect, a "被击中" log line, HP change, buffs
    /// and a short shake of the slot.
    /// </summary>
    private void 解析被攻击行为(Dictionary<byte, object> dic)
    {
        BattleManager.BattleClientUnitSnapshot owner;
        if (!TryGetOwner(dic, out owner))
        {
            Debug.LogFormat("未找到owner");
            return;
        }

        string color = "#" + ColorUtility.ToHtmlStringRGBA(红方名字颜色);
        if (owner.Id.Camp == BattleCamp.蓝方)
        {
            color = "#" + ColorUtility.ToHtmlStringRGBA(蓝方名字颜色);
        }

        // Unlike UpdateUnit, this returns before any HP or buff change when the unit has no slot,
        // so such a unit's snapshot HP is not updated here.
        var target = VmList.FirstOrDefault(p => p.Id == owner.Id);
        if (target == null)
        {
            return;
        }

        BattleShowTypeCode showType;
        if (GameUtils.TryReadDic(dic, 17, out showType))
        {
            if (showType != BattleShowTypeCode.普攻 && showType != BattleShowTypeCode.Nil)
            {
                if (isVisible) { DamageNumberManager.Show("特殊攻击", target.CenterRectTransform, showType.ToString()); }
            }
        }

        ExplosionTypeCode exp;
        if (GameUtils.TryReadDic(dic, 26, out exp))
        {
            if (isVisible) { ExplosionManager.ShowEffectByName(exp.ToString(), target.CenterRectTransform.transform.position); }
        }

        // A zero explosion value joins "被击中" to the previous log line, usually the attacker's
        // line; any other value starts a new indented line.
        if (exp == 0)
        {
            AddMessage("<color=" + color + ">" + owner.Name + "</color>被击中", true);
        }
        else
        {
            AddMessage("   <color=" + color + ">" + owner.Name + "</color>被击中");
        }

        //对持有者的属性进行改变
        int hp;
        if (TryParse(dic, BattleParameterCode.Hp, out hp))
        {
            int changedHp = hp - owner.Hp;
            if (changedHp != 0)
            {
                SetNewHp(owner, hp);

                if (changedHp > 0)
                {
                    AddMessage(string.Format("血量+{0}", changedHp), true);
                    if (isVisible) { DamageNumberManager.Show("加血", target.RectTransform, "+" + changedHp.ToString()); }
                }
                else
                {
                    var msg = string.Format("血量<color=red>{0}</color>", changedHp);
                    if (owner.Hp <= 0)
                    {
                        msg += "(<color=red>被击败</color>)";
                    }

                    // Joined to the "被击中" line just written.
                    AddMessage(msg, true);
                    if (isVisible) { DamageNumberManager.Show("Blood Text", target.RectTransform, changedHp.ToString()); }
                }
            }
        }

        Dictionary<byte, byte> buffs;
        if (TryParse(dic, BattleParameterCode.Buffs, out buffs))
        {
            owner.Buffs = buffs;
            UpdateBuffs(owner);
        }

        // The shake waits 0.1 s, then moves the slot for 0.1 s with strength 10.
        if (target.RectTransform == null) { return; }
        var rt = target.RectTransform.gameObject;
        Sequence mySequence = DOTween.Sequence();
        mySequence.AppendInterval(0.1f);
        mySequence.Append(rt.transform.DOShakePosition(0.1f, 10f));
    }
    /// <summary>
    /// Keeps the snapshot and the slot in step. Example: newHp 90 with HpMax 120 gives HpBar 0.75.
    /// </summary>
    void SetNewHp(BattleManager.BattleClientUnitSnapshot owner, int newHp)
    {
        owner.Hp = newHp;
        var vm = VmList.FirstOrDefault(p => p.Id == owner.Id);
        if (vm != null)
        {
            vm.Hp = newHp;
            vm.HpBar = vm.Hp / (float)vm.HpMax;
        }
    }
    /// <summary>
    /// Clears the slot's badges and adds one for each of three buff types found in the snapshot's
    /// map, always in the same order; other buff keys get no badge.
    /// </summary>
    void UpdateBuffs(BattleManager.BattleClientUnitSnapshot owner)
    {
        var target = VmList.FirstOrDefault(p => p.Id == owner.Id);
        if (target != null)
        {
            target.Buffs.Clear();
            if (owner.Buffs.ContainsKey((byte)BattleBuffType.眩晕))
            {
                target.Buffs.Add(new 战斗视图.BattleItemBuffViewModel { BuffName = "晕眩" });
            }
            if (owner.Buffs.ContainsKey((byte)BattleBuffType.流血))
            {
                target.Buffs.Add(new 战斗视图.BattleItemBuffViewModel { BuffName = "流血" });
            }
            if (owner.Buffs.ContainsKey((byte)BattleBuffType.破防))
            {
                target.Buffs.Add(new 战斗视图.BattleItemBuffViewModel { BuffName = "破防" });
            }
        }
    }
    /// <summary>
    /// Casts the stored object directly, so a value of another type throws InvalidCastException
    /// instead of returning false; only a missing key returns false.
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
    /// Handles a melee attack. The attacker and target must both be in Snapshots and both slots
    /// must have a RectTransform, or nothing happens beyond a debug log.
    /// </summary>
    private void 解析近战攻击行为(Dictionary<byte, object> dic)
    {
        BattleManager.BattleClientUnitSnapshot owner;
        if (!TryGetOwner(dic, out owner))
        {
            Debug.LogFormat("未找到owner");
            return;
        }

        BattleManager.BattleClientUnitSnapshot target;
        if (!TryGetTarget(dic, out target))
        {
            Debug.LogFormat("目标丢失了");
            return;
        }

        var from = VmList.FirstOrDefault(p => p.Id == owner.Id);
        var to = VmList.FirstOrDefault(p => p.Id == target.Id);
        if (from == null || to == null)
        {
            return;
        }

        if (from.RectTransform == null || to.RectTransform == null)
        {
            return;
        }

        Sequence mySequence = DOTween.Sequence();
        (mySequence.Append(from.RectTransform.transform.DOScale(1.2f, 0.05f))).OnComplete(() => { from.RectTransform.transform.DOScale(1, 0.1f); });

        if (isVisible) { DamageNumberManager.Show("技能名字", from.CenterRectTransform, "物理攻击"); }

        string color = "#" + ColorUtility.ToHtmlStringRGBA(红方名字颜色);
        if (owner.Id.Camp == BattleCamp.蓝方)
        {
            color = "#" + ColorUtility.ToHtmlStringRGBA(蓝方名字颜色);
        }
        BattleShowTypeCode showType;
        // A special show type logs a trigger line and returns; a missing key logs a plain attack;
        // a present key of 普攻 or Nil adds no log line.
        if (GameUtils.TryReadDic(dic, 17, out showType))
        {
            if (showType != BattleShowTypeCode.普攻 && showType != BattleShowTypeCode.Nil)
            {
                AddMessage(string.Format("<color={0}>{1}</color>触发了<color=orange>{2}</color>", color, owner.Name, showType));
                return;
            }
        }
        else
        {
            var message = @"<color=" + color + ">" + owner.Name + "</color>使用普通攻击";
            AddMessage(message);
        }
    }
    /// <summary>
    /// Handles a group skill: names the skill from the effect id, logs it, pulses the caster's
    /// scale and draws lightning to each affected unit once the scale-up ends.
    /// </summary>
    private void 解析群体特效(Dictionary<byte, object> dic)
    {
        BattleManager.BattleClientUnitSnapshot owner;
        if (!TryGetOwner(dic, out owner))
        {
            Debug.LogFormat("未找到owner");
            return;
        }

        string color = "red";
        if (owner.Id.Camp == BattleCamp.蓝方)
        {
            color = "#" + ColorUtility.ToHtmlStringRGBA(蓝方名字颜色);
        }

        var from = GetVm(owner.Id);
        EffectTypeCode effect;
        if (GameUtils.TryReadDic(dic, (byte)BattleParameterCode.EffectId, out effect))
        {
            // The effect enum's name is the key given to NameManager; the returned name is used
            // for both the popup and the log line.
            string targetName = NameManager.GetName(effect.ToString());
            if (isVisible && from != null) { DamageNumberManager.Show("技能名字", from.RectTransform, targetName); }
            AddMessage("<color=" + color + ">" + owner.Name + "</color>使用群体技能[<color=orange>" + targetName + "</color>]");
        }
        // A caster without a view slot is only logged.
        if (from == null) { return; }
        (DOTween.Sequence().Append(from.RectTransform.transform.DOScale(1.2f, 0.05f))).OnComplete(() =>
        {
            // Runs only after the 0.05 s scale-up completes; it reads the list of affected unit
            // ids and draws lightning from caster to target for each one that has a slot.
            IList from2to;
            if (GameUtils.TryReadDic(dic, (byte)BattleParameterCode.BattleUnitIdToHpOffset, out from2to))
            {
                foreach (BattleUnitId target in from2to)
                {
                    var to = GetVm(target);
                    string value = effect.ToString();
                    if (isVisible && to != null) { LightningManager.CallLightning(value, from.CenterRectTransform.transform.position, to.CenterRectTransform.transform.position); }
                }
            }
            // Scales the caster back to 1 after the lightning is started.
            from.RectTransform.transform.DOScale(1, 0.1f);
        });
    }
    /// <summary>
    /// Returns the slot for an id, or null if none of the seven matches.
    /// </summary>
    private 战斗视图.BattleItemViewModel GetVm(BattleUnitId id)
    {
        return VmList.FirstOrDefault(p => p.Id == id);
    }
    /// <summary>
    /// Returns false when the target key is missing, the id is not valid or no snapshot has that
    /// id; the object must hold a boxed BattleUnitId for the cast to succeed.
    /// </summary>
    protected bool TryGetTarget(Dictionary<byte, object> dic, out BattleManager.BattleClientUnitSnapshot bu)
    {
        bu = null;
        object obj;
        if (!dic.TryGetValue((byte)BattleParameterCode.TargetId, out obj))
        {
            return false;
        }
        BattleUnitId id = (BattleUnitId)obj;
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
    /// Same steps as TryGetTarget but on the owner key; every record handler calls it first and
    /// stops on false.
    /// </summary>
    protected bool TryGetOwner(Dictionary<byte, object> dic, out BattleManager.BattleClientUnitSnapshot bu)
    {
        bu = null;
        object obj;
        if (!dic.TryGetValue((byte)BattleParameterCode.OwnerId, out obj))
        {
            return false;
        }
        BattleUnitId id = (BattleUnitId)obj;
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
    /// Replaces Snapshots with units deserialized from the list, hides every slot, then fills and
    /// shows the slots whose Id matches a unit. Units with no matching slot are kept for id lookups
    /// only.
    /// </summary>
    private void ParseSnapShot(IList battleUnitsDicList)
    {
        Snapshots.Clear();
        foreach (var item in VmList)
        {
            item.IsReady = false;
        }

        //尝试从中读取新鲜的战斗单位数据
        foreach (Dictionary<byte, object> battleUnitDictionary in battleUnitsDicList)
        {
            BattleManager.BattleClientUnitSnapshot bu = new BattleManager.BattleClientUnitSnapshot();
            NetworkDataContract<BattleManager.BattleClientUnitSnapshot>.Deserialize(battleUnitDictionary, bu);
            Snapshots.Add(bu);
        }

        //更新——所有战斗单位
        foreach (var snapshot in Snapshots)
        {
            var vm = VmList.FirstOrDefault(p => p.Id == snapshot.Id);

            if (vm != null)
            {
                vm.UnitName = snapshot.Name;
                vm.Hp = snapshot.Hp;
                vm.HpMax = snapshot.HpMax;
                vm.Level = snapshot.Level;
                // Example: Hp 90 and HpMax 120 give HpBar 0.75.
                vm.HpBar = vm.Hp / (float)vm.HpMax;
                // The slot's sprite is the name of the unit's ModelTypeId enum value.
                vm.Sprite = ((ModelTypeId)snapshot.ModelTypeId).ToString();
                vm.IsReady = true;
            }
        }
    }
}
