/*
 * Lists the 18 places in DaoChangType, each with a heat value and a personal score, sorted by heat
 * from highest to lowest. OnStart builds one entry per enum value with both numbers at zero. The
 * ranking sub-event, heard while the component is enabled, resets every entry to zero, copies in
 * the values it carries and sorts again. Clicking an entry sends its enum id as a byte, and
 * showing the view sends a ranking request.
 */
using Doozy.Runtime.UIManager.Components;
using ExitGames.Client.Photon;
using Hope.Common.Code;
using Peppermint.DataBinding;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class 拜访视图 : BaseViewModel<拜访视图>
{
    public ObservableList<ItemViewModel> ItemList { get; } = new ();
    public class ItemViewModel : BindableObject
    {
        public DaoChangType Id;
        private string _名字;
        private long _热度;
        private int _个人分数;
        private ICommand _按钮;
        public string 名字 { get => _名字; set => SetProperty(ref _名字, value); }
        public long 热度 { get => _热度; set => SetProperty(ref _热度, value); }
        public int 个人分数 { get => _个人分数; set => SetProperty(ref _个人分数, value); }
        public ICommand 按钮 { get => _按钮; set => SetProperty(ref _按钮, value); }
    }
    /// <summary>
    /// Byte-backed, with values 1 to 18 in declaration order. Each member name becomes the entry's
    /// display text through ToString, and its number is what the click handler sends.
    /// </summary>
    public enum DaoChangType : byte
    {
        金鳌岛碧游宫 = 1,
        东海蓬莱仙岛,
        大罗宫八景宫,
        昆仑山玉虚宫,
        灵鹫山圆觉洞,
        终南山玉柱洞,
        九仙山桃源洞,
        太华山云霄洞,
        二仙山麻姑洞,
        夹龙山飞云洞,
        乾元山金光洞,
        崆峒山元阳洞,
        五龙山云霄洞,
        九宫山白鹤洞,
        普陀山落伽洞,
        玉泉山金霞洞,
        金庭山玉屋洞,
        青峰山紫阳洞,
    }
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
        // Enum.GetValues returns the values in ascending order, so entries start in declaration
        // order before sorting.
        foreach (DaoChangType item in Enum.GetValues(typeof(DaoChangType)))
        {
            var vm = new ItemViewModel();
            vm.Id = item;
            vm.名字 = item.ToString();
            vm.热度 = 0;
            vm.个人分数 = 0;
            vm.按钮 = new DelegateCommand(() => { 点击按钮(vm); });
            ItemList.Add(vm);
        }
        // Comparing y to x gives descending heat; since every heat is 0 at this point, the sort
        // does not rank anything yet.
        ItemList.Sort((x, y) => y.热度.CompareTo(x.热度));
    }

    private void On排行榜_消费榜(EventData response)
    {
        GameUtils.TryReadDic(response.Parameters, (byte)ParameterCode.Items, out IList list);
        // Resetting first means a place missing from the reply shows 0 instead of its previous
        // numbers.
        foreach (var item in ItemList)
        {
            item.个人分数 = 0;
            item.热度 = 0;
        }

        // A missing Items list becomes an empty array, so the reset above still takes effect.
        foreach (Dictionary<byte, object> item in list ?? new object[0])
        {
            GameUtils.TryReadDic(item, (byte)ParameterCode.Items, out DaoChangType dc_id);
            GameUtils.TryReadDic(item, (byte)ParameterCode.设置允许段数, out long 热度);
            GameUtils.TryReadDic(item, (byte)ParameterCode.个人分数, out int 个人分数);
            // Ids with no matching entry are skipped. Example: heat 30 for 东海蓬莱仙岛 and heat 50 for
            // 金鳌岛碧游宫 put 金鳌岛碧游宫 first after the sort below.
            var vm = ItemList.FirstOrDefault(p => p.Id == dc_id);
            if (vm != null)
            {
                vm.个人分数 = 个人分数;
                vm.热度 = 热度;
            }
        }
        ItemList.Sort((x, y) => y.热度.CompareTo(x.热度));
    }

    private void 点击按钮(ItemViewModel vm)
    {
        NetworkFactory.SendOperationEvent((short)OperationCode.开启神洲地图, (byte)vm.Id);
    }
    public override void OnShowStart()
    {
        NetworkFactory.SendOperationEvent((short)OperationCode.拉取化神排行);
    }
}
