/*
 * Shows a list of dungeon entries from the server's monster-list sub-event, handled only while the
 * component is enabled. Each event clears the list, rebuilds it from the entries' fields and sets
 * 副本标题. Clicking an entry sends the "加载节点" signal for the 战斗 node, then the challenge operation
 * with that entry's Id. OnShowStart sends no request, so the list changes only when the event
 * arrives.
 */
using ExitGames.Client.Photon;
using Hope.Common.Code;
using MongoDB.Bson;
using Peppermint.DataBinding;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class 修真_副本活动视图 : BaseViewModel<修真_副本活动视图>
{
    

    public ObservableList<ItemViewModel> 副本活动列表 { get; } = new ObservableList<ItemViewModel>();

    public class ItemViewModel : BindableObject
    {
        /// <summary>
        /// A plain short field. Its only use is as the argument of the challenge operation.
        /// </summary>
        public short Id;

        private bool _是否通关;

        public  bool 是否通关
        {
            get => _是否通关;
            set => SetProperty(ref _是否通关, value);
        }

        private ICommand _按钮;

        public ICommand 按钮
        {
            get => _按钮;
            set => SetProperty(ref _按钮, value);
        }

        private string _名字;

        public string 名字
        {
            get => _名字;
            set => SetProperty(ref _名字, value);
        }

        private string _分类;

        public string 分类
        {
            get => _分类;
            set => SetProperty(ref _分类, value);
        }

        private int _等级;

        public int 等级
        {
            get => _等级;
            set => SetProperty(ref _等级, value);
        }

        private string _所需境界;

        public string 所需境界
        {
            get => _所需境界;
            set => SetProperty(ref _所需境界, value);
        }
    }

    private string _副本标题;
    public string 副本标题
    {
        get => _副本标题;
        set => SetProperty(ref _副本标题, value);
    }

    void OnEnable()
    {
        NetworkFactory.AddSubEventListener(SubEventCode.洪荒_怪物列表, On洪荒_怪物列表);
    }

    void OnDisable()
    {
        NetworkFactory.RemoveSubEventListener(SubEventCode.洪荒_怪物列表, On洪荒_怪物列表);
    }

    private void On洪荒_怪物列表(EventData response)
    {
        // Clearing before reading means an event without Param1 leaves the list empty, though the
        // title is still read below.
        副本活动列表.Clear();
        if (GameUtils.TryReadDic(response.Parameters, (byte)(ExResponseParameterCode.Param1), out IList list怪物))
        {
            foreach (Dictionary<byte, object> dic in list怪物)
            {
                // Entry fields use ResponseParameterCode keys, while the outer list and the title
                // use ExResponseParameterCode.
                GameUtils.TryReadDic(dic, (byte)(ResponseParameterCode.参数0), out short id);
                GameUtils.TryReadDic(dic, (byte)(ResponseParameterCode.参数3), out string 名字);
                GameUtils.TryReadDic(dic, (byte)(ResponseParameterCode.参数1), out string 分类);
                GameUtils.TryReadDic(dic, (byte)(ResponseParameterCode.参数4), out int 等级);
                GameUtils.TryReadDic(dic, (byte)(ResponseParameterCode.参数44), out bool 是否通关);
                ItemViewModel vm = new ItemViewModel()
                {
                    Id = id,
                    分类 = 分类,
                    名字 = 名字,
                    等级 = 等级,
                    所需境界 = ((境界类型)等级).ToString(),
                    是否通关 = 是否通关
                };
                vm.按钮 = new DelegateCommand(() => { 点击按钮(vm); });
                副本活动列表.Add(vm);
            }
        }
        // Read whether or not the list was present.
        GameUtils.TryReadDic(response.Parameters, (byte)ExResponseParameterCode.Param45, out string 标题);
        副本标题 = 标题;
    }

    private void 点击按钮(ItemViewModel vm)
    {
        // The battle node is asked to load before the challenge operation is sent.
        Doozy.Runtime.Signals.Signal.Send("加载节点", "战斗");
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_挑战, vm.Id);
    }

    protected override void OnStart()
    {

    }

    public override void OnShowStart()
    {

    }

    public void OnHide()
    {

    }
}
