/*
 * Shows the player's skills split into equipped and unequipped lists. Showing the view sends a
 * skill-list request. The skill-list sub-event, heard only while the component is enabled,
 * rebuilds both lists from scratch and updates the equipped count. Each item carries its own
 * command, which requests that skill's details by Id.
 */
using Doozy.Runtime.UIManager.Containers;
using ExitGames.Client.Photon;
using Hope.Common.Code;
using Peppermint.DataBinding;
using System.Collections;
using System.Collections.Generic;
using Unity.Collections;
using UnityEngine;
using UnityEngine.UI;

public class 技能视图 : BaseViewModel<技能视图>
{
    public ObservableList<ItemViewModel> 已激活列表 { get; } = new ObservableList<ItemViewModel>();
    public ObservableList<ItemViewModel> 未激活列表 { get; } = new ObservableList<ItemViewModel>();
    public class ItemViewModel : BindableObject
    {
        public MongoDB.Bson.ObjectId Id;
        private Color _颜色;
        private string _分类;
        private string _名字;
        private int _等级;
        private int _拥有数量;
        private int _升级需要数量;
        private QualityTypeCode _品质;
        private ICommand _按钮;

        public Color 颜色 { get => _颜色; set => SetProperty(ref _颜色, value); }
        public string 分类 { get => _分类; set => SetProperty(ref _分类, value); }
        public string 名字 { get => _名字; set => SetProperty(ref _名字, value); }
        public int 等级 { get => _等级; set => SetProperty(ref _等级, value); }
        public int 拥有数量 { get => _拥有数量; set => SetProperty(ref _拥有数量, value); }
        public int 升级需要数量 { get => _升级需要数量; set => SetProperty(ref _升级需要数量, value); }
        public QualityTypeCode 品质 { get => _品质; set => SetProperty(ref _品质, value); }
        public ICommand 按钮 { get => _按钮; set => SetProperty(ref _按钮, value); }
    }

    /// <summary>
    /// Backing field for 已激活数量, which mirrors 已激活列表.Count after each list refresh.
    /// </summary>
    private int _已激活数量;
    
    private void OnEnable()
    {
        NetworkFactory.AddSubEventListener(SubEventCode.洪荒_技能列表, On洪荒_技能列表);
    }
    private void OnDisable()
    {
        NetworkFactory.RemoveSubEventListener(SubEventCode.洪荒_技能列表, On洪荒_技能列表);
    }

    protected override void OnStart() { }

    private void On洪荒_技能列表(EventData response)
    {
        // Both lists are cleared before anything is read, so a reply without an Items entry leaves
        // them empty and the count at 0.
        已激活列表.Clear();
        未激活列表.Clear();

        if (GameUtils.TryReadDic(response.Parameters, (byte)ParameterCode.Items, out IList list))
        {
            // Each element must be a Dictionary<byte, object>; the foreach cast throws
            // InvalidCastException on any other type.
            foreach (Dictionary<byte, object> item in list)
            {
                GameUtils.TryReadDic(item, (byte)ParameterCode.Id, out MongoDB.Bson.ObjectId Id);
                GameUtils.TryReadDic(item, (byte)ParameterCode.名字, out string 名字);
                GameUtils.TryReadDic(item, (byte)ParameterCode.分类, out string 分类);
                GameUtils.TryReadDic(item, (byte)ParameterCode.拥有数量, out int 拥有数量);
                GameUtils.TryReadDic(item, (byte)ParameterCode.等级, out int 等级);
                GameUtils.TryReadDic(item, (byte)ParameterCode.是否已装备, out bool 是否已装备);
                GameUtils.TryReadDic(item, (byte)ParameterCode.品质, out QualityTypeCode 品质);
                var vm = new ItemViewModel
                {
                    Id = Id,
                    名字 = 名字,
                    拥有数量 = 拥有数量,
                    品质 = 品质,
                    颜色 = Color.red,
                    分类 = 分类,
                    等级 = 等级,
                };
                // The initializer's red colour and raw name are overwritten here by the quality
                // colour and by the display name from NameManager.
                vm.名字 = NameManager.GetName(vm.名字);
                vm.颜色 = GameUtils.ToQualityColor(品质);
                // vm is declared inside the loop, so each lambda captures its own item and sends
                // that item's Id.
                vm.按钮 = new DelegateCommand(() => { 点击按钮(vm); });
                if (是否已装备)
                    已激活列表.Add(vm);
                else
                    未激活列表.Add(vm);
            }
        }

        已激活数量 = 已激活列表.Count;
    }

    private void 点击按钮(ItemViewModel vm)
    {
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_技能详情, vm.Id);
    }

    public int 已激活数量
    {
        get => _已激活数量;
        set => SetProperty(ref _已激活数量, value);
    }
    public override void OnShowStart()
    {
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_技能列表);
    }
}
