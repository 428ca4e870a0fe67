/*
 * View model for an activity list. On show it requests 洪荒_活动列表 and, half a second later, 战斗状态检测.
 * It then rebuilds a bindable list and the 节日活动已开启 flag from the 洪荒_活动列表 reply. Clicking a row
 * sends a Doozy signal to load the 副本活动 node and requests 洪荒_怪物列表 for that row's Id. OnStart finds
 * the UIView registered under category 主页面 and name 首页, and logs an error when it is absent.
 */
using System.Collections;
using System.Linq;
using Doozy.Runtime.Signals;
using ExitGames.Client.Photon;
using Hope.Common.Code;
using Peppermint.DataBinding;
using UnityEngine;

public class 首页视图 : BaseViewModel<首页视图>
{
    private bool _节日活动已开启;

    public Doozy.Runtime.UIManager.Containers.UIView HomeView;

    private void OnEnable()
    {
        NetworkFactory.AddSubEventListener(SubEventCode.洪荒_活动列表, On洪荒_活动列表);
    }

    private void OnDisable()
    {
        NetworkFactory.RemoveSubEventListener(SubEventCode.洪荒_活动列表, On洪荒_活动列表);
    }

    private void On洪荒_活动列表(EventData response)
    {
        // Clearing comes first, so a reply without key 1 leaves the list empty while key 2 is
        // still read for the flag.
        活动列表.Clear();
        if (GameUtils.TryReadDic(response.Parameters, 1, out System.Collections.IList items))
        {
            foreach (System.Collections.Generic.Dictionary<byte, object> item in items)
            {
                // Key 0 is read as short to match Id's type. Keys 11 and 12 carry each row's level
                // range.
                GameUtils.TryReadDic(item, 0,  out short id);
                GameUtils.TryReadDic(item, 3,  out string name);
                GameUtils.TryReadDic(item, 1,  out string type);
                GameUtils.TryReadDic(item, 11, out int minLevel);
                GameUtils.TryReadDic(item, 12, out int maxLevel);
                var vm = new ItemViewModel
                         {
                             Id   = id,
                             名字   = name,
                             类型   = type,
                             最低等级 = minLevel,
                             最高等级 = maxLevel,
                         };
                // This replaces the command set in ItemViewModel's constructor. A list row's
                // button therefore runs this view's 点击按钮 with the row, not the item's own signal
                // method.
                vm.按钮 = new DelegateCommand(() => { 点击按钮(vm); });
                活动列表.Add(vm);
            }
        }

        // The flag is read whether or not key 1 was present.
        GameUtils.TryReadDic(response.Parameters, 2, out bool isHolidayEventOpen);
        this.节日活动已开启 = isHolidayEventOpen;
    }

    private void 点击按钮(ItemViewModel vm)
    {
        Debug.LogFormat("怪物ID=" + vm.Id);

        // The signal and the request are both sent without waiting for a reply.
        Signal.Send("加载节点", "副本活动", "");
        NetworkFactory.SendOperationEvent
                (OperationEventCode.洪荒_怪物列表, vm.Id);
    }


    #region 属性

    public ObservableList<ItemViewModel> 活动列表 { get; set; } = new ObservableList<ItemViewModel>();

    public bool 节日活动已开启
    {
        get => this._节日活动已开启;
        set => this.SetProperty(ref _节日活动已开启, value);
    }

    #endregion

    protected override void OnStart()
    {
        // Searches Doozy's static UIView database. 首页 is found only if that view has already
        // registered itself when OnStart runs.
        HomeView = Doozy.Runtime.UIManager.Containers.Internal.UIContainerComponent<Doozy.Runtime.UIManager.Containers.UIView>.
                database.FirstOrDefault
                (p => p.Id.Category == "主页面"
                      && p.Id.Name == "首页");
        if (HomeView == null)
        {
            Debug.LogErrorFormat("HomeView页面丢失");
        }
    }

    public override void OnShowStart()
    {
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_活动列表);
        // The coroutine belongs to this MonoBehaviour. If the GameObject is deactivated within the
        // 0.5 s wait, the 战斗状态检测 request is never sent.
        StartCoroutine(CheckBattleAsync());
    }


    private IEnumerator CheckBattleAsync()
    {
        yield return new WaitForSeconds(0.5f);
        NetworkFactory.SendOperationEvent(OperationEventCode.战斗状态检测);
    }

    #region 类型定义

    public class ItemViewModel : BindableObject
    {
        /// <summary>
        /// Id is a plain field, unlike the other members, so changing it does not go through
        /// SetProperty.
        /// </summary>
        public short   Id;
        private string _名字;
        private string _类型;
        private int    _最低等级;
        private int    _最高等级;
        private ICommand _按钮;

        public ItemViewModel()
        {
            // This default command builds its signal name from 类型: for example, 类型 "A" sends
            // "点击A活动" on the 活动列表 stream. Rows built in On洪荒_活动列表 have it overwritten.
            按钮 = new DelegateCommand(点击按钮);
        }

        private void 点击按钮()
        {
            Debug.LogFormat("发送信号:{0},{1}", "活动列表", "点击" + 类型 + "活动");
            Signal.Send("活动列表", "点击" + 类型 + "活动", "");
        }

        #region 属性

        public string 名字
        {
            get => this._名字;
            set => this.SetProperty(ref _名字, value);
        }

        public string 类型
        {
            get => this._类型;
            set => this.SetProperty(ref _类型, value);
        }

        public int 最低等级
        {
            get => this._最低等级;
            set => this.SetProperty(ref _最低等级, value);
        }

        public int 最高等级
        {
            get => this._最高等级;
            set => this.SetProperty(ref _最高等级, value);
        }

        public ICommand 按钮
        {
            get => this._按钮;
            set => this.SetProperty(ref _按钮, value);
        }

        #endregion
    }

    #endregion
}
