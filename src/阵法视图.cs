/*
 * Lists formations split into an active group and an inactive group. Each time the panel begins to
 * show, OnShowStart asks the server for the list. The reply arrives as a sub-event while the
 * component is enabled, and 洪荒_阵法列表 rebuilds both lists from it. Each row gets a command that
 * requests that formation's details; 阵法详情视图 handles the 洪荒_阵法详情 reply.
 */
using System.Collections;
using UnityEngine;
using Doozy.Runtime.UIManager.Containers;
using Peppermint.DataBinding;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using Hope.Common.Code;
using Color = UnityEngine.Color;
using MongoDB.Bson;
public class 阵法视图 : BaseViewModel<阵法视图>
{
    /// <summary>
    /// Both lists are cleared and refilled together on every list event, and each entry lands in
    /// exactly one of them.
    /// </summary>
    public ObservableList<ItemViewModel> 已激活列表 { get; } = new();
    public ObservableList<ItemViewModel> 未激活列表 { get; } = new();
    /// <summary>
    /// Set to 已激活列表.Count after each rebuild so that views can bind to it.
    /// </summary>
    int _已激活数量;
    public int 已激活数量
    {
        get => _已激活数量;
        set => this.SetProperty(ref _已激活数量, value);
    }
    /// <summary>
    /// One row of either list. The list handler never fills 升级需要数量, so it stays at its default.
    /// </summary>
    public class ItemViewModel : BindableObject
    {
        public ObjectId Id;
        Color _颜色;
        public Color 颜色
        {
            get => _颜色;
            set => this.SetProperty(ref _颜色, value);
        }

        string _分类;
        public string 分类
        {
            get => _分类;
            set => this.SetProperty(ref _分类, value);
        }
        string _名字;
        public string 名字
        {
            get => _名字;
            set => this.SetProperty(ref _名字, value);
        }
        int _等级;
        public int 等级
        {
            get => _等级;
            set => this.SetProperty(ref _等级, value);
        }

        int _拥有数量;
        public int 拥有数量
        {
            get => _拥有数量;
            set => this.SetProperty(ref _拥有数量, value);
        }
        int _升级需要数量;
        public int 升级需要数量
        {
            get => _升级需要数量;
            set => this.SetProperty(ref _升级需要数量, value);
        }
        QualityTypeCode _品质;
        public QualityTypeCode 品质
        {
            get => _品质;
            set => this.SetProperty(ref _品质, value);
        }

        ICommand _按钮;
        public ICommand 按钮
        {
            get => _按钮;
            set => this.SetProperty(ref _按钮, value);
        }
    }
    private void OnEnable()
    {
        NetworkFactory.AddSubEventListener(SubEventCode.洪荒_阵法列表, 洪荒_阵法列表);
    }

    private void OnDisable()
    {
        NetworkFactory.RemoveSubEventListener(SubEventCode.洪荒_阵法列表, 洪荒_阵法列表);
    }

    protected override void OnStart()
    {

    }



    void 洪荒_阵法列表(EventData response)
    {
        已激活列表.Clear();
        未激活列表.Clear();

        // Entries sit under key 1. Without that key both lists stay empty and 已激活数量 becomes 0.
        if (response.Parameters.TryReadDic<IList>(1, out var list))
        {
            foreach (Dictionary<byte, object> item in list)
            {
                item.TryReadDic<ObjectId>(0, out var id);
                item.TryReadDic<string>(3, out var name);
                item.TryReadDic<string>(2, out var category);
                item.TryReadDic<int>(5, out var number);
                // The value at key 13 picks the group: true goes to 已激活列表 and false goes to 未激活列表.
                item.TryReadDic<bool>(13, out var isActive);
                item.TryReadDic<QualityTypeCode>(7, out var qual);
                item.TryReadDic<int>(4, out var grade);
                var vm = new ItemViewModel()
                {
                    Id = id,
                    名字 = name,
                    拥有数量 = number,
                    品质 = qual,
                    颜色 = Color.red,
                    分类 = category,
                    等级 = grade,
                };

                // Replaces the red set in the initializer with the colour for the quality read at
                // key 7.
                vm.颜色 = qual.ToQualityColor();

                // The lambda captures this vm, so each row's button requests details for its own
                // Id, read at click time.
                vm.按钮=new DelegateCommand(() => 点击按钮(vm));

                if (isActive)
                {
                    已激活列表.Add(vm);
                }
                else
                {
                    未激活列表.Add(vm);
                }
            }
        }

        // Set after the loop so the count matches the finished list. For example, 5 entries with 2
        // active give 2.
        已激活数量 = 已激活列表.Count;

    }

    void 点击按钮(ItemViewModel vm)
    {
        // Only sends the request. The detail panel opens when the matching sub-event arrives.
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_阵法详情, vm.Id);
    }



    public override void OnShowStart()
    {
        // Sends the request with no parameters every time the panel begins to show, so the lists
        // refresh on each opening.
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_阵法列表);
    }
}
