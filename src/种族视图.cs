/*
 * Requests the race list from the server each time the view starts showing, and turns the reply
 * into two bindable lists of item view models, split by the equipped flag read from each entry.
 * OnEnable and OnDisable attach and detach the list reply handler, so only replies that arrive
 * while the component is enabled are processed. Each item gets a command that sends a detail
 * request with its Id; 种族详情视图 listens for the matching detail sub-event and opens its page.
 */
using Doozy.Runtime.Common;
using Doozy.Runtime.UIManager.Containers;
using ExitGames.Client.Photon;
using Hope.Common.Code;
using MongoDB.Bson;
using Newtonsoft.Json;
using Peppermint.DataBinding;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class 种族视图 : BaseViewModel<种族视图>
{
    private void OnEnable()
    {
        NetworkFactory.AddSubEventListener(SubEventCode.洪荒_种族列表, On洪荒_种族列表);
    }

    private void OnDisable()
    {
        NetworkFactory.RemoveSubEventListener(SubEventCode.洪荒_种族列表, On洪荒_种族列表);
    }
    protected override void OnStart()
    {
    }
    /// <summary>
    /// Rebuilds both lists from scratch on every reply. Both are cleared first, so a reply without
    /// parameter 1 leaves them empty and sets 已激活数量 to 0.
    /// </summary>
    void On洪荒_种族列表(EventData response)
    {
        已激活列表.Clear();
        未激活列表.Clear();
        if (GameUtils.TryReadDic(response.Parameters, 1, out IList 种族))
        {
            // Each element of parameter 1 must be a Dictionary<byte, object>, because the foreach
            // cast throws InvalidCastException on any other element type.
            foreach (Dictionary<byte, object> item in 种族)
            {
                // Fields are read by numeric key: 0 is the Id, 3 the name, 4 the level, 2 the
                // category, 13 the equipped flag and 7 the quality. The detail view reads the same
                // keys from its own reply.
                GameUtils.TryReadDic(item, 0, out ObjectId id);
                GameUtils.TryReadDic(item, 3, out string name);
                GameUtils.TryReadDic(item, 4, out int level);
                GameUtils.TryReadDic(item, 2, out string type);

                GameUtils.TryReadDic(item, 13, out bool isUsed);
                GameUtils.TryReadDic(item, 7, out QualityTypeCode 品质);
                var vm = new ItemViewModel() { Id = id, 名字 = name, 分类 = type,等级=level, 品质 = 品质, 颜色 = Color.red, 是否已装备 = isUsed };
                // The colour derived from the quality replaces the red given in the initializer.
                vm.颜色 = GameUtils.ToQualityColor(品质);
                // vm is declared inside the loop, so each lambda captures its own item and each
                // button sends that item's Id.
                vm.按钮 = new DelegateCommand(() =>
                {
                    点击按钮(vm);
                });
                
                // Every entry goes into exactly one of the two lists, chosen by the flag read from
                // key 13.
                if (isUsed)
                {
                    已激活列表.Add(vm);
                }
                else
                {
                    未激活列表.Add(vm);
                }
                // The sprite is picked by exact display name. Names not listed keep modelId at 0,
                // which gives the default sprite unless 0 is itself a defined ModelTypeId.
                short modelId = 0;
                if (name == "进化王者")
                {
                    modelId = (short)ModelTypeId.人族;
                }
                else if (name == "丧尸帝王")
                {
                    modelId = (short)ModelTypeId.丧尸;
                }
                else if (name == "虫族统领")
                {
                    modelId = (short)ModelTypeId.虫族;
                }
                else if (name == "修仙尊者")
                {
                    modelId = (short)ModelTypeId.修仙者;
                }
                // Enum.IsDefined needs the boxed short to match ModelTypeId's underlying type,
                // otherwise it throws ArgumentException.
                if (Enum.IsDefined(typeof(ModelTypeId), modelId))
                {
                    vm.Sprite = ((ModelTypeId)modelId).ToString();
                }
                else
                {
                    vm.Sprite = ModelTypeId.默认人族.ToString();
                }

            }
        }
        // Set once, after both lists are filled, from the equipped list's count.
        已激活数量 = 已激活列表.Count;
    }
    private void 点击按钮(ItemViewModel vm)
    {
        Debug.LogFormat("洪荒_种族详情:"+vm.Id);
        // Only the Id is sent. The detail view then fills its fields from the reply and shows its
        // page.
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_种族详情, vm.Id);
    }
    public ObservableList<ItemViewModel> 已激活列表 { get; } = new ObservableList<ItemViewModel>();
    public ObservableList<ItemViewModel> 未激活列表 { get; } = new ObservableList<ItemViewModel>();
    /// <summary>
    /// Row data for one race entry. Every setter goes through SetProperty, so bound widgets see
    /// each change.
    /// </summary>
    public class ItemViewModel : BindableObject
    {
        public ObjectId Id;
        private Color _颜色;
        private string _分类;
        private string _sprite;
        private string _名字;
        private int _等级;
        private int _拥有数量;
        private int _升级需要数量;
        private bool _是否已装备;
        private QualityTypeCode _品质;
        private ICommand _按钮;

        public Color 颜色 { get => _颜色; set => SetProperty(ref _颜色, value); }
        public string 分类 { get => _分类; set => SetProperty(ref _分类, value); }
        public string Sprite { get => _sprite; set => SetProperty(ref _sprite, value); }
        public string 名字 { get => _名字; set => SetProperty(ref _名字, value); }
        public int 等级 { get => _等级; set => SetProperty(ref _等级, value); }
        public int 拥有数量 { get => _拥有数量; set => SetProperty(ref _拥有数量, value); }
        public int 升级需要数量 { get => _升级需要数量; set => SetProperty(ref _升级需要数量, value); }
        public bool 是否已装备 { get => _是否已装备; set => SetProperty(ref _是否已装备, value); }
        public QualityTypeCode 品质 { get => _品质; set => SetProperty(ref _品质, value); }
        public ICommand 按钮 { get => _按钮; set => SetProperty(ref _按钮, value); }
    }
    private int _已激活数量;
    public int 已激活数量
    {
        get => _已激活数量;
        set => SetProperty(ref _已激活数量, value);
    }

    /// <summary>
    /// Every show requests the full list again, and On洪荒_种族列表 then rebuilds both lists from the
    /// reply.
    /// </summary>
    public override void OnShowStart()
    {
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_种族列表);
    }
}
