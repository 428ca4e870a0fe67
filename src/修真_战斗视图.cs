/*
 * Drives the tower-climb battle screen. The 洪荒_战斗准备 event, listened to only while enabled, fills
 * in the monster, the dungeon, the floor and the attempt counts, then redraws the floor slots. The
 * buttons send operation requests that all carry MasterId from that event. OnBattleStart and
 * OnBattleEnd switch 战斗中, and 刷新全部楼层 maps the current floor onto ten fixed slots registered in
 * OnStart. AddMessage appends to the bound MessageList, keeps the static MessageCache near 500
 * entries, and forwards each line to 修真_首页视图.
 */
using Doozy.Runtime.Signals;
using Doozy.Runtime.UIManager.Containers;
using Hope.Common.Code;
using MoreMountains.Feedbacks;
using Peppermint.DataBinding;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class 修真_战斗视图 : BaseViewModel<修真_战斗视图>
{
    public short 模拟战斗ID;

    ScrollRect messageScrollView;
    /// <summary>
    /// The cache is static, so it outlives any one instance and is read by 修真_战报详情视图 to build the
    /// full report.
    /// </summary>
    public static List<string> MessageCache = new List<string>();//缓存所有战报信息


    public ICommand 查看掉落按钮
    {
        get
        {
            return _查看掉落按钮;
        }
        set
        {
            SetProperty<ICommand>(ref this._查看掉落按钮, value, "查看掉落按钮");
        }
    }
    // 挑战次数
    public int 剩余次数
    {
        get
        {
            return _剩余次数;
        }
        set
        {
            SetProperty<int>(ref this._剩余次数, value, "剩余次数");
        }
    }
    public int 次数上限
    {
        get
        {
            return _次数上限;
        }
        set
        {
            SetProperty<int>(ref this._次数上限, value, "次数上限");
        }
    }
    /// <summary>
    /// The lists are cleared through the shared Instance, not through this. MessageCache is not
    /// cleared, so the detail report keeps earlier battles.
    /// </summary>
    public void OnBattleStart()
    {
        修真_战斗视图.Instance.RedList.Clear();
        修真_战斗视图.Instance.BlueList.Clear();
        修真_战斗视图.Instance.MessageList.Clear();
        战斗中 = true;
        刷新全部楼层();
    }
    public void OnBattleEnd()
    {
        战斗中 = false;
        刷新全部楼层();
    }

    private void OnEnable()
    {
        NetworkFactory.AddSubEventListener(Hope.Common.Code.SubEventCode.洪荒_战斗准备, On洪荒_战斗准备);
    }

    private void OnDisable()
    {
        NetworkFactory.RemoveSubEventListener(Hope.Common.Code.SubEventCode.洪荒_战斗准备, On洪荒_战斗准备);
    }

    /// <summary>
    /// Every value is read into a local first and then copied into bound properties, so 刷新全部楼层 at
    /// the end sees the new floor.
    /// </summary>
    private void On洪荒_战斗准备(ExitGames.Client.Photon.EventData response)
    {
        // The spawn-point value read under ParameterCode.MasterId becomes MasterId, which every
        // button request sends.
        GameUtils.TryReadDic(response.Parameters, (byte)ParameterCode.MasterId, out short 默认刷怪点);
        GameUtils.TryReadDic(response.Parameters, (byte)ParameterCode.怪物名字, out string 怪物名字);
        GameUtils.TryReadDic(response.Parameters, (byte)ParameterCode.副本名字, out string 副本名字);
        GameUtils.TryReadDic(response.Parameters, (byte)ParameterCode.境界, out int 怪物等级);
        GameUtils.TryReadDic(response.Parameters, (byte)ParameterCode.是否连续战斗, out bool isContinuous);
        GameUtils.TryReadDic(response.Parameters, (byte)ParameterCode.是否挑战副本, out bool is挑战副本);
        GameUtils.TryReadDic(response.Parameters, (byte)ParameterCode.所在层数, out byte 所在层数);
        GameUtils.TryReadDic(response.Parameters, (byte)ParameterCode.剩余次数, out int 剩余次数);
        GameUtils.TryReadDic(response.Parameters, (byte)ParameterCode.总次数, out int 总次数);
        GameUtils.TryReadDic(response.Parameters, (byte)ParameterCode.副本当前最高层数, out byte 最高层数);

        挑战 = is挑战副本;
        MasterId = 默认刷怪点;
        this.怪物名字 = 怪物名字;
        // The integer is cast to 境界类型 and turned into the enum member's name. A value that no
        // member defines prints as its number.
        this.怪物等级 = ((境界类型)怪物等级).ToString();
        this.副本名字 = 副本名字;
        连续战斗中 = isContinuous;
        // The server's floor is zero-based, so 所在层数 0 shows as floor 1.
        当前层数 = 所在层数  + 1;
        this.最高层数 = 最高层数;
        // This stores attempts used, not attempts left. For example, 总次数 10 with 3 remaining from
        // the server gives 7.
        this.剩余次数 = 总次数 - 剩余次数;
        次数上限 = 总次数;
        Debug.LogFormat("当前层数="+ 当前层数 +",连续战斗中=" +连续战斗中);
        刷新全部楼层();
    }


    private void OnSignal(Signal signal)
    {
        Debug.LogFormat("OnSignal here");
    }

    private void On关闭按钮()
    {
    }
    private void 点击签到按钮()
    {
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_怪物签到, new object[] { MasterId });

    }
    private void 点击广告按钮()
    {
        NetworkFactory.SendOperationEvent(OperationEventCode.双倍签到, new object[] { MasterId });
    }

    private void 点击开停止战斗按钮()
    {
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_停止战斗, new object[] { MasterId });
    }

    /// <summary>
    /// The start and continue actions send the same operation. Only the second argument differs:
    /// false here and true for continue.
    /// </summary>
    private void 点击开始战斗按钮()
    {
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_开始战斗, new object[] { MasterId, false });
    }
    private void 点击继续战斗按钮()
    {
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_开始战斗, new object[] { MasterId, true });
    }
    private void 点击扫荡按钮()
    {
        NetworkFactory.SendOperationEvent(OperationEventCode.模拟战斗, new object[] { MasterId });
    }

    /// <summary>
    /// The slots must be added before 刷新全部楼层 runs, because an empty 全部楼层 makes the refresh do
    /// nothing. They must also be added in floor order, because the refresh assigns floors by
    /// index.
    /// </summary>
    protected override void OnStart()
    {
        全部楼层.Add(第一层);
        全部楼层.Add(第二层);
        全部楼层.Add(第三层);
        全部楼层.Add(第四层);
        全部楼层.Add(第五层);
        全部楼层.Add(第六层);
        全部楼层.Add(第七层);
        全部楼层.Add(第八层);
        全部楼层.Add(第九层);
        全部楼层.Add(第十层);
        foreach (var 爬楼视图 in 全部楼层)
        {
            爬楼视图.继续战斗按钮 = new DelegateCommand(点击继续战斗按钮);
        }
        刷新全部楼层();
        开始战斗按钮 = new DelegateCommand(点击开始战斗按钮);
        停止战斗按钮 = new DelegateCommand(点击开停止战斗按钮);
        广告按钮 = new DelegateCommand(点击广告按钮);
        签到按钮 = new DelegateCommand(点击签到按钮);
        关闭按钮 = new DelegateCommand(On关闭按钮);
        扫荡按钮 = new DelegateCommand(点击扫荡按钮);
        查看掉落按钮 = new DelegateCommand(点击查看掉落按钮);

        // This initial count of 85 is shown until the first 战斗准备 event overwrites it.
        剩余次数 = 85;

        // Three chest entries are created with white, green and blue quality. Their 按钮 commands
        // are not set here.
        宝箱物品视图 宝箱物品视图1 = new 宝箱物品视图();
        宝箱物品视图 宝箱物品视图2 = new 宝箱物品视图();
        宝箱物品视图 宝箱物品视图3 = new 宝箱物品视图();
        宝箱物品列表.Add(宝箱物品视图1);
        宝箱物品列表.Add(宝箱物品视图2);
        宝箱物品列表.Add(宝箱物品视图3);
        宝箱物品视图1.品质 = QualityTypeCode.白色;
        宝箱物品视图2.品质 = QualityTypeCode.绿色;
        宝箱物品视图3.品质 = QualityTypeCode.蓝色;
    }
    /// <summary>
    /// Example: 当前层数 23 gives maxLevel 3 and ratio 20, so slots 0–2 show floors 21–23 and the rest
    /// are hidden. 当前层数 20 gives maxLevel 10 and ratio 10, so all ten slots show floors 11–20. 当前层数
    /// 0 shows no slot.
    /// </summary>
    private void 刷新全部楼层()
    {
        Debug.LogFormat("刷新全部楼层,当前层数=" + 当前层数);
        //当前层数中只显示10个显示按钮
        int maxLevel = 当前层数 % 10;//如第29个为正常
        Debug.LogFormat("刷新全部楼层,maxLevel=" + maxLevel);
        // A multiple of ten would otherwise give 0 visible slots. Mapping it to 10 shows the full
        // block that ends on that floor.
        if (maxLevel == 0 && 当前层数 > 0)
        {
            maxLevel = 10;//如第20个为正常
        }

        int ratio = 当前层数 - maxLevel;
        Debug.LogFormat("刷新全部楼层,ratio=" + ratio);
        for (int i = 0; i < 全部楼层.Count; i++)
        {
            var item = 全部楼层[i];
            // Every flag is reset on each call, so a slot never keeps a button or icon from an
            // earlier state.
            item.是否显示继续按钮 = false;
            item.是否显示该层 = false;
            item.是否显示战斗图标 = false;
            if (i < maxLevel)
            {
                item.是否显示该层 = true;
                item.层数 = ratio + i + 1;
            }
            // Outside battle, the current floor's slot gets the continue button. Floor 1 never
            // gets it, so with 当前层数 1 no continue button shows.
            if (!战斗中)
            {
                if (item.层数 == 当前层数)
                {
                    item.是否显示继续按钮 = true;
                }
                if (item.层数 == 1)
                {
                    item.是否显示继续按钮 = false;
                }
            }

            // During battle, only the battle icon marks the current floor, and no continue button
            // is shown.
            if (战斗中)
            {
                if (item.层数 == 当前层数)
                {
                    item.是否显示战斗图标 = true;
                }
            }
        }
    }
    private void 点击查看掉落按钮()
    {
        NetworkFactory.SendOperationEvent(Hope.Common.Code.OperationEventCode.修真_战斗_查看掉落, new object[] { MasterId});
    }

    
    public int 当前层数
    {
        get
        {
            return _当前层数;
        }
        set
        {
            SetProperty<int>(ref this._当前层数, value, "当前层数");
        }
    }
    public int 最高层数
    {
        get
        {
            return _最高层数;
        }
        set
        {
            SetProperty<int>(ref this._最高层数, value, "最高层数");
        }
    }
    public int 总层数
    {
        get
        {
            return _总层数;
        }
        set
        {
            SetProperty<int>(ref this._总层数, value, "总层数");
        }
    }
    #region ListItemClick

    private ICommand _查看掉落按钮;
    private int _剩余次数;
    private int _次数上限;
    #endregion

    /// <summary>
    /// Filled from the 战斗准备 event and sent as the first argument of every operation request in this
    /// class.
    /// </summary>
    public short MasterId;
    public ObservableList<BattleItemViewModel> RedList { get; set; } = new ObservableList<BattleItemViewModel>();
    public ObservableList<BattleItemViewModel> BlueList { get; set; } = new ObservableList<BattleItemViewModel>();
    public ObservableList<MessageItemViewModel> MessageList { get; set; } = new ObservableList<MessageItemViewModel>();

    private string _怪物名字;
    private bool _挑战;
    private string _副本名字;
    private string _怪物等级;
    private bool _连续战斗中;
    private bool _战斗中;
    private ICommand _广告按钮;
    private ICommand _签到按钮;
    private ICommand _开始战斗按钮;
    private ICommand _扫荡按钮;
    private ICommand _停止战斗按钮;
    private int _最高层数;
    private int _当前层数;
    private int _总层数;
    public string 怪物名字
    {
        get
        {
            return _怪物名字;
        }
        set
        {
            SetProperty<string>(ref this._怪物名字, value, "怪物名字");
        }
    }
    public bool 挑战
    {
        get
        {
            return _挑战;
        }
        set
        {
            SetProperty<bool>(ref this._挑战, value, "挑战");
        }
    }
    public string 副本名字
    {
        get
        {
            return _副本名字;
        }
        set
        {
            SetProperty<string>(ref this._副本名字, value, "副本名字");
        }
    }
    public string 怪物等级
    {
        get
        {
            return _怪物等级;
        }
        set
        {
            SetProperty<string>(ref this._怪物等级, value, "怪物等级");
        }
    }
    public bool 连续战斗中
    {
        get
        {
            return _连续战斗中;
        }
        set
        {
            SetProperty<bool>(ref this._连续战斗中, value, "连续战斗中");
        }
    }
    public bool 战斗中
    {
        get
        {
            return _战斗中;
        }
        set
        {
            SetProperty<bool>(ref this._战斗中, value, "战斗中");
        }
    }
    public ICommand 广告按钮
    {
        get
        {
            return _广告按钮;
        }
        set
        {
            SetProperty<ICommand>(ref this._广告按钮, value, "广告按钮");
        }
    }
    public ICommand 签到按钮
    {
        get
        {
            return _签到按钮;
        }
        set
        {
            SetProperty<ICommand>(ref this._签到按钮, value, "签到按钮");
        }
    }
    public ICommand 开始战斗按钮
    {
        get
        {
            return _开始战斗按钮;
        }
        set
        {
            SetProperty<ICommand>(ref this._开始战斗按钮, value, "开始战斗按钮");
        }
    }
    public ICommand 扫荡按钮
    {
        get
        {
            return _扫荡按钮;
        }
        set
        {
            SetProperty<ICommand>(ref this._扫荡按钮, value, "扫荡按钮");
        }
    }
    public ICommand 停止战斗按钮
    {
        get
        {
            return _停止战斗按钮;
        }
        set
        {
            SetProperty<ICommand>(ref this._停止战斗按钮, value, "停止战斗按钮");
        }
    }

    #region Item

    public class BattleItemBuffViewModel : BindableObject//战斗伙伴 UI上的Buff数据
    {
        private string _buffName;

        public string BuffName
        {
            get
            {
                return _buffName;
            }
            set
            {
                SetProperty<string>(ref this._buffName, value, "BuffName");
            }
        }
    }

    /// <summary>
    /// CenterRectTransform and RectTransform have plain setters without SetProperty, unlike the
    /// other members, so assigning them raises no binding update.
    /// </summary>
    public class BattleItemViewModel : BindableObject//战斗伙伴
    {
        public BattleUnitId Id;
        private string _unitName;
        private int _level;
        private string _境界;
        private int _hpMax;
        private int _hp;
        private float _hpBar;
        private string _sprite;
        private bool _isReady;
        private RectTransform _centerRectTransform;
        private RectTransform _rectTransform;

        public string UnitName
        {
            get
            {
                return _unitName;
            }
            set
            {
                SetProperty<string>(ref this._unitName, value, "UnitName");
            }
        }
        public int Level
        {
            get
            {
                return _level;
            }
            set
            {
                SetProperty<int>(ref this._level, value, "Level");
            }
        }

        public string 境界
        {
            get
            {
                return _境界;
            }
            set
            {
                SetProperty<string>(ref this._境界, value, "境界");
            }
        }
        public int HpMax
        {
            get
            {
                return _hpMax;
            }
            set
            {
                SetProperty<int>(ref this._hpMax, value, "HpMax");
            }
        }
        public int Hp
        {
            get
            {
                return _hp;
            }
            set
            {
                SetProperty<int>(ref this._hp, value, "Hp");
            }
        }

        public float HpBar
        {
            get
            {
                return _hpBar;
            }
            set
            {
                SetProperty<float>(ref this._hpBar, value, "HpBar");
            }
        }

        public string Sprite
        {
            get
            {
                return _sprite;
            }
            set
            {
                SetProperty<string>(ref this._sprite, value, "Sprite");
            }
        }

        public bool IsReady
        {
            get
            {
                return _isReady;
            }
            set
            {
                SetProperty<bool>(ref this._isReady, value, "IsReady");
            }
        }
        public RectTransform CenterRectTransform
        {
            get
            {
                return _centerRectTransform;
            }
            set
            {
                _centerRectTransform = value;
            }
        }
        public RectTransform RectTransform
        {
            get
            {
                return _rectTransform;
            }
            set
            {
                _rectTransform = value;
            }
        }
        public ObservableList<BattleItemBuffViewModel> Buffs { get; set; } = new ObservableList<BattleItemBuffViewModel>();
    }
    

    public class MessageItemViewModel : BindableObject//战斗文本
    {
        private string _message;

        public string Message
        {
            get
            {
                return _message;
            }
            set
            {
                SetProperty<string>(ref this._message, value, "Message");
            }
        }
    }
    #endregion
    /// <summary>
    /// The bound MessageList is not trimmed here; only the static MessageCache is capped.
    /// </summary>
    public void AddMessage(string message)
    {
        MessageList.Add(new MessageItemViewModel {Message=message });
        StartCoroutine(ScrollDown());
        int allNumber = 500;
        // Example: with 501 entries, removeTimes is 1 and the loop removes 2, leaving 499. The add
        // then brings the cache back to 500.
        if (MessageCache.Count> allNumber)
        {
            int removeTimes = MessageCache.Count - allNumber;
            for (int i = 0; i <= removeTimes; i++)
            {
                MessageCache.RemoveAt(0);
            }
        }
        MessageCache.Add(message);

        // Each line is also pushed to the home view's static AddMessage, so both screens receive
        // the same log.
        修真_首页视图.AddMessage(message);
    }
    public ScrollRect MessageScrollView
    {
        get
        {
            return messageScrollView;
        }
        set
        {
            messageScrollView = value;
        }
    }
    /// <summary>
    /// The same end-of-frame scroll as in the report view, so the newest line is visible once laid
    /// out.
    /// </summary>
    IEnumerator ScrollDown()
    {
        yield return new WaitForEndOfFrame();
        if (MessageScrollView != null)
        {
            MessageScrollView.verticalNormalizedPosition = 0;
        }
    }


    #region 战利品

    public class 掉落物品视图 : BindableObject
    {
        private string _掉落物品图片;
        private string _掉落物品名字;
        public string 掉落物品图片
        {
            get
            {
                return _掉落物品图片;
            }
            set
            {
                SetProperty<string>(ref this._掉落物品图片, value, "掉落物品图片");
            }
        }
        public string 掉落物品名字
        {
            get
            {
                return _掉落物品名字;
            }
            set
            {
                SetProperty<string>(ref this._掉落物品名字, value, "掉落物品名字");
            }
        }
    }
    public class 宝箱物品视图 : BindableObject
    {
        private ICommand _按钮;
        private QualityTypeCode _品质;
        public ICommand 按钮
        {
            get
            {
                return _按钮;
            }
            set
            {
                SetProperty<ICommand>(ref this._按钮, value, "按钮");
            }
        }
        public QualityTypeCode 品质
        {
            get
            {
                return _品质;
            }
            set
            {
                SetProperty<QualityTypeCode>(ref this._品质, value, "品质");
            }
        }
    }

    public ObservableList<掉落物品视图> 掉落物品列表 { get; } = new ObservableList<掉落物品视图>();

    public ObservableList<宝箱物品视图> 宝箱物品列表 { get; } = new ObservableList<宝箱物品视图>();

    #endregion

    #region 闯塔

    /// <summary>
    /// One floor slot on the tower screen. 刷新全部楼层 rewrites its floor number and visibility flags.
    /// </summary>
    public class 爬楼视图 : BindableObject
    {
        private ICommand _继续战斗按钮;
        private int _层数;
        private bool _是否显示该层;
        private bool _是否显示继续按钮;
        private bool _是否显示战斗图标;

        public ICommand 继续战斗按钮
        {
            get
            {
                return _继续战斗按钮;
            }
            set
            {
                SetProperty<ICommand>(ref this._继续战斗按钮, value, "继续战斗按钮");
            }
        }
        public int 层数
        {
            get
            {
                return _层数;
            }
            set
            {
                SetProperty<int>(ref this._层数, value, "层数");
            }
        }
        public bool 是否显示该层
        {
            get
            {
                return _是否显示该层;
            }
            set
            {
                SetProperty<bool>(ref this._是否显示该层, value, "是否显示该层");
            }
        }
        public bool 是否显示继续按钮
        {
            get
            {
                return _是否显示继续按钮;
            }
            set
            {
                SetProperty<bool>(ref this._是否显示继续按钮, value, "是否显示继续按钮");
            }
        }
        public bool 是否显示战斗图标
        {
            get
            {
                return _是否显示战斗图标;
            }
            set
            {
                SetProperty<bool>(ref this._是否显示战斗图标, value, "是否显示战斗图标");
            }
        }
    }


    /// <summary>
    /// OnStart fills this list with 第一层 through 第十层 in that order, and a slot's index decides which
    /// floor it shows.
    /// </summary>
    List<爬楼视图> 全部楼层 = new List<爬楼视图>();
    public 爬楼视图 第一层 { get; set; } = new 爬楼视图();

    public 爬楼视图 第二层 { get; set; } = new 爬楼视图();

    public 爬楼视图 第三层 { get; set; } = new 爬楼视图();

    public 爬楼视图 第四层 { get; set; } = new 爬楼视图();

    public 爬楼视图 第五层 { get; set; } = new 爬楼视图();

    public 爬楼视图 第六层 { get; set; } = new 爬楼视图();

    public 爬楼视图 第七层 { get; set; } = new 爬楼视图();

    public 爬楼视图 第八层 { get; set; } = new 爬楼视图();

    public 爬楼视图 第九层 { get; set; } = new 爬楼视图();

    public 爬楼视图 第十层 { get; set; } = new 爬楼视图();
    #endregion
}
