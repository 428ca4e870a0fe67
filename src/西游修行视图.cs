/*
 * Lists cultivation items fetched from the server and starts cultivation for the one the player
 * clicks. Each time the view begins showing it requests the list. While the component is enabled,
 * the list sub-event rebuilds ItemList from the reply, and each item's button sends its Id with
 * the start operation.
 */
using System.Collections.Generic;
using ExitGames.Client.Photon;
using Hope.Common.Code;
using MongoDB.Bson;
using Peppermint.DataBinding;
using UnityEngine;

public class 西游修行视图 : BaseViewModel<西游修行视图>
{
    public ObservableList<ItemViewModel> ItemList { get; } = new();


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
        // Cleared first, so a reply without a list leaves the view empty.
        ItemList.Clear();
        if (GameUtils.TryReadDic(response.Parameters, (byte)E_XiuXing_Item.列表, out System.Collections.IList list))
        {
            foreach (System.Collections.Generic.Dictionary<byte, object> value in list)
            {
                GameUtils.TryReadDic(value, (byte)E_XiuXing_Item.Id, out ObjectId Id);
                GameUtils.TryReadDic(value, (byte)E_XiuXing_Item.名字, out string name);
                GameUtils.TryReadDic(value, (byte)E_XiuXing_Item.描述, out string intro);
                GameUtils.TryReadDic(value, (byte)E_XiuXing_Item.等级, out int level);
                GameUtils.TryReadDic(value, (byte)E_XiuXing_Item.品质, out QualityTypeCode quality);
                GameUtils.TryReadDic(value, (byte)E_XiuXing_Item.消耗, out int xiaoHao);
                // Two server names are replaced before display, 法防 with 血量 and 物防 with 防御; every
                // other name passes through unchanged.
                if (name == "法防") { name = "血量"; }
                else if (name == "物防") { name = "防御"; }
                ItemViewModel itemvm = new()
                {
                    Id = Id,
                    名字 = name,
                    描述 = intro,
                    等级 = level,
                    品质 = quality,
                    颜色 = Color.red,
                    消耗 = xiaoHao
                };

                // Replaces the red from the initializer with the quality colour before the item is
                // added, so the red never reaches the bound list.
                itemvm.颜色 = quality.ToQualityColor();

                // itemvm is declared inside the loop, so each button starts its own item.
                itemvm.按钮 = new DelegateCommand(() => 点击按钮(itemvm));

                ItemList.Add(itemvm);
            }
        }
    }

    private void 点击按钮(ItemViewModel vm)
    {
        NetworkFactory.SendOperationEvent(OperationEventCode.修行开始, vm.Id);
    }

    public override void OnShowStart()
    {
        // Sends the request only; the reply arrives as the 洪荒_修行列表 sub-event and is handled only
        // if the component is enabled by then.
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_修行列表);
    }


    /// <summary>
    /// 修行道具模型
    /// </summary>
    public class ItemViewModel : BindableObject
    {
        /// <summary>
        /// Plain field without change notification, read only when the item's button sends it.
        /// </summary>
        public ObjectId Id;
        Color _颜色;
        string _分类;
        string _名字;
        string _描述;
        int _等级;
        int _消耗;
        int _拥有数量;
        int _升级需要数量;
        QualityTypeCode _品质;
        ICommand _按钮;

        public Color 颜色 { get => _颜色; set => SetProperty(ref _颜色, value); }
        public string 分类 { get => _分类; set => SetProperty(ref _分类, value); }
        public string 名字 { get => _名字; set => SetProperty(ref _名字, value); }
        public string 描述 { get => _描述; set => SetProperty(ref _描述, value); }
        public int 等级 { get => _等级; set => SetProperty(ref _等级, value); }
        public int 消耗 { get => _消耗; set => SetProperty(ref _消耗, value); }
        public int 拥有数量 { get => _拥有数量; set => SetProperty(ref _拥有数量, value); }
        public int 升级需要数量 { get => _升级需要数量; set => SetProperty(ref _升级需要数量, value); }
        public QualityTypeCode 品质 { get => _品质; set => SetProperty(ref _品质, value); }
        public ICommand 按钮 { get => _按钮; set => SetProperty(ref _按钮, value); }
    }
}
