/*
 * Shows a server-supplied list of cultivation entries and lets the player upgrade each one.
 * OnShowStart sends a list request, and the reply arrives as a sub-event that On洪荒_修行列表 turns into
 * ItemList rows. Each row holds a command that sends an upgrade request with that row's id. The
 * listener is attached only between OnEnable and OnDisable, so replies that arrive while the
 * component is disabled are not handled. Every reply clears and rebuilds the whole list, so the
 * view shows the last reply handled.
 */
using System.Collections;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using Hope.Common.Code;
using MongoDB.Bson;
using Peppermint.DataBinding;
using UnityEngine;
using UnityEngine.UI;

public class 洪荒修行视图 : BaseViewModel<洪荒修行视图>
{
    public class ItemViewModel : BindableObject
    {
        public ObjectId Id;

        private Color _颜色;

        private string _分类;
        private string _名字;
        private string _描述;
        private int _等级;
        private string _消耗详情;
        private int _拥有数量;
        private int _升级需要数量;
        private QualityTypeCode _品质;
        private ICommand _按钮;

        public Color 颜色
        {
            get => _颜色;
            set => SetProperty(ref _颜色, value);
        }

        public string 分类
        {
            get => _分类;
            set => SetProperty(ref _分类, value);
        }

        public string 名字
        {
            get => _名字;
            set => SetProperty(ref _名字, value);
        }

        public string 描述
        {
            get => _描述;
            set => SetProperty(ref _描述, value);
        }

        public int 等级
        {
            get => _等级;
            set => SetProperty(ref _等级, value);
        }

        public string 消耗详情
        {
            get => _消耗详情;
            set => SetProperty(ref _消耗详情, value);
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
    /// Bound list of rows; each list reply replaces its whole contents, and no row is edited in
    /// place.
    /// </summary>
    public ObservableList<ItemViewModel> ItemList { get; } = new ObservableList<ItemViewModel>();

    private void OnEnable()
    {
        // OnDisable removes the same handler for the same code, so there is one subscription per
        // enabled period.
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
        // Clearing first means a reply without the ArrayList parameter leaves the list empty
        // rather than showing old rows.
        ItemList.Clear();
        if (GameUtils.TryReadDic(response.Parameters, (byte)ParameterCode.ArrayList, out IList arr))
        {
            // foreach casts each element to Dictionary<byte, object>, so an element of any other
            // type throws InvalidCastException and stops the rebuild partway.
            foreach (Dictionary<byte, object> info in arr)
            {
                // The return values are ignored, so a missing key leaves the local at whatever the
                // helper writes on failure, and the row is still added.
                GameUtils.TryReadDic(info, (byte)ParameterCode.ID, out ObjectId id);//唯一id
                GameUtils.TryReadDic(info, (byte)ParameterCode.Name, out string name);//名称
                GameUtils.TryReadDic(info, (byte)ParameterCode.Description, out string description);//描述
                GameUtils.TryReadDic(info, (byte)ParameterCode.Level, out int level);//等级
                GameUtils.TryReadDic(info, (byte)ParameterCode.Quality, out QualityTypeCode quality);//品质
                GameUtils.TryReadDic(info, (byte)ParameterCode.Lingshi, out int 消耗灵石);//消耗下品灵石
                GameUtils.TryReadDic(info, (byte)ParameterCode.ZhongpinLingshi, out int 消耗中品灵石);//消耗中品灵石
                GameUtils.TryReadDic(info, (byte)ParameterCode.ShangpinLingshi, out int 消耗上品灵石);//消耗上品灵石

                // Two server names are shown under other labels: 法防 becomes 血量 and 物防 becomes 防御;
                // any other name passes through unchanged.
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
                    描述 = description,
                    等级 = level,
                    品质 = quality,
                    颜色 = Color.red,
                };
                // The cost text starts with a header and gets one line for each currency whose
                // amount is above zero; e.g. amounts 100, 0 and 2 give 升级消耗\n100灵石\n2上品灵石, and all
                // zero leaves only the header.
                string 消耗详情 = "升级消耗";
                if (消耗灵石 > 0)
                {
                    消耗详情 += $"\n{消耗灵石}灵石";
                }
                if (消耗中品灵石 > 0)
                {
                    消耗详情 += $"\n{消耗中品灵石}中品灵石";
                }
                if (消耗上品灵石 > 0)
                {
                    消耗详情 += $"\n{消耗上品灵石}上品灵石";
                }
                vm.消耗详情 = 消耗详情;
                // The colour is derived from the quality, replacing the red set in the
                // initializer.
                vm.颜色 = GameUtils.ToQualityColor(quality);
                // The lambda captures this iteration's vm, so each row's button sends its own Id.
                vm.按钮 = new DelegateCommand(() => { 点击按钮(vm); });
                ItemList.Add(vm);
            }
        }
    }

    private void 点击按钮(ItemViewModel vm)
    {
        // Only the id is sent and nothing changes locally, so a row shows its new level only after
        // a later list reply is handled.
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_修行_升级, new object[] { vm.Id });
    }

    public override void OnShowStart()
    {
        // The parameter array is empty; On洪荒_修行列表 handles the reply only if the component is
        // enabled when it arrives.
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_修行列表, new object[] { });
    }
}
