/*
 * Asks the server for the 球星 list each time the view is shown, then rebuilds a bindable list of
 * row models from the reply. OnShowStart sends the list operation. The reply arrives as the
 * 洪荒_球星列表 sub-event, which is handled only while the component is enabled, and On洪荒_球星列表 turns
 * each entry into an ItemViewModel. Each row carries a command that asks the server for that
 * entry's details by its ObjectId, so the details reach 球星详情视图 through its own sub-event and not
 * through this class.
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
public class 球星视图 : BaseViewModel<球星视图>
{
    /// <summary>
    /// Adding here and removing the same handler in OnDisable ties the subscription to the enabled
    /// state, so list replies that arrive while the object is disabled are not applied.
    /// </summary>
    private void OnEnable()
    {
        NetworkFactory.AddSubEventListener(SubEventCode.洪荒_球星列表, On洪荒_球星列表);
    }
    private void OnDisable()
    {
        NetworkFactory.RemoveSubEventListener(SubEventCode.洪荒_球星列表, On洪荒_球星列表);
    }

    protected override void OnStart()
    {

    }
    private void On洪荒_球星列表(EventData response)
    {
        // The list is cleared before parsing, so a reply without key 1 leaves it empty instead of
        // keeping old rows.
        ItemList.Clear();

        if (response.Parameters.TryReadDic<System.Collections.IList>( 1, out System.Collections.IList data))
        {
            // The foreach casts each element to Dictionary<byte, object>, and an element of any
            // other type throws.
            foreach (Dictionary<byte, object> v in data)
            {
                // The results of these reads are ignored, so a missing key leaves whatever value
                // the read assigns on failure. Key 37 carries 已上场, which the 神魂 list does not
                // read.
                v.TryReadDic<ObjectId>( 0, out ObjectId 编号);
                v.TryReadDic<string>( 2, out string 分类);
                v.TryReadDic<string>( 3, out string 名字);
                v.TryReadDic<int>( 4, out int 等级);
                v.TryReadDic<int>( 5, out int 拥有数量);
                v.TryReadDic<int>( 6, out int 升级需要数量);
                v.TryReadDic<QualityTypeCode>( 7, out QualityTypeCode 品质);
                v.TryReadDic<bool>( 37, out bool 已上场);
                
                // The 颜色 given here is overwritten on the next line by the color derived from 品质,
                // so the quality decides the shown color.
                ItemViewModel vm = new ItemViewModel { Id = 编号, 分类 = 分类, 名字 = 名字, 等级 = 等级, 品质 = 品质, 拥有数量 = 拥有数量, 升级需要数量 = 升级需要数量, 颜色 =Color.red , 已上场 =已上场};
                vm.颜色 = GameUtils.ToQualityColor(品质);
                // vm is declared inside the loop, so each lambda captures its own row and a click
                // sends that row's Id, not the last row's.
                vm.按钮 = new DelegateCommand(() => { 点击按钮(vm); });
                this.ItemList.Add(vm);
            }
        }
    }

    //请求单条球星数据
    private void 点击按钮(ItemViewModel vm)
    {
        // Only the Id is sent. The details come back as the 洪荒_球星详情 sub-event.
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_球星详情, vm.Id);
    }
    public override void OnShowStart()
    {
        Debug.LogFormat("请求球星列表");
        // The request is sent on every show, so the list is rebuilt each time the view opens.
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_球星列表);
    }
    /// <summary>
    /// The bound list is cleared and refilled in place by the reply handler and is never replaced.
    /// </summary>
    public ObservableList<ItemViewModel> ItemList { get; } = new ObservableList<ItemViewModel>();

    public class ItemViewModel : BindableObject
    {
        /// <summary>
        /// Id is a plain field that raises no change notice. Only the row's command reads it.
        /// </summary>
        public ObjectId Id;
        //皮肤颜色
        Color _颜色;
        public Color 颜色 { get => _颜色; set => SetProperty(ref _颜色, value); }

        //稀有度、皮肤图片
        string _分类;
        public string 分类 { get => _分类; set => SetProperty(ref _分类, value); }

        //球星名字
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

        //已上场
        bool _已上场;
        public bool 已上场 { get => _已上场; set => SetProperty(ref _已上场, value); }

        QualityTypeCode _品质;
        public QualityTypeCode 品质 { get => _品质; set => SetProperty(ref _品质, value); }

        //按钮跳转内容
        ICommand _按钮;
        public ICommand 按钮 { get => _按钮; set => SetProperty(ref _按钮, value); }
    }
}
