/*
 * Asks the server for the 神魂 list each time the view is shown, then rebuilds a bindable list of
 * row models from the reply. OnShowStart sends the list operation. The reply arrives as the
 * 洪荒_神魂列表 sub-event, handled only while the component is enabled, and On洪荒_神魂列表 turns each entry
 * into an ItemViewModel. Each row's command requests that entry's details by ObjectId, and 神魂详情视图
 * receives them through its own sub-event.
 */
using Doozy.Runtime.Common.Extensions;
using Doozy.Runtime.UIManager.Containers;
using Doozy.Runtime.UIManager.Containers.Internal;
using Doozy.Runtime.UIManager.Input;
using Doozy.Runtime.UIManager.Visuals;
using ExitGames.Client.Photon;
using Hope.Common.Code;
using MongoDB.Bson;
using Peppermint.DataBinding;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

using Debug = UnityEngine.Debug;
public class 神魂视图 : BaseViewModel<神魂视图>
{
    private void OnEnable()
    {
        // The subscription is removed with the same handler in OnDisable, so replies that arrive
        // while disabled are ignored.
        NetworkFactory.AddSubEventListener(SubEventCode.洪荒_神魂列表, On洪荒_神魂列表);
    }
    private void OnDisable()
    {
        NetworkFactory.RemoveSubEventListener(SubEventCode.洪荒_神魂列表, On洪荒_神魂列表);
    }

    protected override void OnStart()
    {

    }
    private void On洪荒_神魂列表(EventData response)
    {
        // Clearing first means a reply without key 1 leaves an empty list.
        ItemList.Clear();

        if (response.Parameters.TryReadDic<System.Collections.IList>(1, out System.Collections.IList data))
        {
            // Each element must be a Dictionary<byte, object>, because the foreach cast throws on
            // any other type.
            foreach (Dictionary<byte, object> v in data)
            {
                // Read results are ignored, so a missing key gives the read's failure value. The
                // keys match the 球星 list, but key 37 is not read.
                v.TryReadDic<ObjectId>( 0, out ObjectId 编号);
                v.TryReadDic<string>( 2, out string 分类);
                v.TryReadDic<string>( 3, out string 名字);
                v.TryReadDic<int>( 4, out int 等级);
                v.TryReadDic<int>( 5, out int 拥有数量);
                v.TryReadDic<int>( 6, out int 升级需要数量);
                v.TryReadDic<QualityTypeCode>( 7, out QualityTypeCode 品质);

                
                ItemViewModel vm = new ItemViewModel { Id = 编号, 分类 = 分类, 名字 = 名字, 等级 = 等级, 品质 = 品质, 拥有数量 = 拥有数量, 升级需要数量 = 升级需要数量, 颜色 =Color.red };
                // This replaces the 颜色 from the initializer, so the shown color follows 品质.
                vm.颜色 = GameUtils.ToQualityColor(品质);
                // Because vm is declared per iteration, each command sends its own row's Id.
                vm.按钮 = new DelegateCommand(() => { 点击按钮(vm); });
                this.ItemList.Add(vm);
            }
        }
    }

    //请求单条神魂数据
    private void 点击按钮(ItemViewModel vm)
    {
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_神魂详情, vm.Id);
    }
    public override void OnShowStart()
    {
        Debug.LogFormat("请求神魂列表");
        // The request is sent on every show, so the list is refreshed each time the view opens.
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_神魂列表);
    }
    /// <summary>
    /// The bound list is refilled in place by the reply handler and is never replaced.
    /// </summary>
    public ObservableList<ItemViewModel> ItemList { get; } = new ObservableList<ItemViewModel>();

    public class ItemViewModel : BindableObject
    {
        /// <summary>
        /// A plain field with no change notice. Only the row's command reads it.
        /// </summary>
        public ObjectId Id;
        //皮肤颜色
        Color _颜色;
        public Color 颜色 { get => _颜色; set => SetProperty(ref _颜色, value); }

        //稀有度、皮肤图片
        string _分类;
        public string 分类 { get => _分类; set => SetProperty(ref _分类, value); }

        //神魂名字
        string _名字;
        public string 名字 { get => _名字; set => SetProperty(ref _名字, value); }

        //等级
        int _等级;
        public int 等级 { get => _等级; set => SetProperty(ref _等级, value); }

        //拥有数量
        int _拥有数量;
        public int 拥有数量 { get => _拥有数量; set => SetProperty(ref _拥有数量, value); }

        //升级需要数量
        int _升级需要数量;
        public int 升级需要数量 { get => _升级需要数量; set => SetProperty(ref _升级需要数量, value); }

        QualityTypeCode _品质;
        public QualityTypeCode 品质 { get => _品质; set => SetProperty(ref _品质, value); }

        //按钮跳转内容
        ICommand _按钮;
        public ICommand 按钮 { get => _按钮; set => SetProperty(ref _按钮, value); }
    }
}
