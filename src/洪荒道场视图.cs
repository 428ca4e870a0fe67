/*
 * Lists every DaoChangType as a bindable row, ordered by 热度 from high to low, and refreshes 热度 and
 * 个人分数 from the 排行榜_消费榜 sub-event. OnShowStart asks the server for page data, and each row's
 * button sends its type as a byte. OnStart builds the rows once, and the event handler updates
 * them in place and sorts again.
 */
using DamageNumbersPro;
using ExitGames.Client.Photon;
using Hope.Common.Code;
using Peppermint.DataBinding;
using UnityEngine;
using System.Linq;
using System;
using Random = UnityEngine.Random;
using DG.Tweening;
using TMPro;

/// <summary>
/// 洪荒道场榜单页
/// </summary>
public class 洪荒道场视图 : BaseViewModel<洪荒道场视图>
{
    public ObservableList<ItemViewModel> ItemList { get; } = new();

    private void OnEnable()
    {
        NetworkFactory.AddSubEventListener(SubEventCode.排行榜_消费榜, On排行榜_消费榜);
    }

    private void OnDisable()
    {
        NetworkFactory.RemoveSubEventListener(SubEventCode.排行榜_消费榜, On排行榜_消费榜);
    }

    protected override void OnStart()
    {
        ItemList.Clear();
        // One row per enum value, in the enum's value order, before sorting.
        foreach (DaoChangType type in Enum.GetValues(typeof(DaoChangType)))
        {
            var vm = new ItemViewModel();
            vm.Id = type;
            vm.名字 = type.ToString();
            vm.热度 = 0;
            vm.个人分数 = 0;
            vm.按钮 = new DelegateCommand(() => { 点击按钮(vm); });
            ItemList.Add(vm);
        }

        // Negating CompareTo sorts from high to low: heats 5 and 9 put 9 first.
        ItemList.Sort((x, y) =>
        {
            return -x.热度.CompareTo(y.热度);
        });
    }

    void On排行榜_消费榜(EventData response)
    {
        GameUtils.TryReadDic(response.Parameters, 1, out System.Collections.IList data);

        // Scores are reset first, so rows missing from the response show 0.
        foreach (var vm in ItemList)
        {
            vm.个人分数 = 0;
            vm.热度 = 0;
        }

        foreach (System.Collections.Generic.Dictionary<byte, object> dic in data)
        {
            GameUtils.TryReadDic(dic, 1, out DaoChangType dc_id);
            GameUtils.TryReadDic(dic, 2, out long heat);
            GameUtils.TryReadDic(dic, 3, out int 个人分数);

            // Entries whose type matches no row are skipped.
            var vm = ItemList.FirstOrDefault(p => p.Id == dc_id);
            if (vm != null)
            {
                vm.个人分数 = 个人分数;
                vm.热度 = heat;
            }
        }

        ItemList.Sort((x, y) =>
        {
            return -x.热度.CompareTo(y.热度);
        });
    }

    void 点击按钮(ItemViewModel vm)
    {
        // The cast sends the enum's underlying value, so 金鳌岛碧游宫 sends 1.
        NetworkFactory.SendOperationEvent(
            (short)OperationEventCode.排行榜_献花,
            new object[] { (byte)vm.Id }
        );
    }

    public override void OnShowStart()
    {
        NetworkFactory.SendOperationEvent((short)OperationEventCode.排行榜_页面开启, System.Array.Empty<object>());
    }

    /// <summary>
    /// Values run from 1 to 18; the byte values are what the button sends, and what key 1 of each
    /// ranking entry is matched against.
    /// </summary>
    public enum DaoChangType : byte
    {
        金鳌岛碧游宫=1,
        东海蓬莱仙岛=2,
        大罗宫八景宫 = 3,
        昆仑山玉虚宫 = 4,
        灵鹫山圆觉洞 = 5,
        终南山玉柱洞 = 6,
        九仙山桃源洞 = 7,
        太华山云霄洞 = 8,
        二仙山麻姑洞 = 9,
        夹龙山飞云洞 = 10,
        乾元山金光洞 = 11,
        崆峒山元阳洞 = 12,
        五龙山云霄洞 = 13,
        九宫山白鹤洞 = 14,
        普陀山落伽洞 = 15,
        玉泉山金霞洞 = 16,
        金庭山玉屋洞 = 17,
        青峰山紫阳洞 = 18
    }

    public class ItemViewModel : BindableObject
    {
        /// <summary>
        /// A plain field with no change notification; it is set once, when the row is built.
        /// </summary>
        public DaoChangType Id;
        private string _名字;
        public string 名字
        {
            get => _名字;
            set => SetProperty(ref _名字, value);
        }

        private long _热度;
        public long 热度
        {
            get => _热度;
            set => SetProperty(ref _热度, value);
        }

        private int _个人分数;

        public int 个人分数
        {
            get => _个人分数;
            set => SetProperty(ref _个人分数, value);
        }

        private ICommand _按钮;

        public ICommand 按钮
        {
            get => _按钮;
            set => SetProperty(ref _按钮, value);
        }
    }
}
