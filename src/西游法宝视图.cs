/*
 * Keeps the treasure list of one player split into activated and inactive entries and lets the
 * player ask the server to activate one. When the view starts to show, it requests the list. The
 * reply reaches On洪荒_法宝列表 through the listener that is active while the component is enabled. That
 * handler rebuilds both lists from scratch and updates the activated count. Clicking an item only
 * sends an activation request, and the lists change only when the next list event arrives.
 */
using System.Collections;
using System.Collections.Generic;
using MongoDB.Bson;
using Peppermint.DataBinding;
using UnityEngine;
using ExitGames.Client.Photon;
using Doozy.Runtime.Common;
using Hope.Common.Code;
using Doozy.Runtime.UIManager.Containers;
using DG.Tweening;
using System.Net.Sockets;
using Doozy.Runtime.UIManager.Components;
using TMPro;

public class 西游法宝视图: BaseViewModel<西游法宝视图>
{
    public ObservableList<ItemViewModel> 已激活列表 { get; } = new ObservableList<ItemViewModel>();
    public ObservableList<ItemViewModel> 未激活列表 { get; } = new ObservableList<ItemViewModel>();

    private int _已激活数量;

    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable keeps replies from changing the lists while
    /// the component is disabled.
    /// </summary>
    private void OnEnable()
    {
        NetworkFactory.AddSubEventListener(SubEventCode.洪荒_法宝列表, On洪荒_法宝列表);
    }

    private void OnDisable()
    {
        NetworkFactory.RemoveSubEventListener(SubEventCode.洪荒_法宝列表, On洪荒_法宝列表);
    }

    protected override void OnStart()
    {
    }

    private void On洪荒_法宝列表(EventData response)
    {
        // Both lists are cleared so a repeated reply replaces the entries instead of adding
        // duplicates.
        已激活列表.Clear();
        未激活列表.Clear();

        if (response.Parameters.TryReadDic(1, out IList 法宝列表Dic))
        {
            foreach (Dictionary<byte, object> item in 法宝列表Dic)
            {
                item.TryReadDic(0, out ObjectId id);
                item.TryReadDic(2, out string 分类);
                item.TryReadDic(3, out string 名字);
                item.TryReadDic(4, out int 等级);
                item.TryReadDic(13, out bool 已激活);
                item.TryReadDic(7, out QualityTypeCode 品质);
                // Colour is derived from the quality code, so the two stay in step for each entry.
                var vm=new ItemViewModel(){
                    Id=id,
                    分类=分类,
                    名字=名字,
                    等级=等级,
                    品质=品质
                };
                vm.颜色 = 品质.ToQualityColor();
                // vm is declared inside the loop, so each closure captures its own item and the
                // click sends that item's Id.
                vm.按钮 = new DelegateCommand(() => 点击按钮(vm));
                if (已激活)
                {
                    已激活列表.Add(vm);
                }
                else
                {
                    未激活列表.Add(vm);
                }
            }
        }

        // Counted after the loop: with five entries of which three are flagged active, this is 3,
        // and it is 0 when key 1 is missing.
        已激活数量 = 已激活列表.Count;
    }

    void 点击按钮(ItemViewModel vm)
    {
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_法宝_激活, vm.Id);
    }

    public int 已激活数量
    {
        get { return _已激活数量; }
        set { this.SetProperty(ref _已激活数量, value, "已激活数量"); }
    }

    /// <summary>
    /// Sends the list request without parameters, and the reply arrives through the listener
    /// registered in OnEnable.
    /// </summary>
    public override void OnShowStart()
    {
        UnityEngine.Debug.LogFormat("洪荒_法宝列表A");
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_法宝列表);
    }

    /// <summary>
    /// One bindable entry in either list, whose setters go through SetProperty so that bound UI
    /// follows each change.
    /// </summary>
    public class ItemViewModel : BindableObject
    {
        public ObjectId Id;
        private string _分类;
        private Color _颜色;
        private string _名字;
        private int _等级;
        private int _拥有数量;
        private int _升级需要数量;
        private QualityTypeCode _品质;
        private ICommand _按钮;

        public string 分类
        {
            get { return _分类; }
            set { this.SetProperty(ref _分类, value, "分类"); }
        }

        public Color 颜色
        {
            get { return _颜色; }
            set { this.SetProperty(ref _颜色, value, "颜色"); }
        }

        public string 名字
        {
            get { return _名字; }
            set { this.SetProperty(ref _名字, value, "名字"); }
        }

        public int 等级
        {
            get { return _等级; }
            set { this.SetProperty(ref _等级, value, "等级"); }
        }

        public int 拥有数量
        {
            get { return _拥有数量; }
            set { this.SetProperty(ref _拥有数量, value, "拥有数量"); }
        }

        public int 升级需要数量
        {
            get { return _升级需要数量; }
            set { this.SetProperty(ref _升级需要数量, value, "升级需要数量"); }
        }

        public QualityTypeCode 品质
        {
            get { return _品质; }
            set { this.SetProperty(ref _品质, value, "品质"); }
        }

        public ICommand 按钮
        {
            get { return _按钮; }
            set { this.SetProperty(ref _按钮, value, "按钮"); }
        }
    }
}
