/*
 * Drives the alchemist screen. A tab click sends a recipe-list request with a page code, and the
 * server's reply rebuilds the bound recipe rows; per-recipe status pushes then update single rows
 * in place. Each row's buttons send brew or collect requests carrying its Id. While the flow's
 * active node is the alchemist node, LateUpdate counts down brewing rows every frame and formats
 * their time labels; when a countdown expires, it marks the row finished and tells the server
 * once. Listeners are added in OnEnable and removed in OnDisable, so server events reach the view
 * only while it is enabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Doozy.Runtime.Nody;
using ExitGames.Client.Photon;
using Hope.Common.Code;
using Peppermint.DataBinding;
using UnityEngine;
using static NetworkFactory;
using Time = UnityEngine.Time;

public class 修真_炼丹师视图 : BaseViewModel<修真_炼丹师视图>
{
    /// <summary>
    /// Looked up once in Awake by the name "修真". It stays null if no controller has that name, and
    /// then LateUpdate never counts down.
    /// </summary>
    Doozy.Runtime.Nody.FlowController flow; //流程控制器
    /// <summary>
    /// Set to true on the first frame the flow has an active node and never reset, so later frames
    /// go straight to the node-name check.
    /// </summary>
    bool isFlowReady = false; //流程准备就绪

    /// <summary>
    /// Arrives from the server as a byte in parameter 2 of both list items and status pushes. Only
    /// 炼制中 rows are counted down in LateUpdate, and reaching zero moves them to 炼制完成.
    /// </summary>
    public enum 丹药状态 : byte
    {
        未获得 = 0,
        已获得 = 1,
        炼制中 = 2,
        炼制完成 = 3
    }


    private void OnEnable()
    {
        NetworkFactory.AddSubEventListener(SubEventCode.洪荒_炼丹炉_丹方列表, On丹方列表);
        NetworkFactory.AddSubEventListener(SubEventCode.修真_炼丹炉_刷新丹方状态, On修真_炼丹炉_刷新丹方状态);
    }

    private void OnDisable()
    {
        NetworkFactory.RemoveSubEventListener(SubEventCode.洪荒_炼丹炉_丹方列表, On丹方列表);
        NetworkFactory.RemoveSubEventListener(SubEventCode.修真_炼丹炉_刷新丹方状态, On修真_炼丹炉_刷新丹方状态);
    }

    /// <summary>
    /// Applies a server push for one recipe by finding the row with the same Id and overwriting its
    /// state and seconds left. An Id not in the current list is ignored. The label is not touched
    /// here; LateUpdate reformats it on the next frame if the state is 炼制中.
    /// </summary>
    private void On修真_炼丹炉_刷新丹方状态(EventData response)
    {
        GameUtils.TryReadDic(response.Parameters, 1,
            out int id); //1: 丹方Id 
        GameUtils.TryReadDic(response.Parameters, 2,
            out 丹药状态 状态); //2: 丹药状态 
        GameUtils.TryReadDic(response.Parameters, 3,
            out float 剩余时间); //3: 剩余时间
        var vm = 丹药物品列表.FirstOrDefault(p => p.Id == id);
        if (vm != null)
        {
            vm.状态 = 状态;
            vm.RemainSecond = 剩余时间;
        }
    }

    /// <summary>
    /// Name of the flow node on which the countdown runs, compared with the active node's nodeName
    /// in LateUpdate.
    /// </summary>
    private string nodeName = "炼丹师";

    /// <summary>
    /// Rebuilds the rows from a server reply. The list is cleared first, so a reply without
    /// parameter 1 leaves it empty. Parameter 1 holds one byte-keyed dictionary per recipe.
    /// </summary>
    private void On丹方列表(EventData response)
    {
        丹药物品列表.Clear();
        if (GameUtils.TryReadDic(response.Parameters, 1,
                out System.Collections.IList list))
        {
            foreach (Dictionary<byte, object> dic in list)
            {
                GameUtils.TryReadDic(dic, 1, out int id); // 丹方Id  
                GameUtils.TryReadDic(dic, 2, out 丹药状态 丹药状态); // 状态 
                GameUtils.TryReadDic(dic, 3, out float 剩余时间); // 时间   
                GameUtils.TryReadDic(dic, 4, out string 丹药名); // 丹药名
                GameUtils.TryReadDic(dic, 5, out string 扩展字段);

                var vm = new 丹药物品视图();
                vm.Id = id;
                vm.RemainSecond = 剩余时间;
                vm.丹药名 = 丹药名;
                vm.状态 = 丹药状态;
                // Each lambda captures its own vm, so a click sends the Id of the row the button
                // belongs to.
                vm.炼制按钮 = new DelegateCommand(() => { 点击炼制按钮(vm); });
                vm.领取按钮 = new DelegateCommand(() => { 点击领取按钮(vm); });
                丹药物品列表.Add(vm);
            }
        }

        // Read from the top-level reply after the item loop, so the furnace level updates even
        // when parameter 1 is missing.
        GameUtils.TryReadDic(response.Parameters, 2,
            out int 当前炼丹炉等级); // 2: 当前炼丹炉等级
        GameUtils.TryReadDic(response.Parameters, 3,
            out int 炼丹师等级); // 3: 炼丹师等级  
        炼丹炉等级 = 当前炼丹炉等级;
    }

    /// <summary>
    /// Bound row for one recipe. Id and RemainSecond are plain fields with no change notification;
    /// the UI sees time only through the 剩余时间 string that LateUpdate writes as hh:mm:ss.
    /// </summary>
    public class 丹药物品视图 : BindableObject
    {
        public float RemainSecond;
        public int Id;
        private string _剩余时间;

        public string 剩余时间
        {
            get => _剩余时间;
            set => SetProperty(ref _剩余时间, value);
        }


        private ICommand _炼制按钮;

        public ICommand 炼制按钮
        {
            get => _炼制按钮;
            set => SetProperty(ref _炼制按钮, value);
        }


        private ICommand _领取按钮;


        public ICommand 领取按钮
        {
            get => _领取按钮;
            set => SetProperty(ref _领取按钮, value);
        }

        private string _丹药名;

        public string 丹药名
        {
            get => _丹药名;
            set => SetProperty(ref _丹药名, value);
        }

        private 丹药状态 _状态;

        public 丹药状态 状态
        {
            get => _状态;
            set => SetProperty(ref _状态, value);
        }
    }


    /// <summary>
    /// Rows bound to the recipe list. On丹方列表 replaces them all, while status pushes and LateUpdate
    /// edit them in place.
    /// </summary>
    public ObservableList<丹药物品视图> 丹药物品列表 { get; } = new();

    /// <summary>
    /// Asks the server to hand over this row's pill. The row's state stays as it is until a later
    /// push or list reply changes it.
    /// </summary>
    private void 点击领取按钮(丹药物品视图 vm)
    {
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_炼丹炉_领取仙丹,
            vm.Id);
    }


    /// <summary>
    /// Asks the server to start brewing this row's recipe. The local countdown begins only once a
    /// push or list reply sets the state to 炼制中 with a time.
    /// </summary>
    private void 点击炼制按钮(丹药物品视图 vm)
    {
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_炼丹炉_开始制作,
            vm.Id);
    }

    private ICommand _已服丹药按钮;

    public ICommand 已服丹药按钮
    {
        get => _已服丹药按钮;
        set => SetProperty(ref _已服丹药按钮, value);
    }

    private ICommand _页面1按钮;

    public ICommand 页面1按钮
    {
        get => _页面1按钮;
        set => SetProperty(ref _页面1按钮, value);
    }


    private ICommand _页面2按钮;

    public ICommand 页面2按钮
    {
        get => _页面2按钮;
        set => SetProperty(ref _页面2按钮, value);
    }


    private ICommand _页面3按钮;

    public ICommand 页面3按钮
    {
        get => _页面3按钮;
        set => SetProperty(ref _页面3按钮, value);
    }

    private ICommand _页面4按钮;


    public ICommand 页面4按钮
    {
        get => _页面4按钮;
        set => SetProperty(ref _页面4按钮, value);
    }

    private ICommand _页面5按钮;

    public ICommand 页面5按钮
    {
        get => _页面5按钮;
        set => SetProperty(ref _页面5按钮, value);
    }

    private ICommand _页面6按钮;


    public ICommand 页面6按钮
    {
        get => _页面6按钮;
        set => SetProperty(ref _页面6按钮, value);
    }

    private ICommand _页面7按钮;


    public ICommand 页面7按钮
    {
        get => _页面7按钮;
        set => SetProperty(ref _页面7按钮, value);
    }

    private ICommand _页面8按钮;


    public ICommand 页面8按钮
    {
        get => _页面8按钮;
        set => SetProperty(ref _页面8按钮, value);
    }

    /// <summary>
    /// Records the selected tab, then requests that tab's recipe list. Tabs 1 to 8 map to page
    /// codes 11 to 18, so 页面3 sends 13, and any other value falls back to 11. The reply arrives
    /// through On丹方列表.
    /// </summary>
    private void 点击页面切换(PageTab t)
    {
        当前页面 = t;

        switch (t)
        {
            case PageTab.页面1: //默认选项
                NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_炼丹炉_丹方列表, (byte)11);
                break;
            case PageTab.页面2:
                NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_炼丹炉_丹方列表, (byte)12);
                break;
            case PageTab.页面3:
                NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_炼丹炉_丹方列表, (byte)13);
                break;
            case PageTab.页面4:
                NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_炼丹炉_丹方列表, (byte)14);
                break;
            case PageTab.页面5:
                NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_炼丹炉_丹方列表, (byte)15);
                break;
            case PageTab.页面6:
                NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_炼丹炉_丹方列表, (byte)16);
                break;
            case PageTab.页面7:
                NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_炼丹炉_丹方列表, (byte)17);
                break;
            case PageTab.页面8:
                NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_炼丹炉_丹方列表, (byte)18);
                break;
            default:
                NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_炼丹炉_丹方列表, (byte)11);
                break;
        }
    }

    private ICommand _升级按钮;

    public ICommand 升级按钮
    {
        get => _升级按钮;
        set => SetProperty(ref _升级按钮, value);
    }

    /// <summary>
    /// Creates each command once. Setting 当前页面 here only marks tab 1 as selected and sends nothing;
    /// the first list request comes from OnShowStart.
    /// </summary>
    protected override void OnStart()
    {
        页面1按钮 = new DelegateCommand(() =>
        {
            点击页面切换(PageTab.页面1);
        });
        页面2按钮 = new DelegateCommand(() =>
        {
            点击页面切换(PageTab.页面2);
        });
        页面3按钮 = new DelegateCommand(() =>
        {
            点击页面切换(PageTab.页面3);
        });
        页面4按钮 = new DelegateCommand(() =>
        {
            点击页面切换(PageTab.页面4);
        });
        页面5按钮 = new DelegateCommand(() =>
        {
            点击页面切换(PageTab.页面5);
        });
        页面6按钮 = new DelegateCommand(() =>
        {
            点击页面切换(PageTab.页面6);
        });
        页面7按钮 = new DelegateCommand(() =>
        {
            点击页面切换(PageTab.页面7);
        });
        页面8按钮 = new DelegateCommand(() =>
        {
            点击页面切换(PageTab.页面8);
        });
        当前页面 = PageTab.页面1;

        已服丹药按钮 = new DelegateCommand(() =>
        {
            点击已服丹药按钮();
        });
        升级按钮 = new DelegateCommand(() =>
        {
            点击升级按钮();
        });
    }

    protected override void Awake()
    {
        base.Awake();
        flow = FlowControllerManager.Instance.ControllerList.FirstOrDefault(p => p.name.Equals("修真"));
    }


    /// <summary>
    /// Counts down only while the flow's active node is the alchemist node, so time spent on other
    /// nodes is not subtracted here.
    /// </summary>
    private void LateUpdate()
    {
        if (!isFlowReady && flow != null && flow.flow != null
            && flow.flow.activeNode != null)
            isFlowReady = true;

        if (isFlowReady)
        {
            if (flow.flow.activeNode.nodeName == nodeName)
                foreach (var vm in 丹药物品列表)
                    if (vm.状态 == 丹药状态.炼制中)
                    {
                        if (vm.RemainSecond > 0)
                        {
                            // Time.deltaTime is the number of seconds since the previous frame, so
                            // at 60 frames per second about 0.0167 is subtracted each frame.
                            vm.RemainSecond -= Time.deltaTime;
                            // Rounds up so the label shows 00:00:01 until the time is fully gone,
                            // e.g. 0.3 s left shows 00:00:01, and 3700 s shows 01:01:40.
                            vm.剩余时间 = TimeSpan.FromSeconds(Math.Ceiling(vm.RemainSecond)).ToString(@"hh\:mm\:ss");
                        }
                        else
                        {
                            // Changing the state takes the row out of the 炼制中 check, so the
                            // completion request goes out once per countdown rather than every
                            // frame.
                            vm.状态 = 丹药状态.炼制完成;
                            NetworkFactory.SendOperationEvent(OperationEventCode.修真_炼丹炉_完成炼制,
                                vm.Id);
                        }
                    }
        }
    }

    /// <summary>
    /// Every time the screen is shown it goes back to the default tab 1, recipe page 11.
    /// </summary>
    public override void OnShowStart()
    {
        点击页面切换(PageTab.页面1);
    }

    public void OnHide()
    {
    }

    private int _炼丹炉等级;

    /// <summary>
    /// Bound furnace level, written from parameter 2 of each recipe-list reply.
    /// </summary>
    public int 炼丹炉等级
    {
        get => _炼丹炉等级;
        set => SetProperty(ref _炼丹炉等级, value);
    }

    /// <summary>
    /// Sends an upgrade request with no arguments. The displayed level changes only when a later
    /// list reply carries a new value.
    /// </summary>
    private void 点击升级按钮()
    {
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_炼丹炉_升级);
    }

    /// <summary>
    /// Sends a request with no arguments; nothing in this class handles a reply to it.
    /// </summary>
    private void 点击已服丹药按钮()
    {
        NetworkFactory.SendOperationEvent(OperationEventCode.修真_已服丹药);
    }

    private PageTab _当前页面;

    /// <summary>
    /// Set on every tab click before the request goes out, so it changes even if no reply arrives.
    /// </summary>
    public PageTab 当前页面
    {
        get => _当前页面;
        set => SetProperty(ref _当前页面, value);
    }
}
