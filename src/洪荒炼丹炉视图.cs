/*
 * Drives the alchemy-furnace page. Each time the page starts showing, OnShowStart sends the
 * recipe-list request. On丹方列表, registered while the component is enabled, rebuilds ItemList from
 * the reply together with Level and 提升. Each ItemViewModel gets its state flags, a formatted
 * remaining time and two commands that send its Id with a make or collect operation. From OnStart
 * onward, CountDown runs once a second and counts working recipes down locally until a new list
 * replaces them.
 */
using Hope.Common.Code;
using MongoDB.Bson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public  class 洪荒炼丹炉视图: BaseViewModel< 洪荒炼丹炉视图>
{
    private void OnEnable()
    {
        // Paired with the removal in OnDisable, so the handler is attached only while the
        // component is enabled and never twice.
        NetworkFactory.AddSubEventListener(SubEventCode.洪荒_炼丹炉_丹方列表, On丹方列表);

    }

    private void OnDisable()
    {
        NetworkFactory.RemoveSubEventListener(SubEventCode.洪荒_炼丹炉_丹方列表, On丹方列表);
    }
    protected override void OnStart()
    {
        // The first tick comes after one second and then repeats every second. Remaining times are
        // reset from received data only when On丹方列表 rebuilds the list.
        InvokeRepeating(nameof(CountDown), 1f, 1f);
    }
    /// <summary>
    /// Each call subtracts one second from every recipe that is working and not finished. OnStart
    /// invokes it once a second. For example, 237 becomes 236, shown as
    /// "0天00:03:56".
    /// </summary>
    public void CountDown()
    {
        foreach (var item in ItemList)
        {
            if (item.IsWorking && !item.IsFinished)
            {
                // A recipe reaches 0 on one tick and is marked finished on the next. RemainSecond
                // 1 becomes 0 and shows "0天00:00:00", then the following call sets IsFinished and
                // clears IsWorking. CanMake is left unchanged.
                if (item.RemainSecond > 0)
                {
                    item.RemainSecond--;
                    var ts = TimeSpan.FromSeconds(item.RemainSecond);
                    // %d gives whole days and hh gives only the 0–23 hour part, so 90061 seconds
                    // shows as "1天01:01:01" without counting the day twice.
                    string dayPart = ts.ToString("%d") + "天";
                    // 格式化时间部分为"00:03:57"
                    string timePart = ts.ToString(@"hh\:mm\:ss");
                    item.剩余时间 = dayPart + timePart;
                }
                else
                {
                    item.IsFinished = true;
                    item.IsWorking = false;
                }
            }
        }
    }

    private void On丹方列表(ExitGames.Client.Photon.EventData response)
    {
        // Cleared first, so if key 1 is missing the list ends up empty, while Level and 提升 are
        // still read below.
        ItemList.Clear();

        if (GameUtils.TryReadDic(response.Parameters, 1, out IList list))
        {
            // Each element must be a Dictionary<byte, object>, because the foreach cast throws for
            // any other type.
            foreach (Dictionary<byte, object> item in list)
            {
                GameUtils.TryReadDic(item, 1, out int id);
                GameUtils.TryReadDic(item, 2, out string name);
                GameUtils.TryReadDic(item, 3, out string description);
                GameUtils.TryReadDic(item, 4, out bool hasItem);
                GameUtils.TryReadDic(item, 5, out int speed);
                GameUtils.TryReadDic(item, 6, out int remainSecond);
                GameUtils.TryReadDic(item, 7, out bool isFinished);

                // Id is a plain field, not a notifying property, so it is set once here and then
                // read by the row's commands.
                var vm = new ItemViewModel { Id = id, 名字 = name, 描述 = description, HasItem = hasItem, Speed = speed, RemainSecond = remainSecond, IsFinished = isFinished };
                // A recipe with time left counts as working. For example, 300 seconds gives
                // IsWorking and "0天00:05:00".
                if (remainSecond > 0)
                    vm.IsWorking = true;

                // Making is offered only when the item is held, no time remains and the recipe is
                // not finished. For example, hasItem true, remainSecond 0 and isFinished false
                // give CanMake, but the same values with isFinished true leave it false.
                if (hasItem && remainSecond == 0 && !isFinished)
                    vm.CanMake = true;

                Debug.LogFormat("remainSecond=" + remainSecond.ToString());
                var ts = TimeSpan.FromSeconds(remainSecond);
                string dayPart = ts.ToString("%d") + "天";
                // 格式化时间部分为"00:03:57"
                string timePart = ts.ToString(@"hh\:mm\:ss");
                vm.剩余时间 = dayPart + timePart;

                // Each lambda captures the vm declared inside this iteration, so every row's
                // buttons send that row's Id and not the last one in the loop.
                vm.制作按钮 = new Peppermint.DataBinding.DelegateCommand(() => { 点击制作按钮(vm); });
                vm.领取按钮 = new Peppermint.DataBinding.DelegateCommand(() => { 点击领取按钮(vm); });

                ItemList.Add(vm);
            }

        }
        // Read whether or not key 1 held a list.
        GameUtils.TryReadDic(response.Parameters, 2, out int level);
        GameUtils.TryReadDic(response.Parameters, 3, out int 提升);
        this.Level = level;
        this.提升 = 提升;
    }

    private void 点击制作按钮(ItemViewModel vm)
    {
        Debug.LogFormat("点击制作:" + vm.Id.ToString());
        NetworkFactory.SendOperationEvent((short)OperationEventCode.洪荒_炼丹炉_开始制作, vm.Id);
    }

    private void 点击领取按钮(ItemViewModel vm)
    {
        Debug.LogFormat("点击领取:" + vm.Id.ToString());
        NetworkFactory.SendOperationEvent((short)OperationEventCode.洪荒_炼丹炉_领取仙丹, vm.Id);
    }
    public int Level { get => _level; set => SetProperty(ref _level, value); }
    public int 提升 { get => _提升; set => SetProperty(ref _提升, value); }
    /// <summary>
    /// Sends the list request with no payload each time the page starts showing. The reply is
    /// handled by On丹方列表 only while this component is enabled.
    /// </summary>
    public override void OnShowStart()
    {
        Debug.Log("On洪荒_炼丹炉_丹方列表");
        NetworkFactory.SendOperationEvent((short)OperationEventCode.洪荒_炼丹炉_丹方列表);
    }

    /// <summary>
    /// The same instance for the component's lifetime. On丹方列表 and CountDown change its items in
    /// place, so bindings stay attached.
    /// </summary>
    public  Peppermint.DataBinding.ObservableList<ItemViewModel> ItemList { get; } = new Peppermint.DataBinding.ObservableList<ItemViewModel>();

    /// <summary>
    /// Bindable row for one recipe. IsWorking, IsFinished and CanMake are derived in On丹方列表, and
    /// CountDown later updates IsWorking and IsFinished.
    /// </summary>
    public class ItemViewModel : Peppermint.DataBinding.BindableObject
    {
        public int Id;
        public bool HasItem { get => _hasItem; set => SetProperty(ref _hasItem, value); }
        public bool IsFinished { get => _isFinished; set => SetProperty(ref _isFinished, value); }
        public bool IsWorking { get => _isWorking; set => SetProperty(ref _isWorking, value); }
        public bool CanMake { get => _canMake; set => SetProperty(ref _canMake, value); }
        public int Speed { get => _speed; set => SetProperty(ref _speed, value); }
        /// <summary>
        /// Seconds left. CountDown lowers it by one per tick and never takes it below zero.
        /// </summary>
        public int RemainSecond { get => _remainSecond; set => SetProperty(ref _remainSecond, value); }
        private bool _hasItem;
        private bool _isFinished;
        private bool _isWorking;
        private bool _canMake;
        private int _speed;
        private int _remainSecond;

        public UnityEngine.Color 颜色 { get => _颜色; set => SetProperty(ref _颜色, value); }
        public string 分类 { get => _分类; set => SetProperty(ref _分类, value); }
        public string 剩余时间 { get => _剩余时间; set => SetProperty(ref _剩余时间, value); }
        public string 名字 { get => _名字; set => SetProperty(ref _名字, value); }
        public string 描述 { get => _描述; set => SetProperty(ref _描述, value); }
        public int 等级 { get => _等级; set => SetProperty(ref _等级, value); }
        public int 消耗 { get => _消耗; set => SetProperty(ref _消耗, value); }
        public int 拥有数量 { get => _拥有数量; set => SetProperty(ref _拥有数量, value); }
        public int 升级需要数量 { get => _升级需要数量; set => SetProperty(ref _升级需要数量, value); }
        public QualityTypeCode 品质 { get => _品质; set => SetProperty(ref _品质, value); }

        private UnityEngine.Color _颜色;
        private string _分类;
        private string _剩余时间;
        private string _名字;
        private string _描述;
        private int _等级;
        private int _消耗;
        private int _拥有数量;
        private int _升级需要数量;
        private QualityTypeCode _品质;
        public Peppermint.DataBinding.ICommand 制作按钮 { get => _制作按钮; set => SetProperty(ref _制作按钮, value); }
        public Peppermint.DataBinding.ICommand 领取按钮 { get => _领取按钮; set => SetProperty(ref _领取按钮, value); }
        private Peppermint.DataBinding.ICommand _制作按钮;
        private Peppermint.DataBinding.ICommand _领取按钮;
    }
    private int _level;
    private int _提升;
}
