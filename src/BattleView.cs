/*
 * Drives the battle screen: it keeps observable lists of red-side units, blue-side units and log
 * messages, plus the current monster, dungeon and master id, for data binding, and turns its
 * button commands into server operations. While the component is enabled it listens for two
 * events: the battle-preparation sub-event, which fills MasterId and the monster fields, and the
 * battle-message event, which appends a log line. Every send command passes MasterId, so each one
 * acts on whatever the last preparation event delivered, or on 0 before any has arrived. Each
 * message goes both to the bound MessageList and to a static cache shared across instances.
 */
using Doozy.Runtime.UIManager.Components;
using Doozy.Runtime.UIManager.Containers;
using ExitGames.Client.Photon;
using Hope.Common.Code;
using Peppermint.DataBinding;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 战斗界面
/// </summary>
public class 战斗视图 : BaseViewModel<战斗视图>
{
    public short 模拟战斗ID = 0;
    [SerializeField]
    private ScrollRect messageScrollView = null;
    /// <summary>
    /// Exposes the serialized scroll rect so ScrollDown can move the log view; when it is null the
    /// scroll step is simply skipped.
    /// </summary>
    public ScrollRect MessageScrollView { get => messageScrollView; set => messageScrollView = value; }

    public ObservableList<BattleItemViewModel> RedList { get; set; } = new ();

    public ObservableList<BattleItemViewModel> BlueList { get; set; } = new ();

    public ObservableList<MessageItemViewModel> MessageList { get; set; } = new ();

    /// <summary>
    /// Server-side id of the current battle target. Only the preparation handler sets it, and every
    /// send command below passes it, so it stays 0 until a preparation event arrives.
    /// </summary>
    public short MasterId = 0;

    public class MessageItemViewModel : BindableObject
    {
        private string _message;
        public string Message
        {
            get => _message;
            set => SetProperty(ref _message, value);
        }
    }

    /// <summary>
    /// Subscribes here and unsubscribes in OnDisable with the same delegates, so a disabled view
    /// stops receiving network callbacks; keep the two methods paired when adding listeners.
    /// </summary>
    private void OnEnable()
    {
        NetworkFactory.AddSubEventListener(SubEventCode.洪荒_战斗准备, On洪荒_战斗准备);
        NetworkFactory.AddEventListener(EventCode.OpenBattleMessagePop, OnOpenBattleMessagePop);
    }
    private void OnDisable()
    {
        NetworkFactory.RemoveSubEventListener(SubEventCode.洪荒_战斗准备, On洪荒_战斗准备);
        NetworkFactory.RemoveEventListener(EventCode.OpenBattleMessagePop, OnOpenBattleMessagePop);
    }
    private void OnOpenBattleMessagePop(EventData response)
    {
        string message;
        // The success flag is ignored, so AddMessage runs even when the string parameter is
        // absent, using whatever value the out variable holds.
        GameUtils.TryReadDic(response.Parameters, (byte)ParameterCode.String, out message);
        AddMessage(message);
    }
    public override void OnShowStart()
    {
        // The bottom button bar may not exist yet, hence the null check; when it does exist,
        // showing the battle view switches its tab to 页面2.
        if (底部按钮组视图.Instance != null)
        {
            底部按钮组视图.Instance.页面 = PageTab.页面2;

        }
    }
    private void On洪荒_战斗准备(EventData response)
    {
        // Each read ignores its success flag, so a missing key still overwrites the matching
        // property with the out value; setting the bound properties one by one raises a separate
        // change notification for each.
        GameUtils.TryReadDic(response.Parameters, (byte)ParameterCode.MasterId, out short masterId);
        GameUtils.TryReadDic(response.Parameters, (byte)ParameterCode.怪物名字, out string 怪物名字);
        GameUtils.TryReadDic(response.Parameters, (byte)ParameterCode.副本名字, out string 副本名字);
        GameUtils.TryReadDic(response.Parameters, (byte)ParameterCode.怪物等级, out int 怪物等级);
        GameUtils.TryReadDic(response.Parameters, (byte)ParameterCode.连续战斗中, out bool 连续战斗中);
        GameUtils.TryReadDic(response.Parameters, (byte)ParameterCode.挑战, out bool 挑战);
        this.挑战 = 挑战;
        MasterId = masterId;
        this.怪物名字 = 怪物名字;
        this.怪物等级 = 怪物等级;
        this.副本名字 = 副本名字;
        this.连续战斗中 = 连续战斗中;
        Debug.LogFormat("MasterIdMasterIdMasterIdMasterIdMasterId=" + MasterId);
    }
    private void OnSignal(Doozy.Runtime.Signals.Signal signal)
    {
        Debug.LogFormat("OnSignal here");
    }
    private void On关闭按钮()
    {
    }
    public class BattleItemBuffViewModel : BindableObject
    {
        private string _buffName;
        public string BuffName
        {
            get => _buffName;
            set => SetProperty(ref _buffName, value);
        }
    }

    public class BattleItemViewModel : BindableObject
    {
        /// <summary>
        /// A plain field rather than a notifying property, so changing Id after binding raises no
        /// change notification.
        /// </summary>
        public BattleUnitId Id;
        private string _unitName;
        private int _level;
        private int _hpMax;
        private int _hp;
        private float _hpBar;
        private string _sprite;
        private bool _isReady;
        private RectTransform _centerRectTransform;
        private RectTransform _rectTransform;
        public ObservableList<BattleItemBuffViewModel> Buffs { get; set; } = new ObservableList<BattleItemBuffViewModel>();

