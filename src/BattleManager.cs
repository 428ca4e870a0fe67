/*
 * Listens to the fight channel event while enabled and turns server battle events into view model
 * updates and combat log text for the 战斗视图 singleton. BattleStart and BattleUnits rebuild
 * Snapshots from dictionaries and merge them into the red and blue item lists by unit id;
 * BattleVideo walks a list of behavior dictionaries, dispatching each on its behavior code to
 * handlers that resolve units against Snapshots. Handlers build rich-text fragments in
 * battleMessage through AppendMessage, which is flushed to the view on HP changes and on 复位动作.
 * Snapshots must be filled before a video arrives, or owner lookups fail and entries are skipped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Doozy.Runtime.UIManager.Containers;
using Hope.Common.Code;
using Hope.Common.Protocol;
using UnityEngine;
using UnityEngine.UI;
using UIView = Doozy.Runtime.UIManager.Containers.UIView;

public class BattleManager : MonoBehaviour
{
    /// <summary>
    /// Name colors go into &lt;color=#RRGGBBAA&gt; tags via ColorUtility.ToHtmlStringRGBA; 解析群体特效
    /// and UpdateUnit use the literal "red" for red units and read only the blue color.
    /// </summary>
    public Color 红方名字颜色;
    public Color 蓝方名字颜色;

    /// <summary>
    /// Current units of the battle, replaced by ParseSnapShot; owner and target lookups search this
    /// list, and handlers overwrite Hp and Buffs on its entries so each HP delta is measured
    /// against the last value seen.
    /// </summary>
    public List<BattleClientUnitSnapshot> Snapshots = new List<BattleClientUnitSnapshot>();

    /// <summary>
    /// Highest round number already announced; reset to 0 on BattleStart so each round header
    /// prints once.
    /// </summary>
    private Int16 round;
    /// <summary>
    /// Pending combat log line built by AppendMessage; empty means nothing is pending, and every
    /// flush to AddMessage resets it to empty.
    /// </summary>
    private string battleMessage;

    /// <summary>
    /// Filled by NetworkDataContract from a byte-keyed dictionary: each property takes the entry
    /// whose key equals its Code, and the codes do not follow declaration order.
    /// </summary>
    public class BattleClientUnitSnapshot
    {
        [NetworkDataMember(Code = 1)] public BattleUnitId Id { get; set; }
        [NetworkDataMember(Code = 2)] public string Name { get; set; }
        [NetworkDataMember(Code = 23)] public string Title { get; set; }
        [NetworkDataMember(Code = 3)] public int ModelTypeId { get; set; }
        [NetworkDataMember(Code = 24)] public int Level { get; set; }

        [NetworkDataMember(Code = 4)] public int Hp { get; set; }
        [NetworkDataMember(Code = 5)] public int HpMax { get; set; }
        [NetworkDataMember(Code = 6)] public int Mp { get; set; }
        [NetworkDataMember(Code = 7)] public int MpMax { get; set; }
        [NetworkDataMember(Code = 15)] public Dictionary<byte, byte> Buffs { get; set; }
        [NetworkDataMember(Code = 8)] public string Message { get; set; }

        [NetworkDataMember(Code = 16)] public byte Star { get; set; }
        [NetworkDataMember(Code = 21)] public byte Stage { get; set; }
        [NetworkDataMember(Code = 20)] public byte BottomEffectType { get; set; }
        [NetworkDataMember(Code = 22)] public byte WeaponEffectType { get; set; }
    }

  

    private void OnEnable()
    {
        // Pairing the subscription with OnDisable keeps a disabled manager off the event and
        // avoids a duplicate registration on re-enable.
        NetworkFactory.AddEventListener(EventCode.FightChanelEvent, OnFightEvent);
    }


    private void OnDisable()
    {
        NetworkFactory.RemoveEventListener(EventCode.FightChanelEvent, OnFightEvent);
    }

    /// <summary>
    /// Key 0 selects the fight event; the meaning of every other key depends on it, and codes not
    /// tested below are ignored without logging.
    /// </summary>
    private void OnFightEvent(ExitGames.Client.Photon.EventData eventData)
    {
        FightEventCode fightEventCode;
        GameUtils.TryReadDic(eventData.Parameters, 0, out fightEventCode);
        if (fightEventCode == FightEventCode.BattleStart)
        {
            BattleCamp camp;
            bool 是否支持;
            IList redList;
            IList blueList;
            bool 是否可以操作;
            bool 支持免费布阵结束;
            string 队长码;
            GameUtils.TryReadDic(eventData.Parameters, 3, out camp);
            GameUtils.TryReadDic(eventData.Parameters, 8, out 是否支持);
            // Red and blue unit lists hold byte-keyed dictionaries in the same form ParseSnapShot
            // deserializes.
            GameUtils.TryReadDic(eventData.Parameters, 6, out redList);
            GameUtils.TryReadDic(eventData.Parameters, 7, out blueList);

            GameUtils.TryReadDic(eventData.Parameters, 9, out 是否可以操作);
            GameUtils.TryReadDic(eventData.Parameters, 10, out 支持免费布阵结束);
            GameUtils.TryReadDic(eventData.Parameters, 11, out 队长码);


            Debug.LogFormat("*** 收到了 战斗开始 {0},{1},support={2},enable={3}", redList?.Count, blueList?.Count, 是否可以操作,
                支持免费布阵结束);
            
            BaseViewModel<战斗视图>.Instance.AddMessage("战斗开始");
            BaseViewModel<战斗视图>.Instance.OnBattleStart();
            round = 0;
            
            // Both camps are parsed on battle start; a missing blue list leaves the red units only.
            var units = new ArrayList(redList);
            if (blueList != null)
            {
                units.AddRange(blueList);
            }
            ParseSnapShot(units);
        }
        else if (fightEventCode == FightEventCode.BattleEnd)
        {
            // The whitespace-only string adds a spacer line before the end message.
            BaseViewModel<战斗视图>.Instance.AddMessage("   ");
            BaseViewModel<战斗视图>.Instance.AddMessage("战斗结束");
        }
        else if (fightEventCode == FightEventCode.RoundStage)
        {
            Int16 roundNumber;
            RoundStageTypeCode stage;
            GameUtils.TryReadDic(eventData.Parameters, 1, out roundNumber);
            GameUtils.TryReadDic(eventData.Parameters, 2, out stage);
            // Only a larger round number prints a header: round 3 followed by another stage of
            // round 3 prints 【第3回合】 once, and a lower number is ignored.
            if (roundNumber > round)
            {
                round = roundNumber;
                BaseViewModel<战斗视图>.Instance.AddMessage("  ");
                BaseViewModel<战斗视图>.Instance.AddMessage(string.Format("【第{0}回合】", round));
            }

            Debug.LogFormat("第{0}回合,{1}", round, stage);
        }
        else if (fightEventCode == FightEventCode.InputStage)
        {
            Debug.LogFormat("输入状态变更");
        }
        else if (fightEventCode == FightEventCode.BattleUnits)
        {
            Debug.LogFormat("*** 收到了 全量战斗单位");
            IList battleUnitsDicList;
            GameUtils.TryReadDic(eventData.Parameters, 1, out battleUnitsDicList);
            // A full unit list replaces Snapshots and updates view items; units absent from it
            // leave Snapshots but their view items stay.
            ParseSnapShot(battleUnitsDicList);
        }
        else if (fightEventCode == FightEventCode.BattleVideo)
        {
            // Cast throws InvalidCastException when an element is not a Dictionary<byte, object>.
            var videos = ((IList) eventData.Parameters[1]).Cast<Dictionary<byte, object>>().ToList();
            ParseVideo(videos);

            StartCoroutine(SetBattleVideoDone());
        }
    }

    IEnumerator SetBattleVideoDone()
    {
        yield return new WaitForSeconds(1);
    }

    /// <summary>
    /// 解析ob.回放.快照数据
    /// </summary>
    /// <param name="battleUnitsDicList"></param>
    private void ParseSnapShot(IList battleUnitsDicList)
    {
        // Snapshots are rebuilt from scratch while view items are only added or updated, never
        // removed, so RedList and BlueList keep units from earlier lists.
        Snapshots.Clear();

        // The foreach casts each element to Dictionary<byte, object>; any other element type
        // throws.
        foreach (Dictionary<byte, object> item in battleUnitsDicList)
        {
            BattleClientUnitSnapshot snapshot = new BattleClientUnitSnapshot();
            NetworkDataContract<BattleClientUnitSnapshot>.Deserialize(item, snapshot);
            Snapshots.Add(snapshot);
        }

        // Items are matched by Id so an existing view item is updated in place rather than
        // replaced; any camp other than 红方 goes to BlueList.
        foreach (var snapshot in Snapshots)
        {
            if (snapshot.Id.Camp == BattleCamp.红方)
            {
                var bu = BaseViewModel<战斗视图>.Instance.RedList.FirstOrDefault(p => p.Id == snapshot.Id);
                if (bu == null)
                {
                    bu = new 战斗视图.BattleItemViewModel();
                    bu.Id = snapshot.Id;
                    bu.UnitName = snapshot.Name;
                    bu.Hp = snapshot.Hp;
                    bu.HpMax = snapshot.HpMax;
                    bu.Level = snapshot.Level;
                    // The float cast avoids integer division: Hp 30 and HpMax 120 give 0.25
                    // instead of 0.
                    bu.HpBar = (float) bu.Hp / bu.HpMax;
                    BaseViewModel<战斗视图>.Instance.RedList.Add(bu);
                }
                else
                {
                    bu.UnitName = snapshot.Name;
                    bu.HpMax = snapshot.HpMax;
                    bu.Hp = snapshot.Hp;
                    bu.Level = snapshot.Level;
                    bu.HpBar = (float) bu.Hp / bu.HpMax;
                }
            }
            else
            {
                var bu = BaseViewModel<战斗视图>.Instance.BlueList.FirstOrDefault(p => p.Id == snapshot.Id);
                if (bu == null)
                {
                    bu = new 战斗视图.BattleItemViewModel();
                    bu.Id = snapshot.Id;
                    bu.UnitName = snapshot.Name;
                    bu.Hp = snapshot.Hp;
                    bu.HpMax = snapshot.HpMax;
                    bu.Level = snapshot.Level;
                    bu.HpBar = (float) bu.Hp / bu.HpMax;
                    BaseViewModel<战斗视图>.Instance.BlueList.Add(bu);
                }
                else
                {
                    bu.UnitName = snapshot.Name;
                    bu.HpMax = snapshot.HpMax;
                    bu.Hp = snapshot.Hp;
                    bu.Level = snapshot.Level;
                    bu.HpBar = (float) bu.Hp / bu.HpMax;
                }
            }
        }
    }

    /// <summary>
    /// 解析 动画参考行为包
    /// </summary>
    /// <param name="videos"></param>
    private void ParseVideo(List<Dictionary<byte, object>> videos)
    {
        Debug.LogFormat("*** 收到了战斗录像:{0}", videos.Count);
        // Entries are handled in order and that order matters: fragments accumulate in
        // battleMessage until an HP change or a 复位动作 entry flushes them.
        for (int i = 0; i < videos.Count; i++)
        {
            var dic = videos[i];
            // An entry without key 0 is treated as 静态动作 and goes to UpdateUnit.
            BattleClientBehaviorTypeCode behavior = BattleClientBehaviorTypeCode.静态动作;
            object behaviorObject;
            if (dic.TryGetValue(0, out behaviorObject))
            {
                // Key 0 must hold a boxed byte; unboxing any other type throws.
                behavior = (BattleClientBehaviorTypeCode) (byte) behaviorObject;
            }

            switch (behavior)
            {
                // 倒地动作 entries produce no log output.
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

                // 复位动作 ends an action: the pending line is flushed if non-empty and cleared either
                // way.
                case BattleClientBehaviorTypeCode.复位动作:
                    Debug.LogFormat("----------------------");
                    if (!string.IsNullOrEmpty(battleMessage))
                    {
                        BaseViewModel<战斗视图>.Instance.AddMessage(battleMessage);
                    }

                    battleMessage = "";
                    break;

                case BattleClientBehaviorTypeCode.离场动作:
                    解析离场行为(dic, ref this.battleMessage);
                    break;
                // Unknown behavior codes are logged as errors and skipped; later entries are still
                // processed.
                default:
                    Debug.LogErrorFormat("暂未开发:{0}", behavior);
                    break;
            }
        }
    }

    /// <summary>
    /// 解析近战攻击行为
    /// </summary>
    /// <param name="dic"></param>
    private void 解析近战攻击行为(Dictionary<byte, object> dic)
    {
        // The entry is dropped unless both the owner (key 1) and the target (key 13) resolve to
        // units in Snapshots; the target is needed only for that check.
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

        //解析使用的特效
        string color = "#" + ColorUtility.ToHtmlStringRGBA(红方名字颜色);
        if (owner.Id.Camp == BattleCamp.蓝方)
        {
            color = "#" + ColorUtility.ToHtmlStringRGBA(蓝方名字颜色);
        }

        //获取要使用的特效
        BattleShowTypeCode effectType;
        // Key 17 holds the show type: 普攻 and Nil add nothing, other types add a 触发了 fragment, and
        // without key 17 the fragment "使用普通攻击" is added, which AppendMessage shortens to "使用普攻".
        if (GameUtils.TryReadDic(dic, 17, out effectType))
        {
            //普通攻击表现内容已经在行为表现里，不重复添加
            if (effectType != BattleShowTypeCode.普攻 && effectType != BattleShowTypeCode.Nil)
            {
                AppendMessage(string.Format("<color={0}>{1}</color>触发了<color=orange>{2}</color>", color, owner.Name,
                    effectType));
            }
        }
        else
        {
            string message = "<color=" + color + ">" + owner.Name + "</color>使用普通攻击";
            AppendMessage(message);
        }
    }

    private void 解析被攻击行为(Dictionary<byte, object> dic)
    {
        // A hit needs only the owner, which here is the unit being hit.
        BattleClientUnitSnapshot owner;
        if (!TryGetOwner(dic, out owner))
        {
            Debug.LogFormat("未找到owner");
            return;
        }

        //解析使用的特效
        string color = "#" + ColorUtility.ToHtmlStringRGBA(红方名字颜色);
        if (owner.Id.Camp == BattleCamp.蓝方)
        {
            color = "#" + ColorUtility.ToHtmlStringRGBA(蓝方名字颜色);
        }

        AppendMessage("<color=" + color + ">" + owner.Name + "</color>被击中");

        //可能有血量
        int hp;
        // HP delta is measured against the stored snapshot: stored 100, new 80 gives changeHp -20,
        // snapshot and view item become 80, and "血量<color=red>-20</color>" is appended, the minus
        // sign coming from the number itself.
        if (TryParse(dic, BattleParameterCode.Hp, out hp))
        {
            int changeHp = hp - owner.Hp;
            if (changeHp != 0)
            {
                SetNewHp(owner, hp);


                // Either sign flushes the pending line at once, so the hit and its HP change form
                // one log line.
                if (changeHp > 0)
                {
                    AppendMessage(string.Format("血量+{0}", changeHp));
                    BaseViewModel<战斗视图>.Instance.AddMessage(battleMessage);
                    battleMessage = "";
                }
                else
                {
                    AppendMessage(string.Format("血量<color=red>{0}</color>", changeHp));
                    BaseViewModel<战斗视图>.Instance.AddMessage(battleMessage);
                    battleMessage = "";
                }
            }

            // Runs whenever the Hp key is present, even with no change, and after the flush, so
            // "被击败" starts a new pending line.
            if (owner.Hp <= 0)
            {
                AppendMessage("<color=" + color + ">" + owner.Name + "</color>被击败");
            }
        }

        //还要补充buff信息
        System.Collections.Generic.Dictionary<byte, byte> buffs;
        // The received buffs replace the whole dictionary rather than merging.
        if (TryParse(dic, BattleParameterCode.Buffs, out buffs))
        {
            owner.Buffs = buffs;
            UpdateBuffs(owner);
        }
    }

    private void SetNewHp(BattleClientUnitSnapshot owner, int newHp)
    {
        // Snapshot and view item are updated together; the item is searched in RedList then
        // BlueList, and when neither holds it only the snapshot changes.
        owner.Hp = newHp;

        var item = BaseViewModel<战斗视图>.Instance.RedList.FirstOrDefault(p => p.Id == owner.Id);
        if (item == null)
        {
            item = BaseViewModel<战斗视图>.Instance.BlueList.FirstOrDefault(p => p.Id == owner.Id);
        }

        if (item != null)
        {
            item.Hp = newHp;
            // HpBar is recomputed from the new Hp and the item's stored HpMax.
            item.HpBar = (float) item.Hp / item.HpMax;
        }
    }

    private void UpdateBuffs(BattleClientUnitSnapshot owner)
    {
        var item = BaseViewModel<战斗视图>.Instance.RedList.FirstOrDefault(p => p.Id == owner.Id);
        if (item == null)
        {
            item = BaseViewModel<战斗视图>.Instance.BlueList.FirstOrDefault(p => p.Id == owner.Id);
        }

        // These log lines run even when no view item matches.
        if (owner.Buffs.Count > 0)
        {
            Debug.LogFormat("***************发现buff888=" + owner.Buffs.Count);
        }

        foreach (var buff in owner.Buffs)
        {
            Debug.Log(string.Format("bfff888---{0}={1}", (Hope.Common.Code.BattleBuffType) buff.Key, buff.Value));
        }

        if (item != null)
        {
            // The item's buff list is rebuilt from scratch, and only keys 8, 12 and 13 produce
            // entries, checked by presence with their byte values ignored; other keys appear only
            // in the log.
            item.Buffs.Clear();
            if (owner.Buffs.ContainsKey(8))
            {
                item.Buffs.Add(new 战斗视图.BattleItemBuffViewModel() {BuffName = "晕眩"});
            }

            if (owner.Buffs.ContainsKey(12))
            {
                item.Buffs.Add(new 战斗视图.BattleItemBuffViewModel() {BuffName = "流血"});
            }

            if (owner.Buffs.ContainsKey(13))
            {
                item.Buffs.Add(new 战斗视图.BattleItemBuffViewModel() {BuffName = "破防"});
            }
        }
    }

    /// <summary>
    /// 解析群体特效
    /// </summary>
    /// <param name="dic"></param>
    private void 解析群体特效(Dictionary<byte, object> dic)
    {
        BattleClientUnitSnapshot owner;
        if (!TryGetOwner(dic, out owner))
        {
            Debug.LogFormat("未找到owner");
            return;
        }

        //解析使用的特效
        string color = "red";
        if (owner.Id.Camp == BattleCamp.蓝方)
        {
            color = "#" + ColorUtility.ToHtmlStringRGBA(蓝方名字颜色);
        }

        //获取要使用的特效
        EffectTypeCode effectType;
        // Key 11 holds the group effect type; without it nothing is appended.
        if (GameUtils.TryReadDic(dic, 11, out effectType))
        {
            AppendMessage("<color=" + color + ">" + owner.Name + "</color>使用群体技能[" + effectType.ToString() + "]");
        }
    }

    /// <summary>
    /// 解析离场行为
    /// </summary>
    /// <param name="dic"></param>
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
    /// 解析所有状态改变
    /// </summary>
    /// <param name="dic"></param>
    private void UpdateUnit(Dictionary<byte, object> dic)
    {
        // Applies a 静态动作 entry: show type, HP, message and buffs are each optional and applied in
        // that order; an unknown owner skips the entry silently.
        BattleClientUnitSnapshot owner;
        if (!TryGetOwner(dic, out owner))
        {
            return;
        }

        string color = "red";
        if (owner.Id.Camp == BattleCamp.蓝方)
        {
            color = "#" + ColorUtility.ToHtmlStringRGBA(蓝方名字颜色);
        }

        //解析使用的特效
        BattleShowTypeCode effectType;
        // Same show-type rule as an attack, but a missing key 17 adds nothing.
        if (GameUtils.TryReadDic(dic, 17, out effectType))
        {
            if (effectType != BattleShowTypeCode.普攻 && effectType != BattleShowTypeCode.Nil)
            {
                this.AppendMessage(string.Format("<color={0}>{1}</color>触发了<color=orange>{2}</color>", color, owner.Name,
                    effectType));
            }
        }

        //刷新血量
        //可能会有血量，也可能没有
        int hp;
        // Same HP handling as a hit, but the fragment names the unit, e.g.
        // "<color=red>A</color>血量+15" for a red unit healed from 85 to 100.
        if (TryParse(dic, BattleParameterCode.Hp, out hp))
        {
            int changeHp = hp - owner.Hp;
            if (changeHp != 0)
            {
                SetNewHp(owner, hp);

                if (changeHp > 0)
                {
                    AppendMessage(string.Format("<color={0}>{1}</color>血量+{2}", color, owner.Name, changeHp));
                    BaseViewModel<战斗视图>.Instance.AddMessage(battleMessage);
                    battleMessage = "";
                }
                else
                {
                    AppendMessage(string.Format("<color={0}>{1}</color>血量{2}", color, owner.Name, changeHp));
                    BaseViewModel<战斗视图>.Instance.AddMessage(battleMessage);
                    battleMessage = "";
                }
            }

            if (owner.Hp <= 0)
            {
                AppendMessage("<color=" + color + ">" + owner.Name + "</color>被击败");
            }
        }

        //显示动作后的战斗消息
        string message;
        // The server message is forced in verbatim inside parentheses; its trailing newline makes
        // the next ordinary fragment attach without a comma.
        if (TryParse(dic, BattleParameterCode.Message, out message))
        {
             AppendMessage("(" + message + ")\n", true);
        }

        //还要补充buff信息
        Dictionary<byte, byte> buffs;
        if (TryParse(dic, BattleParameterCode.Buffs, out buffs))
        {
            owner.Buffs = buffs;
            UpdateBuffs(owner);
        }
    }


    /// <summary>
    /// //不可跟庄.丢失影响整体表现
    /// </summary>
    /// <param name="str"></param>
    private void AppendMessage(string str, bool force = false)
    {
        // Applied first, so every fragment, forced ones included, shows 普攻 instead of 普通攻击.
        str = str.Replace("普通攻击", "普攻");
        
        // The first fragment of a line is stored whole, even if it contains a keyword handled
        // below.
        if (string.IsNullOrEmpty(battleMessage))
        {
            battleMessage = str;
        }
        else
        {
            if (force == true)
            {
                battleMessage += str;
            }
            else
            {
                // Keyword fragments add only a colored tag and drop their own text, checked in
                // order 连击, 暴击, 分裂攻击, 吸血: pending "…使用普攻" plus a fragment containing 暴击 becomes
                // "…使用普攻(<color=red>暴击</color>)".
                if (str.Contains("连击"))
                {
                    battleMessage += "(<color=red>连击</color>)";
                }
                else if (str.Contains("暴击"))
                {
                    battleMessage += "(<color=red>暴击</color>)";
                }
                else if (str.Contains("分裂攻击"))
                {
                    battleMessage += "(<color=red>分裂攻击</color>)";
                }
                else if (str.Contains("吸血"))
                {
                    battleMessage += "(<color=orange>吸血</color>)";
                }
                else
                {
                    // Other fragments join with a Chinese comma unless the line ends in a newline,
                    // as after a forced message.
                    if (battleMessage.EndsWith("\n"))
                    {
                        battleMessage += str;
                    }
                    else
                    {
                        battleMessage += "，" + str;
                    }
                }
            }
        }
    }

    /// <summary>
    /// 从复杂参数Dictionary中转换各种数据
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="dic"></param>
    /// <param name="key"></param>
    /// <param name="target"></param>
    /// <returns></returns>
    bool TryParse<T>(Dictionary<byte, object> dic, BattleParameterCode key, out T target)
    {
        // Keys are BattleParameterCode values cast to byte; the (T) cast unboxes, so a stored int
        // read as int succeeds but a stored byte read as int throws InvalidCastException, and a
        // null value returns true with null for reference types.
        object obj;
        if (dic.TryGetValue((byte) key, out obj))
        {
            target = (T) obj;
            return true;
        }

        target = default(T);
        return false;
    }


    protected bool TryGetOwner(Dictionary<byte, object> dic, out BattleClientUnitSnapshot bu)
    {
        // Key 1 carries the owner's id; a missing key, an id failing IsValid or an id absent from
        // Snapshots all return false with bu null.
        bu = null;

        object id;
        if (!dic.TryGetValue(1, out id))
        {
            return false;
        }

        // The explicit cast throws if key 1 holds another type.
        BattleUnitId buid = (BattleUnitId) id;
        if (!buid.IsValid())
        {
            return false;
        }

        bu = Snapshots.FirstOrDefault(p => p.Id == buid);
        if (bu == null)
        {
            return false;
        }

        return true;
    }

    protected bool TryGetTarget(Dictionary<byte, object> dic, out BattleClientUnitSnapshot bu)
    {
        // Same lookup as TryGetOwner, reading the target id from key 13.
        bu = null;

        object id;
        if (!dic.TryGetValue(13, out id))
        {
            return false;
        }

        BattleUnitId buid = (BattleUnitId) id;
        if (!buid.IsValid())
        {
            return false;
        }

        bu = Snapshots.FirstOrDefault(p => p.Id == buid);
        if (bu == null)
        {
            return false;
        }

        return true;
    }
}
