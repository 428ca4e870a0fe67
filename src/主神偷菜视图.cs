/*
 * Shows a paged player list as a data-bound view model. Page queries go out as operation events
 * carrying the base type id and the current page. The server's player-list sub-event, subscribed
 * only while the component is enabled, rebuilds ItemList and overwrites the page counters.
 * Clicking a row sends that player's id with the base type id.
 */
using System.Collections;
using System.Collections.Generic;
using Peppermint.DataBinding;
using UnityEngine;
using Hope.Common.Code;
using ExitGames.Client.Photon;

public class 主神偷菜视图 : BaseViewModel<主神偷菜视图>
{
    /// <summary>
    /// One bindable row. PlayerId is a plain field, so it is not bound and is only read when the
    /// row's command sends it.
    /// </summary>
    public class ItemViewModel : BindableObject
    {
        private string _名字;
        private QualityTypeCode _品质;
        private ICommand _按钮;
        public int PlayerId;

        public string 名字
        {
            get => _名字;
            set => SetProperty(ref _名字, value);
        }

        public QualityTypeCode 品质
        {
            get => _品质;
            set => SetProperty(ref _品质, value);
        }

        public ICommand 按钮
        {
            get => _按钮;
            set => SetProperty(ref _按钮, value);
        }
    }

    private int _总页数;
    private int _当前页;
    private ICommand _上一页按钮;
    private ICommand _下一页按钮;
    private ICommand _刷新按钮;
    private int _剩余次数;
    public ObservableList<ItemViewModel> ItemList { get; } = new ObservableList<ItemViewModel>();


    private void OnEnable()
    {
        NetworkFactory.AddSubEventListener(SubEventCode.主神偷菜视图_玩家列表, On主神偷菜视图_玩家列表);
    }

    private void OnDisable()
    {
        NetworkFactory.RemoveSubEventListener(SubEventCode.主神偷菜视图_玩家列表, On主神偷菜视图_玩家列表);
    }

    /// <summary>
    /// Starts at page 1 of 1 until the first list response sets the real counts.
    /// </summary>
    protected override void OnStart()
    {
        总页数 = 1;
        当前页 = 1;
        上一页按钮 = new DelegateCommand(点击上一页);
        下一页按钮 = new DelegateCommand(点击下一页);
        刷新按钮 = new DelegateCommand(点击刷新按钮);
        剩余次数 = 5;
    }

    /// <summary>
    /// Sends only the base type id, cast to byte, with no page number.
    /// </summary>
    private void 点击刷新按钮()
    {
        NetworkFactory.SendOperationEvent(OperationEventCode.主神偷菜视图, new object[]
        {
            (byte) 主神基地首页视图.BaseTypeId
        });
    }

    

    /// <summary>
    /// Example: page 3 of 3 shows a message and sends nothing. Otherwise the page is advanced
    /// locally, and the server response later overwrites it.
    /// </summary>
    private void 点击下一页()
    {
        if (当前页 >= 总页数)
        {
            小提示视图.ShowMessage($"后面没有数据了");
            return;
        }

        当前页++;
        查询数据();
    }

    private void 点击上一页()
    {
        if (当前页 <= 1)
        {
            小提示视图.ShowMessage($"前面没有数据了");
            return;
        }

        当前页--;
        查询数据();
    }


    /// <summary>
    /// The response holds the rows under key 1, and each row dictionary holds id, name and quality
    /// under keys 1 to 3. The list is cleared before rows are added, so each response replaces the
    /// page.
    /// </summary>
    private void On主神偷菜视图_玩家列表(EventData response)
    {
        IList list;
        GameUtils.TryReadDic(response.Parameters, 1, out list);
        Debug.LogFormat("收到了玩家数量="+list.Count);
        ItemList.Clear();
        foreach (Dictionary<byte, object> item in list)
        {
            GameUtils.TryReadDic(item, 1, out int playerId);
            GameUtils.TryReadDic(item, 2, out string 名字);
            GameUtils.TryReadDic(item, 3, out QualityTypeCode 品质);
            var vm = new ItemViewModel();
            vm.PlayerId = playerId;
            vm.名字 = 名字;
            vm.品质 = 品质;
            // Each row's command captures its own vm, so a click sends that row's player id.
            vm.按钮 = new DelegateCommand(() => { 点击玩家名字(vm); });
            ItemList.Add(vm);
        }

        // These locals share the properties' names, hence the this. qualifier when assigning
        // below.
        GameUtils.TryReadDic(response.Parameters, 2, out int 当前页);
        GameUtils.TryReadDic(response.Parameters, 3, out int 总页数);
        this.当前页 = 当前页;
        this.总页数 = 总页数;
    }

    private void 点击玩家名字(ItemViewModel vm)
    {
        NetworkFactory.SendOperationEvent(OperationEventCode.主神偷菜视图_点击玩家, new object[]
        {
            vm.PlayerId, (byte) 主神基地首页视图.BaseTypeId
        });
    }

    private void 点击按钮(ItemViewModel vm)
    {
        NetworkFactory.SendOperationEvent(OperationEventCode.主神偷菜, new object[]
        {
            (byte) vm.PlayerId
        });
    }


    public override void OnShowStart()
    {
Debug.LogFormat("主神偷菜视图,OnShowStart");
        查询数据();
    }

    /// <summary>
    /// Sends the base type id as a byte followed by the current page as an int.
    /// </summary>
    private void 查询数据()
    {
Debug.LogFormat("当前页当前页当前页当前页当前页当前页当前页="+当前页);
        NetworkFactory.SendOperationEvent(OperationEventCode.主神基地_刷新玩家列表, new object[]
        {
            (byte) 主神基地首页视图.BaseTypeId, 当前页
        });
    }


    public int 总页数
    {
        get => _总页数;
        set => SetProperty(ref _总页数, value);
    }

    public int 当前页
    {
        get => _当前页;
        set => SetProperty(ref _当前页, value);
    }

    public ICommand 上一页按钮
    {
        get => _上一页按钮;
        set => SetProperty(ref _上一页按钮, value);
    }

    public ICommand 下一页按钮
    {
        get => _下一页按钮;
        set => SetProperty(ref _下一页按钮, value);
    }

    public ICommand 刷新按钮
    {
        get => _刷新按钮;
        set => SetProperty(ref _刷新按钮, value);
    }

    public int 剩余次数
    {
        get => _剩余次数;
        set => SetProperty(ref _剩余次数, value);
    }
}
