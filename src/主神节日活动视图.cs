/*
 * Drives a festival activity panel with five tabs. Selecting a tab, or showing the view, sends a
 * 节日活动_请求面板详情 request carrying the tab number as a byte. The reply, received through the listener
 * added in OnEnable, fills the header fields and rebuilds 主神活动列表. Each list entry gets its own
 * command that sends 节日活动_领取物品 with that entry's ItemId. 当前页面 is the shared state: the tab
 * commands set it, and OnShowStart resends the request for whatever tab it holds.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using ExitGames.Client.Photon;
using Opsive.UltimateInventorySystem.Equipping;
using Peppermint.DataBinding;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class 主神节日活动视图: BaseViewModel<主神节日活动视图>
{
    public ObservableList<主神活动视图> 主神活动列表 { get; } = new ObservableList<主神活动视图>();

    /// <summary>
    /// One gift row in 主神活动列表. ItemId is a plain field read only by 点击按钮 to identify the row to the
    /// server; the other members are properties with SetProperty setters.
    /// </summary>
    public class 主神活动视图: BindableObject
    {
        public byte ItemId;
        private ICommand _按钮;
        private string _礼包名字;
        private string _礼包内容;
        private string _礼包积分;
        private string _按钮名字;
        private bool _已领取;

        public ICommand 按钮
        {
            get => _按钮;
            set => SetProperty(ref _按钮, value);
        }

        public string 礼包名字
        {
            get => _礼包名字;
            set => SetProperty(ref _礼包名字, value);
        }

        public string 礼包内容
        {
            get => _礼包内容;
            set => SetProperty(ref _礼包内容, value);
        }

        public string 礼包积分
        {
            get => _礼包积分;
            set => SetProperty(ref _礼包积分, value);
        }

        public string 按钮名字
        {
            get => _按钮名字;
            set => SetProperty(ref _按钮名字, value);
        }

        public bool 已领取
        {
            get => _已领取;
            set => SetProperty(ref _已领取, value);
        }
    }

    private byte activityId;
    
    
    private void OnEnable()
    {
        NetworkFactory.AddSubEventListener(Hope.Common.Code.SubEventCode.节日活动_面板详情, On节日活动_面板详情);
    }
    private void OnDisable()
    {
        NetworkFactory.RemoveSubEventListener(Hope.Common.Code.SubEventCode.节日活动_面板详情, On节日活动_面板详情);
    }

    /// <summary>
    /// Header values come from keys 1 to 6 and the list from key 10. Each list element must be a
    /// Dictionary&lt;byte,object&gt;, or the cast in the foreach throws. The two dates are
    /// formatted as a four-digit year, then a two-digit month and day, each followed by the 年, 月 or
    /// 日 character.
    /// </summary>
    private void On节日活动_面板详情(EventData response)
    {
        GameUtils.TryReadDic(response.Parameters,GameManager.Parameter1, out activityId);
        GameUtils.TryReadDic(response.Parameters,GameManager.Parameter2, out string title);
        GameUtils.TryReadDic(response.Parameters,GameManager.Parameter3, out string desc);
        GameUtils.TryReadDic(response.Parameters,GameManager.Parameter4, out System.DateTime startTime);
        GameUtils.TryReadDic(response.Parameters,GameManager.Parameter5, out System.DateTime endTime);
        GameUtils.TryReadDic(response.Parameters,GameManager.Parameter6, out int point);
        
        活动标题 = title;
        活动说明 = desc;
        开始时间 = startTime.ToString("yyyy年MM月dd日");
        结束时间 = endTime.ToString("yyyy年MM月dd日");
        节日积分 = point;
        
        // The old rows are dropped before the new list is read, so rows from the previous tab
        // never mix with the current one.
        主神活动列表.Clear();
        GameUtils.TryReadDic(response.Parameters, GameManager.Parameter10, out IList list);
        foreach (Dictionary<byte,object> d in list)
        {
            GameUtils.TryReadDic(d,GameManager.Parameter1, out byte itemId);
            GameUtils.TryReadDic(d,GameManager.Parameter2, out string name);
            GameUtils.TryReadDic(d,GameManager.Parameter3, out string content);
            GameUtils.TryReadDic(d,GameManager.Parameter4, out string giftPoint);
            GameUtils.TryReadDic(d,GameManager.Parameter5, out string buttonName);
            GameUtils.TryReadDic(d,GameManager.Parameter6, out bool received);
            主神活动视图 vm = new 主神活动视图();
            vm.ItemId = itemId;
            vm.按钮名字 = buttonName;
            vm.礼包内容 = content;
            vm.礼包名字 = name;
            vm.礼包积分 = giftPoint;
            vm.已领取 = received;
            // vm is declared inside the loop, so each lambda captures its own row, and clicking a
            // button claims that row's ItemId rather than the last one added.
            vm.按钮 = new DelegateCommand(() => 点击按钮(vm));
            主神活动列表.Add(vm);
        }
    }

    private void 点击按钮(主神活动视图 vm)
    {
        NetworkFactory.SendOperationEvent(Hope.Common.Code.OperationEventCode.节日活动_领取物品, new object[]{vm.ItemId});
    }

    /// <summary>
    /// Each command is bound to a fixed tab here, and the starting tab is 页面1; no request is sent
    /// until a tab is clicked or the view is shown.
    /// </summary>
    protected override void OnStart()
    {
        节日积分 = 123456789;
        图片名字 = "节日美女";
        
        页面1按钮 = new DelegateCommand(() => 点击页面切换(PageTab.页面1));
        页面2按钮 = new DelegateCommand(() => 点击页面切换(PageTab.页面2));
        页面3按钮 = new DelegateCommand(() => 点击页面切换(PageTab.页面3));
        页面4按钮 = new DelegateCommand(() => 点击页面切换(PageTab.页面4));
        页面5按钮 = new DelegateCommand(() => 点击页面切换(PageTab.页面5));
        当前页面 = PageTab.页面1;
    }

    /// <summary>
    /// The tab is stored before the request is sent, so 当前页面 changes while the header and list keep
    /// the old data until the reply arrives. 页面1 to 页面5 map to bytes 1 to 5. Any other value falls
    /// through to the last line and requests page 1, while 当前页面 keeps the unmatched value.
    /// </summary>
    private void 点击页面切换(PageTab t)
    {
        当前页面 = t;

        if (t == PageTab.页面1)
        {
            NetworkFactory.SendOperationEvent(Hope.Common.Code.OperationEventCode.节日活动_请求面板详情, new object[]{(byte)1});
            return;
        }
        if (t == PageTab.页面2)
        {
            NetworkFactory.SendOperationEvent(Hope.Common.Code.OperationEventCode.节日活动_请求面板详情, new object[]{(byte)2});
            return;
        }
        if (t == PageTab.页面3)
        {
            NetworkFactory.SendOperationEvent(Hope.Common.Code.OperationEventCode.节日活动_请求面板详情, new object[]{(byte)3});
            return;
        }
        if (t == PageTab.页面4)
        {
            NetworkFactory.SendOperationEvent(Hope.Common.Code.OperationEventCode.节日活动_请求面板详情, new object[]{(byte)4});
            return;
        }
        if (t == PageTab.页面5)
        {
            NetworkFactory.SendOperationEvent(Hope.Common.Code.OperationEventCode.节日活动_请求面板详情, new object[]{(byte)5});
            return;
        }
        NetworkFactory.SendOperationEvent(Hope.Common.Code.OperationEventCode.节日活动_请求面板详情, new object[]{(byte)1});
    }


    private int _节日积分;
    public int 节日积分
    {
        get => _节日积分;
        set => SetProperty(ref _节日积分, value);
    }

    private ICommand _页面1按钮;
    private ICommand _页面2按钮;
    private ICommand _页面3按钮;
    private ICommand _页面4按钮;
    private ICommand _页面5按钮;

    public ICommand 页面1按钮
    {
        get => _页面1按钮;
        set => SetProperty(ref _页面1按钮, value);
    }

    public ICommand 页面2按钮
    {
        get => _页面2按钮;
        set => SetProperty(ref _页面2按钮, value);
    }

    public ICommand 页面3按钮
    {
        get => _页面3按钮;
        set => SetProperty(ref _页面3按钮, value);
    }

    public ICommand 页面4按钮
    {
        get => _页面4按钮;
        set => SetProperty(ref _页面4按钮, value);
    }

    public ICommand 页面5按钮
    {
        get => _页面5按钮;
        set => SetProperty(ref _页面5按钮, value);
    }


    private PageTab _当前页面;
    public PageTab 当前页面
    {
        get => _当前页面;
        set => SetProperty(ref _当前页面, value);
    }
    
    
    private string _活动标题;
    private string _活动说明;
    private string _开始时间;
    private string _结束时间;
    private string _图片名字;

    public string 活动标题
    {
        get => _活动标题;
        set => SetProperty(ref _活动标题, value);
    }

    public string 活动说明
    {
        get => _活动说明;
        set => SetProperty(ref _活动说明, value);
    }

    public string 开始时间
    {
        get => _开始时间;
        set => SetProperty(ref _开始时间, value);
    }

    public string 结束时间
    {
        get => _结束时间;
        set => SetProperty(ref _结束时间, value);
    }

    public string 图片名字
    {
        get => _图片名字;
        set => SetProperty(ref _图片名字, value);
    }

    /// <summary>
    /// Re-requests the tab held in 当前页面, so showing the view again reloads the last selected tab
    /// rather than page 1.
    /// </summary>
    public override void OnShowStart()
    {
        点击页面切换(当前页面);
    }
}
