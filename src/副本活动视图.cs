/*
 * Lists entries from a 洪荒_怪物列表 sub-event and starts a challenge against one when its button is
 * pressed. On洪荒_怪物列表 is registered only while the component is enabled, and it rebuilds ItemList
 * from key 1 of the event. OnShowStart sends nothing, so the list fills only when that event
 * arrives. Each row's 按钮 sends the 加载节点 signal and then the 洪荒_挑战 operation with the row's short
 * Id.
 */
using System.Collections;
using System.Collections.Generic;
using Doozy.Runtime.Signals;
using Doozy.Runtime.UIManager;
using Doozy.Runtime.UIManager.Containers;
using ExitGames.Client.Photon;
using Hope.Common.Code;
using MongoDB.Bson;
using Peppermint.DataBinding;
using UnityEngine;
using UnityEngine.AddressableAssets;

public class 副本活动视图 : BaseViewModel<副本活动视图>
{
    private void OnEnable()
    {
        NetworkFactory.AddSubEventListener(SubEventCode.洪荒_怪物列表, On洪荒_怪物列表);
    }

    private void OnDisable()
    {
        NetworkFactory.RemoveSubEventListener(SubEventCode.洪荒_怪物列表, On洪荒_怪物列表);
    }

    protected override void OnStart()
    {
        
    }

    private void On洪荒_怪物列表(EventData response)
    {
        // Each event replaces the whole list. If key 1 is absent or not an IList, the list is left
        // empty.
        ItemList.Clear();
        if (GameUtils.TryReadDic<IList>(response.Parameters, 1, out IList list))
        {
            // Each element is cast to Dictionary<byte, object>, so any other element type throws
            // InvalidCastException partway through the rebuild.
            foreach (Dictionary<byte, object> dic in list)
            {
                // Only keys 0, 3, 1 and 4 are read. 拥有数量, 升级需要数量 and 品质 stay at their default
                // values.
                GameUtils.TryReadDic<short>(dic, 0, out short id);
                GameUtils.TryReadDic<string>(dic, 3, out string 名字);
                GameUtils.TryReadDic<string>(dic, 1, out string 分类);
                GameUtils.TryReadDic<int>(dic, 4, out int level);

                var vm = new ItemViewModel
                {
                    Id = id,
                    分类 = 分类,
                    名字 = 名字,
                    等级 = level,
                };
                // The lambda captures this iteration's vm, so each button challenges its own
                // entry.
                vm.按钮 = new DelegateCommand(() => 点击按钮(vm), null);

                ItemList.Add(vm);
            }
        }
    }

    private void 点击按钮(ItemViewModel vm)
    {
        // The signal goes out first and the request second. The request carries only the row's
        // short Id.
        Signal.Send("加载节点", "战斗", "");
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_挑战, vm.Id);
    }

    public ObservableList<ItemViewModel> ItemList { get; } = new ObservableList<ItemViewModel>();

    public override void OnShowStart()
    {
    }

    public class ItemViewModel : BindableObject
    {
        public short Id;
        private string _分类;
        private string _名字;
        private int _等级;
        private int _拥有数量;
        private int _升级需要数量;
        private QualityTypeCode _品质;
        private ICommand _按钮;

        public string 分类
        {
            get { return this._分类; }
            set { SetProperty(ref this._分类, value, "分类"); }
        }

        public string 名字
        {
            get { return this._名字; }
            set { SetProperty(ref this._名字, value, "名字"); }
        }

        public int 等级
        {
            get { return this._等级; }
            set { SetProperty(ref this._等级, value, "等级"); }
        }

        public int 拥有数量
        {
            get { return this._拥有数量; }
            set { SetProperty(ref this._拥有数量, value, "拥有数量"); }
        }

        public int 升级需要数量
        {
            get { return this._升级需要数量; }
            set { SetProperty(ref this._升级需要数量, value, "升级需要数量"); }
        }

        public QualityTypeCode 品质
        {
            get { return this._品质; }
            set { SetProperty(ref this._品质, value, "品质"); }
        }

        public ICommand 按钮
        {
            get { return this._按钮; }
            set { SetProperty(ref this._按钮, value, "按钮"); }
        }
    }
}
