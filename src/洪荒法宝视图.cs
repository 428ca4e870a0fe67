/*
 * Lists treasures from the server in two bound lists, activated and not yet activated, and lets
 * the player activate one. OnShowStart logs and sends a list request. The list sub-event, handled
 * only while the component is enabled, clears both lists, builds one row per entry and files it by
 * its IsEquipment flag. It then sets 已激活数量 to the activated count. Each row's command sends an
 * activation request with that row's Id, and the lists change only when the next list reply is
 * handled.
 */
using System.Collections;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using Hope.Common.Code;
using MongoDB.Bson;
using Peppermint.DataBinding;
using UnityEngine;
using UnityEngine.UI;

//洪荒主页_法宝：法宝激活
public class 洪荒法宝视图 : BaseViewModel<洪荒法宝视图>
{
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
            get => _分类;
            set => SetProperty(ref _分类, value);
        }

        public Color 颜色
        {
            get => _颜色;
            set => SetProperty(ref _颜色, value);
        }

        public string 名字
        {
            get => _名字;
            set => SetProperty(ref _名字, value);
        }

        public int 等级
        {
            get => _等级;
            set => SetProperty(ref _等级, value);
        }

        public int 拥有数量
        {
            get => _拥有数量;
            set => SetProperty(ref _拥有数量, value);
        }

        public int 升级需要数量
        {
            get => _升级需要数量;
            set => SetProperty(ref _升级需要数量, value);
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

    /// <summary>
    /// Rows whose IsEquipment flag was true in the last reply.
    /// </summary>
    public ObservableList<ItemViewModel> 已激活列表 { get; } = new ObservableList<ItemViewModel>();
    /// <summary>
    /// Rows whose IsEquipment flag was false in the last reply.
    /// </summary>
    public ObservableList<ItemViewModel> 未激活列表 { get; } = new ObservableList<ItemViewModel>();

    private int _已激活数量;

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
        // Both lists are cleared together, so each reply fully replaces the split.
        已激活列表.Clear();
        未激活列表.Clear();
        if (GameUtils.TryReadDic(response.Parameters, (byte)ParameterCode.ArrayList, out IList arr))
        {
            foreach (Dictionary<byte, object> info in arr)
            {
                GameUtils.TryReadDic(info, (byte)ParameterCode.ID, out ObjectId id); //唯一id
                GameUtils.TryReadDic(info, (byte)ParameterCode.Suffix, out string suffix); //后缀
                GameUtils.TryReadDic(info, (byte)ParameterCode.Name, out string name); //名称
                GameUtils.TryReadDic(info, (byte)ParameterCode.Level, out int level); //等级
                GameUtils.TryReadDic(info, (byte)ParameterCode.IsEquipment, out bool isEquipment);
                // Quality is read as a raw byte here; it is cast to QualityTypeCode for the row
                // and compared as a number below.
                GameUtils.TryReadDic(info, (byte)ParameterCode.Quality, out byte quality); //品质-颜色
                var vm = new ItemViewModel
                {
                    Id = id,
                    分类 = suffix,
                    名字 = name,
                    等级 = level,
                    品质 = (QualityTypeCode)quality,
                };

                // This colour is always overwritten below from the raw quality.
                vm.颜色 = GameUtils.ToQualityColor(vm.品质);
                // Raw values map to GameManager colours: 2 green, 3 blue, 4 red, 5 gold, and any
                // other value white; e.g. quality 3 gives 蓝色颜色.
                if (quality == 2)
                {
                    vm.颜色 = GameManager.Instance.绿色颜色;
                }
                else if (quality == 3)
                {
                    vm.颜色 = GameManager.Instance.蓝色颜色;
                }
                else if (quality == 4)
                {
                    vm.颜色 = GameManager.Instance.红色颜色;
                }
                else if (quality == 5)
                {
                    vm.颜色 = GameManager.Instance.金色颜色;
                }
                else
                {
                    vm.颜色 = GameManager.Instance.白色颜色;
                }
                // The lambda captures this iteration's vm, so each button sends its own Id.
                vm.按钮 = new DelegateCommand(() => { 点击按钮(vm); });
                if (isEquipment)
                {
                    已激活列表.Add(vm);
                }
                else
                {
                    未激活列表.Add(vm);
                }
            }
        }

        // Set after the loop, so it is 0 when the reply has no ArrayList parameter.
        已激活数量 = 已激活列表.Count;
    }

    private void 点击按钮(ItemViewModel vm)
    {
        // Only the id is sent; a row moves between the lists only after a later list reply is
        // handled.
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_法宝_激活, new object[] { vm.Id });
    }

    public int 已激活数量
    {
        get => _已激活数量;
        set => SetProperty(ref _已激活数量, value);
    }

    public override void OnShowStart()
    {
        Debug.LogFormat("洪荒_法宝列表A");
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_法宝列表, new object[] { });
    }
}
