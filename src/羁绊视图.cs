/*
 * Keeps a bindable list of entries in step with the server. OnShowStart sends the list request.
 * The reply arrives through a sub-event listener, registered only while the component is enabled,
 * and rebuilds ItemList from scratch. Each entry gets its own command, which sends an upgrade
 * operation carrying that entry's Id.
 */
using Doozy.Runtime.UIManager.Containers;
using Hope.Common.Code;
using Newtonsoft.Json.Linq;
using Peppermint.DataBinding;
using UnityEngine;
using UnityEngine.UI;

public class 羁绊视图 : BaseViewModel<羁绊视图>
{
    protected void OnEnable()
    {
        NetworkFactory.AddSubEventListener(SubEventCode.洪荒_羁绊列表, On洪荒_羁绊列表);
    }
    protected void OnDisable()
    {
        NetworkFactory.RemoveSubEventListener(SubEventCode.洪荒_羁绊列表, On洪荒_羁绊列表);
    }
    protected override void OnStart()
    {

    }

    void On洪荒_羁绊列表(ExitGames.Client.Photon.EventData response)
    {
        // Cleared before reading, so a reply without key 1 leaves the list empty.
        ItemList.Clear();

        if (GameUtils.TryReadDic(response.Parameters, 1, out System.Collections.IList list))
        {
            // Each element must be a Dictionary<byte, object>; keys 1 to 5 hold the id, name,
            // level, description and active flag.
            foreach (System.Collections.Generic.Dictionary<byte, object> item in list)
            {

                GameUtils.TryReadDic(item, 1, out int id);

                GameUtils.TryReadDic(item, 2, out string name);
                GameUtils.TryReadDic(item, 3, out int rank);
                GameUtils.TryReadDic(item, 4, out string description);
                GameUtils.TryReadDic(item, 5, out bool isActive);
                ItemViewModel vm = new ItemViewModel
                {
                    Id = id,
                    介绍 = description,
                    名字 = name,
                    等级 = rank,
                    IsActive = isActive
                };
                // The lambda captures vm, which is a fresh local on each pass, so every button
                // sends its own entry's Id rather than the last entry's.
                vm.按钮 = new DelegateCommand(() =>
                      {
                          点击按钮(vm);

                      });
                ItemList.Add(vm);
            }
        }
    }
    void 点击按钮(ItemViewModel vm)
    {

        NetworkFactory.SendOperationEvent((short)OperationEventCode.洪荒_羁绊升级,vm.Id);
    }
    public override void OnShowStart()
    {

        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_羁绊列表);
    }
    public ObservableList<ItemViewModel> ItemList { get; } = new ObservableList<ItemViewModel>();

    public class ItemViewModel : BindableObject
    {
        /// <summary>
        /// A plain field, not a bindable property; 点击按钮 reads it when it builds the upgrade
        /// operation.
        /// </summary>
        public int Id;
        public string 介绍
        {
            get { return this._介绍; }
            set { this.SetProperty<string>(ref this._介绍, value, "介绍"); }
        }
        public string 名字
        {
            get { return this._名字; }
            set { this.SetProperty<string>(ref this._名字, value, "名字"); }
        }
        public int 等级
        {
            get { return this._等级; }
            set { this.SetProperty<int>(ref this._等级, value, "等级"); }
        }
        public bool IsActive
        {
            get { return this._isActive; }
            set { this.SetProperty<bool>(ref this._isActive, value, "IsActive"); }
        }
        public ICommand 按钮
        {
            get { return this._按钮; }
            set { this.SetProperty<ICommand>(ref this._按钮, value, "按钮"); }
        }
        private string _介绍;
        private string _名字;
        private int _等级;
        private bool _isActive;
        private ICommand _按钮;
    }
}
