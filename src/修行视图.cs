/*
 * Shows a list of items from a 洪荒_修行列表 response and lets the player use one. OnShowStart sends the
 * 洪荒_修行列表 operation each time the view starts showing. The reply arrives as a sub-event, which
 * On洪荒_修行列表 handles only while the component is enabled, and it rebuilds ItemList from the reply's
 * entries. Each entry becomes an ItemViewModel whose 按钮 command sends 洪荒_物品使用 with that item's Id.
 */
using System.Collections;
using System.Collections.Generic;
using Doozy.Runtime.Signals;
using Doozy.Runtime.UIManager;
using Doozy.Runtime.UIManager.Containers;
using Doozy.Runtime.UIManager.Input;
using ExitGames.Client.Photon;
using Hope.Common.Code;
using MongoDB.Bson;
using Peppermint.DataBinding;
using UnityEngine;
using UnityEngine.AddressableAssets;

public class 修行视图 : BaseViewModel<修行视图>
{
    /// <summary>
    /// The listener is added here and removed in OnDisable, so a list that arrives while the
    /// component is disabled is not handled.
    /// </summary>
    private void OnEnable()
    {
        NetworkFactory.AddSubEventListener(SubEventCode.洪荒_修行列表, On洪荒_修行列表);
    }

    private void OnDisable()
    {
        NetworkFactory.RemoveSubEventListener(SubEventCode.洪荒_修行列表, On洪荒_修行列表);
    }

    protected override void OnStart()
    {
        
    }

    private void On洪荒_修行列表(EventData response)
    {
        // Clearing first makes each response replace the list rather than append to it. If key 1
        // is absent or not an IList, the list is left empty.
        ItemList.Clear();
        if (GameUtils.TryReadDic<IList>(response.Parameters, 1, out IList list))
        {
            // The foreach casts every element to Dictionary<byte, object>, so an element of
            // another type throws InvalidCastException and stops the rebuild partway.
            foreach (Dictionary<byte, object> dic in list)
            {
                // The TryReadDic results are ignored, so a missing key leaves each variable with
                // whatever TryReadDic assigns to its out argument.
                GameUtils.TryReadDic<ObjectId>(dic, 0, out ObjectId id);
                GameUtils.TryReadDic<string>(dic, 3, out string name);
                GameUtils.TryReadDic<string>(dic, 10, out string content);
                GameUtils.TryReadDic<int>(dic, 4, out int level);
                GameUtils.TryReadDic<QualityTypeCode>(dic, 7, out QualityTypeCode quality);
                GameUtils.TryReadDic<int>(dic, 22, out int cost);
                GameUtils.TryReadDic<int>(dic, 24, out int cost灵石);

                // Only the exact names "法防" and "物防" are renamed, to "血量" and "防御". Every other
                // name is shown unchanged.
                if (name == "法防")
                {
                    name = "血量";
                }
                else if (name == "物防")
                {
                    name = "防御";
                }
                var vm = new ItemViewModel
                {
                    Id = id,
                    名字 = name,
                    描述 = content,
                    等级 = level,
                    品质 = quality,
                    颜色 = Color.red,
                    消耗元宝 = cost,
                    消耗灵石 = cost灵石,
                };

                // This runs after the initializer, so the color from GameUtils.ToQualityColor
                // replaces the Color.red set above.
                vm.颜色 = GameUtils.ToQualityColor(quality);
                // The lambda captures this iteration's vm, so each row's button sends that row's
                // own Id.
                vm.按钮 = new DelegateCommand(() => 点击按钮(vm), null);

                ItemList.Add(vm);
            }
        }
    }

    private void 点击按钮(ItemViewModel vm)
    {
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_物品使用, vm.Id);
    }

    public ObservableList<ItemViewModel> ItemList { get; } = new ObservableList<ItemViewModel>();

    public override void OnShowStart()
    {
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_修行列表);
    }

    /// <summary>
    /// Each setter passes its own property name as a string to SetProperty, so renaming a property
    /// also means changing that string to keep bound UI updating.
    /// </summary>
    public class ItemViewModel : BindableObject
    {
        /// <summary>
        /// Id is a plain field and raises no change notification. 点击按钮 sends it as the operation
        /// argument.
        /// </summary>
        public ObjectId Id;
        private Color _颜色;
        private string _分类;
        private string _名字;
        private string _描述;
        private int _等级;
        private int _消耗;
        private int _拥有数量;
        private int _升级需要数量;
        private QualityTypeCode _品质;
        private ICommand _按钮;
        private int _消耗元宝;
        private int _消耗银币;
        private int _消耗灵石;

        public Color 颜色
        {
            get { return this._颜色; }
            set { SetProperty(ref this._颜色, value, "颜色"); }
        }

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

        public string 描述
        {
            get { return this._描述; }
            set { SetProperty(ref this._描述, value, "描述"); }
        }

        public int 等级
        {
            get { return this._等级; }
            set { SetProperty(ref this._等级, value, "等级"); }
        }

        public int 消耗
        {
            get { return this._消耗; }
            set { SetProperty(ref this._消耗, value, "消耗"); }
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

        public int 消耗元宝
        {
            get { return this._消耗元宝; }
            set { SetProperty(ref this._消耗元宝, value, "消耗元宝"); }
        }

        public int 消耗银币
        {
            get { return this._消耗银币; }
            set { SetProperty(ref this._消耗银币, value, "消耗银币"); }
        }

        public int 消耗灵石
        {
            get { return this._消耗灵石; }
            set { SetProperty(ref this._消耗灵石, value, "消耗灵石"); }
        }
    }
}