        public string UnitName
        {
            get => _unitName;
            set => SetProperty(ref _unitName, value);
        }

        public int Level
        {
            get => _level;
            set => SetProperty(ref _level, value);
        }

        public int HpMax
        {
            get => _hpMax;
            set => SetProperty(ref _hpMax, value);
        }

        public int Hp
        {
            get => _hp;
            set => SetProperty(ref _hp, value);
        }

        public float HpBar
        {
            get => _hpBar;
            set => SetProperty(ref _hpBar, value);
        }

        public string Sprite
        {
            get => _sprite;
            set => SetProperty(ref _sprite, value);
        }

        public bool IsReady
        {
            get => _isReady;
            set => SetProperty(ref _isReady, value);
        }

        /// <summary>
        /// These two transforms bypass SetProperty and raise no notification; they only store the
        /// references.
        /// </summary>
        public RectTransform CenterRectTransform { get => _centerRectTransform; set => _centerRectTransform = value; }
        public RectTransform RectTransform { get => _rectTransform; set => _rectTransform = value; }
    }

    /// <summary>
    /// Static, so the message history outlives any single view instance and is shared by all of
    /// them.
    /// </summary>
    public static List<string> MessageCache = new();

    /// <summary>
    /// Clears the three bound lists on the singleton instance. Only when the home view is visible
    /// does it also ask the server to prepare a battle with id 0; otherwise the lists are cleared
    /// and no request is sent.
    /// </summary>
    public void OnBattleStart()
    {
        BaseViewModel<战斗视图>.Instance.RedList.Clear();
        BaseViewModel<战斗视图>.Instance.BlueList.Clear();
        BaseViewModel<战斗视图>.Instance.MessageList.Clear();
        if (BaseViewModel<首页视图>.Instance.HomeView.isVisible)
        {
            short id = 0;
            NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_战斗准备, id);
        }
    }
    public string 怪物名字
    {
        get => _怪物名字;
        set => SetProperty(ref _怪物名字, value);
    }

    public bool 挑战
    {
        get => _挑战;
        set => SetProperty(ref _挑战, value);
    }

    public string 副本名字
    {
        get => _副本名字;
        set => SetProperty(ref _副本名字, value);
    }

    public int 怪物等级
    {
        get => _怪物等级;
        set => SetProperty(ref _怪物等级, value);
    }

    public bool 连续战斗中
    {
        get => _连续战斗中;
        set => SetProperty(ref _连续战斗中, value);
    }

    public ICommand 广告按钮
    {
        get => _广告按钮;
        set => SetProperty(ref _广告按钮, value);
    }

    public ICommand 签到按钮
    {
        get => _签到按钮;
        set => SetProperty(ref _签到按钮, value);
    }

    public ICommand 开始战斗按钮
    {
        get => _开始战斗按钮;
        set => SetProperty(ref _开始战斗按钮, value);
    }

    public ICommand 扫荡按钮
    {
        get => _扫荡按钮;
        set => SetProperty(ref _扫荡按钮, value);
    }

    public ICommand 停止战斗按钮
    {
        get => _停止战斗按钮;
        set => SetProperty(ref _停止战斗按钮, value);
    }

    private string _怪物名字;
    private bool _挑战;
    private string _副本名字;
    private int _怪物等级;
    private bool _连续战斗中;

    private ICommand _广告按钮;

    private void 点击签到按钮()
    {
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_怪物签到, MasterId);
    }

    private void 点击广告按钮()
    {
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_怪物广告, MasterId);
    }

    private void 点击开停止战斗按钮()
    {
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_停止战斗, MasterId);
    }

    private void 点击开始战斗按钮()
    {
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_开始战斗, MasterId);
    }

    private void 点击扫荡按钮()
    {
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_挑战_扫荡, MasterId);
    }

    private ICommand _签到按钮;
    private ICommand _开始战斗按钮;
    private ICommand _扫荡按钮;
    private ICommand _停止战斗按钮;

    /// <summary>
    /// The commands bind instance methods, so they are created here; until OnStart runs, the
    /// command properties are null.
    /// </summary>
    protected override void OnStart()
    {
        开始战斗按钮 = new DelegateCommand(点击开始战斗按钮);
        停止战斗按钮 = new DelegateCommand(点击开停止战斗按钮);
        广告按钮 = new DelegateCommand(点击广告按钮);
        签到按钮 = new DelegateCommand(点击签到按钮);
        关闭按钮 = new DelegateCommand(On关闭按钮);
        扫荡按钮 = new DelegateCommand(点击扫荡按钮);
    }

    public void AddMessage(string message)
    {
        // The bound list grows with every call; only the static cache below is trimmed.
        MessageList.Add(new MessageItemViewModel { Message = message });
        StartCoroutine(ScrollDown());
        int MAX_LINES = 500;
        // Count is re-read on each pass while i rises, so the loop removes fewer items than the
        // initial excess. At 501 entries it removes one (0 <= 1 holds, then 1 <= 0 fails), and the
        // add below brings the cache back to 501, which is the steady size.
        if (MessageCache.Count > MAX_LINES)
        {
            for (int i = 0; i <= MessageCache.Count - MAX_LINES; i++)
                MessageCache.RemoveAt(0);
        }
        MessageCache.Add(message);
    }

    private IEnumerator ScrollDown()
    {
        // Waits for the end of the frame so the layout has taken in the newly added item before
        // jumping; a vertical normalized position of 0 is the bottom of a ScrollRect.
        yield return new WaitForEndOfFrame();
        if (MessageScrollView != null)
        {
            MessageScrollView.verticalNormalizedPosition = 0f;
        }
    }
}
