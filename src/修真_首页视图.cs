/*
 * Drives the cultivation home screen as a bindable view model. While enabled, it listens for
 * server sub-events (cultivation init, character info, speed-up query, power ranking) and copies
 * their parameters into notifying properties. Its button commands send operation events. Init data
 * seeds two timers: _endSecond holds the remaining cultivation time and remainSecond counts down a
 * 5-second cycle. LateUpdate advances both only while cultivation is started and the 修真 flow's
 * active node is 修真首页; each time a cycle expires it sends another cultivation operation or stops.
 * AddMessage keeps the newest five system messages.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ExitGames.Client.Photon;
using Peppermint.DataBinding;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.UI;

public class 修真_首页视图 : BaseViewModel<修真_首页视图>
{
    /// <summary>
    /// Holds at most five entries, because AddMessage removes the oldest before adding when the
    /// count has reached five.
    /// </summary>
    public ObservableList<修真_战斗视图.MessageItemViewModel> 首页系统消息列表 { get; set; } = new ObservableList<修真_战斗视图.MessageItemViewModel>();
    
    /// <summary>
    /// Set true by OnShowStart and false by OnHide.
    /// </summary>
    private bool isShow;
    /// <summary>
    /// Remaining cultivation seconds, seeded from init key 6. LateUpdate decreases it and 更新剩余时间
    /// formats it. While it is above zero, a new cycle may start when the current one ends.
    /// </summary>
    private float _endSecond = 0;
    /// <summary>
    /// Found in Awake by name. LateUpdate reads its active node to decide whether either timer
    /// advances.
    /// </summary>
    private Doozy.Runtime.Nody.FlowController flow;

    /// <summary>
    /// Latches true once the flow, its graph and an active node all exist, so those null checks
    /// stop running after the first success.
    /// </summary>
    private bool isFlowReady = false;

    public ScrollRect MessageScrollView
    {
        get { return messageScrollView; }
        set
        {
            messageScrollView = value;
        }
    }
    private ScrollRect messageScrollView;

    /// <summary>
    /// Waits until the end of the frame so the newly added message is in the layout. It then sets
    /// the vertical normalized position to 0, which is the bottom of a ScrollRect. A null
    /// MessageScrollView skips the scroll.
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
    /// Returns silently when no instance exists. Example: with five messages already listed, the
    /// first is removed and the new one appended, leaving five. A scroll-down coroutine then runs
    /// on the instance.
    /// </summary>
    public static void AddMessage(string message)
    {
        if(Instance == null)
        {
            return;
        }
        if (Instance.首页系统消息列表.Count >= 5)
        {
            Instance.首页系统消息列表.RemoveAt(0);
        }
        var vm = new 修真_战斗视图.MessageItemViewModel();
        vm.Message = message;
        Instance.首页系统消息列表.Add(vm);
        Instance.StartCoroutine(Instance.ScrollDown());
        
    }

    //修炼加速按钮
    private ICommand _修炼加速按钮;
    public ICommand 修炼加速按钮
    {
        get { return _修炼加速按钮; }
        set { SetProperty(ref _修炼加速按钮, value); }
    }

    
    /// <summary>
    /// Becomes true when On初始化 reads a breakthrough cost of zero; a nonzero cost leaves it as it
    /// was.
    /// </summary>
    private bool _是否满级;
    public bool 是否满级
    {
        get { return _是否满级; }
        set
        {
            SetProperty(ref _是否满级, value);
        }
    }

    private long _渡劫消耗;
    public long 渡劫消耗
    {
        get { return _渡劫消耗; }
        set
        {
            SetProperty(ref _渡劫消耗, value);
        }
    }

    private ICommand _修炼按钮;
    private ICommand _渡劫按钮;

    public ICommand 修炼按钮
    {
        get { return _修炼按钮; }
        set { SetProperty(ref _修炼按钮, value); }
    }
        
    public ICommand 渡劫按钮
    {
        get { return _渡劫按钮; }
        set { SetProperty(ref _渡劫按钮, value); }
    }
    
    /// <summary>
    /// Fraction of the current cycle left, computed as remainSecond / duration and running from 1
    /// toward 0. On初始化 resets it to 0 when cultivation is not started.
    /// </summary>
    private float _进度条;
    public float 进度条
    {
        get { return _进度条; }
        set { SetProperty(ref _进度条, value); }
    }
    private string _进度条时间;
    public string 进度条时间
    {
        get { return _进度条时间; }
        set { SetProperty(ref _进度条时间, value); }
    }
    
    private long _当前修为;
    public long 当前修为
    {
        get { return _当前修为; }
        set { SetProperty(ref _当前修为, value); }
    }
    private int _增加经验值;
    public int 增加经验值
    {
        get { return _增加经验值; }
        set { SetProperty(ref _增加经验值, value); }
    }
    
    private int _最小经验值;
    public int 最小经验值
    {
        get { return _最小经验值; }
        set { SetProperty(ref _最小经验值, value); }
    }
    private int _最大经验值;
    public int 最大经验值
    {
        get { return _最大经验值; }
        set { SetProperty(ref _最大经验值, value); }
    }
    
    private bool _是否开始;
    public bool 是否开始
    {
        get { return _是否开始; }
        set { SetProperty(ref _是否开始, value); }
    }
    
    private bool _是否永久修炼;
    public bool 是否永久修炼
    {
        get { return _是否永久修炼; }
        set { SetProperty(ref _是否永久修炼, value); }
    }
    
    private string _修炼剩余时间;
    public string 修炼剩余时间
    {
        get { return _修炼剩余时间; }
        set { SetProperty(ref _修炼剩余时间, value); }
    }
    
    /// <summary>
    /// Each subscription here is removed in OnDisable with the same code and handler, so these
    /// handlers run only while the component is enabled.
    /// </summary>
    void OnEnable()
    {
        NetworkFactory.AddSubEventListener( Hope.Common.Code.SubEventCode.修真_修炼_初始化, On初始化);
        NetworkFactory.AddSubEventListener( Hope.Common.Code.SubEventCode.洪荒_人物信息, On洪荒_人物信息);
        NetworkFactory.AddSubEventListener( Hope.Common.Code.SubEventCode.修真_修炼_加速查询, On修真_修炼_加速查询);
        NetworkFactory.AddSubEventListener( Hope.Common.Code.SubEventCode.排行榜_战力榜, On排行榜_战力榜);
    }
    
    
    /// <summary>
    /// Copies the speed-up figures from keys 1–3 (int, float, float) into the bound properties and
    /// resets 符篆加速值 to 0. 阵法加速值 and 羁绊加速值 are left unchanged.
    /// </summary>
    void On修真_修炼_加速查询(EventData response)
    {
        GameUtils.TryReadDic<int>(response.Parameters, 1, out var 功法加速);
        GameUtils.TryReadDic<float>(response.Parameters, 2, out var 练功房加速最小);
        GameUtils.TryReadDic<float>(response.Parameters, 3, out var 练功房加速最大);
        功法加速值= 功法加速;
        练功房加速最小值= 练功房加速最小;
        练功房加速最大值= 练功房加速最大;
        符篆加速值= 0;
    }
    
    void OnDisable()
    {
        NetworkFactory.RemoveSubEventListener( Hope.Common.Code.SubEventCode.修真_修炼_初始化, On初始化);
        NetworkFactory.RemoveSubEventListener( Hope.Common.Code.SubEventCode.洪荒_人物信息, On洪荒_人物信息);
        NetworkFactory.RemoveSubEventListener( Hope.Common.Code.SubEventCode.修真_修炼_加速查询, On修真_修炼_加速查询);
        NetworkFactory.RemoveSubEventListener( Hope.Common.Code.SubEventCode.排行榜_战力榜, On排行榜_战力榜);
    }

    
    /// <summary>
    /// Only key 38, the realm name string, is taken from the character info.
    /// </summary>
    private void On洪荒_人物信息(EventData response)
    {
        GameUtils.TryReadDic<string>(response.Parameters, 38, out var 境界名);
        境界= 境界名;
    }
    
     /// <summary>
     /// Loads the cultivation state from keys 1–8. Key 6 arrives as a short, so the remaining time
     /// is at most 32767 seconds. Key 8 seeds the current cycle's countdown. When cultivation is
     /// not started, the progress bar and its text are cleared, and LateUpdate returns early.
     /// </summary>
     private void On初始化(EventData response)
     {
         Debug.LogFormat("修炼初始化");

         GameUtils.TryReadDic<int>(response.Parameters, 1, out var 最小经验);
         GameUtils.TryReadDic<int>(response.Parameters, 2, out var 最大经验);
         GameUtils.TryReadDic<long>(response.Parameters, 3, out var 修为);
         GameUtils.TryReadDic<bool>(response.Parameters, 4, out var 已开始);
         GameUtils.TryReadDic<bool>(response.Parameters, 5, out var 永久修炼);
         GameUtils.TryReadDic<short>(response.Parameters, 6, out var 修炼剩余秒数);
         GameUtils.TryReadDic<long>(response.Parameters, 7, out var 渡劫消耗);
         GameUtils.TryReadDic<float>(response.Parameters, 8, out var 剩余时间);
         
         最小经验值 = 最小经验;
         最大经验值 = 最大经验;
        当前修为 = 修为;
        是否开始 = 已开始;
        是否永久修炼 = 永久修炼;
        this.渡劫消耗 = 渡劫消耗;
        // The unqualified name is the local read from key 7, not the property, which the line
        // above assigns through this.
        if (渡劫消耗 == 0)
        {
            是否满级 = true;
        }
        _endSecond = 修炼剩余秒数;
        remainSecond = 剩余时间;
        if (!是否开始)
        {
            进度条 = 0;
            进度条时间 = "";
        }

    }
     
    /// <summary>
    /// Rounds up before formatting as minutes:seconds, so 125.2 s shows 02:06, 0.3 s shows 00:01,
    /// and 0 or less shows 00:00. The format has no hours field, so 3700 s shows 01:40.
    /// </summary>
    private void 更新剩余时间()
    {
        if (_endSecond > 0)
        {
            System.TimeSpan t = System.TimeSpan.FromSeconds(System.Math.Ceiling(_endSecond));
            修炼剩余时间 = t.ToString(@"mm\:ss");
        }
        else
        {
            修炼剩余时间 = "00:00";
        }
    }

    /// <summary>
    /// Wires the three button commands to methods that each send one operation event.
    /// </summary>
    protected override void OnStart ()
    {
        渡劫按钮 =new DelegateCommand(() =>
        {
            On渡劫按钮();
        }, null);
        修炼按钮 =new DelegateCommand(() =>
        {
            On修炼按钮();
        }, null);

        修炼加速按钮 = new DelegateCommand(() =>
        {
            On查询修炼加速按钮();
        }, null);
    }
    
    /// <summary>
    /// base.Awake runs first. The flow is the first registered controller named 修真, or null if none
    /// exists, in which case LateUpdate never becomes ready.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        flow =  FlowControllerManager.Instance.ControllerList.FirstOrDefault(p => p.name == "修真");

    }
    
    /// <summary>
    /// Length of one cultivation cycle in seconds, and the divisor for 进度条.
    /// </summary>
    float duration = 5f;
    /// <summary>
    /// Time left in the current cycle; On初始化 overwrites it with key 8.
    /// </summary>
    private float remainSecond = 5f;
    /// <summary>
    /// LateUpdate only counts down while the flow's active node has this name, so neither timer
    /// advances while another node is active.
    /// </summary>
    private string nodeName = "修真首页";
    private void LateUpdate()
    {
        if (!是否开始)
        {
            return;
        }
        
        // Checked every frame until the flow, its graph and an active node all exist.
        if (!isFlowReady)
        {
            if (flow != null && flow.flow != null && flow.flow.activeNode != null)
            {
                isFlowReady = true;
            }
        }
        
        if (isFlowReady)
        {
            if (flow.flow.activeNode.nodeName == nodeName)
            {
                if (_endSecond > 0)
                {
                    _endSecond -= Time.deltaTime;
                }

                // Example: remainSecond 2.3 gives 进度条 0.46 and, rounded up, 00:03.
                if (remainSecond > 0)
                {
                    remainSecond -= Time.deltaTime;
                    进度条 = remainSecond / duration;
                    System.TimeSpan t = System.TimeSpan.FromSeconds(System.Math.Ceiling(remainSecond));
                    进度条时间 = t.ToString(@"mm\:ss");
                
                }
                else
                {
                    // When a cycle ends, a new 5-second cycle starts and a cultivation operation
                    // is sent if time remains or cultivation is permanent. Otherwise cultivation
                    // stops, and LateUpdate returns early from the next frame on.
                    if (_endSecond > 0 || 是否永久修炼)
                    {
                        remainSecond = duration;
                        NetworkFactory.SendOperationEvent(Hope.Common.Code.OperationEventCode.修真_修炼_修炼);
                    }
                    else
                    {
                        是否开始 = false;
                    }

                }

                // Runs on every counting frame, so the remaining-time text follows _endSecond.
                更新剩余时间();
            }
        }
    }
    
    void On查询修炼加速按钮()
    {
        NetworkFactory.SendOperationEvent(Hope.Common.Code.OperationEventCode.修真_修炼_加速查询);
    }

    void On修炼按钮()
    {
        NetworkFactory.SendOperationEvent(Hope.Common.Code.OperationEventCode.修真_修炼_关闭);
    }
    
    void On渡劫按钮()
    {
        NetworkFactory.SendOperationEvent(Hope.Common.Code.OperationEventCode.修真_修炼_渡劫);
    }

    /// <summary>
    /// Showing the view sends a cultivation operation, and OnHide sends a pause operation, so the
    /// server hears when the view appears and disappears.
    /// </summary>
    public override void OnShowStart()
    {
        NetworkFactory.SendOperationEvent(Hope.Common.Code.OperationEventCode.修真_修炼_修炼);
        isShow = true;
    }

    public void OnHide()
    {
        NetworkFactory.SendOperationEvent(Hope.Common.Code.OperationEventCode.修真_修炼_暂停);
        isShow = false;
    }

    private string _境界;
    public string 境界
    {
        get { return _境界; }
        set
        {
            SetProperty(ref _境界, value);
        }
    }
    
    private string _外号;
    public string 外号
    {
        get { return _外号; }
        set { SetProperty(ref _外号, value); }
    }
    
    private float _岁数;
    public float 岁数
    {
        get { return _岁数; }
        set { SetProperty(ref _岁数, value); }
    }
    
    private int _时间;
    public int 时间
    {
        get { return _时间; }
        set { SetProperty(ref _时间, value); }
    }

    private bool _性别;
    public bool 性别
    {
        get { return _性别; }
        set { SetProperty(ref _性别, value); }
    }

    public enum 水果类型 : byte
    {
        西瓜,
        苹果,
        香蕉
    }

    private 水果类型 _最爱水果;
    public 水果类型 最爱水果
    {
        get { return _最爱水果; }
        set { SetProperty(ref _最爱水果, value); }
    }
    
    private string _剩余时间;
    public string 剩余时间
    {
        get { return _剩余时间; }
        set { SetProperty(ref _剩余时间, value); }
    }

    /// <summary>
    /// Rebuilds the ranking. The list is cleared first, so it holds only this response's entries.
    /// Key 1 is a list of per-player dictionaries with rank, id, name and power under keys 1–4.
    /// Keys 2 and 3 give the player's own rank and power. Without key 1, the list stays empty.
    /// </summary>
    void On排行榜_战力榜(EventData response)
    {
        ItemList.Clear();
        if (GameUtils.TryReadDic<IList>(response.Parameters, 1, out var 排行列表))
        {
            // Each element must be a Dictionary<byte, object>, or the foreach cast throws.
            foreach (Dictionary<byte, object> dic in 排行列表)
            {
                GameUtils.TryReadDic<int>(dic, 1, out var rank);
                GameUtils.TryReadDic<int>(dic, 2, out var playerId);
                GameUtils.TryReadDic<string>(dic, 3, out var playerName);
                GameUtils.TryReadDic<int>(dic, 4, out var power);
                var vm = new ItemViewModel
                {
                    PlayerId = playerId,
                    Rank = rank,
                    名字 = playerName,
                    战力 = power
                };
              
                ItemList.Add(vm);
            }
        }

        GameUtils.TryReadDic<int>(response.Parameters, 2, out var 排名);

        GameUtils.TryReadDic<int>(response.Parameters, 3, out var 战力);
        我的排名 = 排名;
        我的战力 = 战力;
    }

    /// <summary>
    /// Get-only, so bindings keep one list instance while On排行榜_战力榜 replaces its contents.
    /// </summary>
    public ObservableList<ItemViewModel> ItemList { get; } = new ObservableList<ItemViewModel>();

    private void 点击按钮(ItemViewModel vm)
    {
    }

    /// <summary>
    /// Row model for one ranking entry.
    /// </summary>
    public class ItemViewModel : BindableObject
    {
        /// <summary>
        /// A plain field, so unlike the properties below, changing it raises no notification.
        /// </summary>
        public int PlayerId;
        
        private string _名字;
        public string 名字
        {
            get { return _名字; }
            set { SetProperty(ref _名字, value); } 
        }
        
        private int _rank;

        public int Rank
        {
            get
            {
                return _rank;
            } 
            set { SetProperty(ref _rank, value); }
        }
        
        private int _战力;
        public int 战力
        {
            get { return _战力; }
            set
            {
                SetProperty(ref _战力, value);
            } 
        }
    }
    
    /// <summary>
    /// Set from key 2 of the ranking response.
    /// </summary>
    private int _我的排名;

    public int 我的排名
    {
        get
        {
            return _我的排名;
        }
        set
        {
            SetProperty(ref _我的排名, value);
        }
    }

    /// <summary>
    /// Set from key 3 of the ranking response.
    /// </summary>
    private int _我的战力;
    
    public int 我的战力
    {
        get
        {
            return _我的战力;
        }
        set
        {
            SetProperty(ref _我的战力, value);
        }
    }

    private int _功法加速值;
    public int 功法加速值
    {
        get { return _功法加速值; }
        set { SetProperty(ref _功法加速值, value); }
    }
    
    private float _练功房加速最小值;
    public float 练功房加速最小值
    {
        get { return _练功房加速最小值; }
        set { SetProperty(ref _练功房加速最小值, value); }
    }

    private float _练功房加速最大值;
    public float 练功房加速最大值
    {
        get { return _练功房加速最大值; }
        set { SetProperty(ref _练功房加速最大值, value); }
    }
    
    /// <summary>
    /// Reset to 0 on every speed-up query response.
    /// </summary>
    private int _符篆加速值;
    public int 符篆加速值
    {
        get { return _符篆加速值; }
        set { SetProperty(ref _符篆加速值, value); }
    }
    
    private int _阵法加速值;
    public int 阵法加速值
    {
        get { return _阵法加速值; }
        set { SetProperty(ref _阵法加速值, value); }
    }
    
    private int _羁绊加速值;
    public int 羁绊加速值
    {
        get { return _羁绊加速值; }
        set { SetProperty(ref _羁绊加速值, value); }
    }
}
