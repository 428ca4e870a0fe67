/*
 * Rebuilds a bindable list of progress entries from the 洪荒_预约_请求列表 sub-event. Each entry has an
 * id, a name, current and target amounts, a progress fraction and its own command. The listener
 * exists only between OnEnable and OnDisable, and OnShowStart sends no request, so the list
 * changes only when that event arrives while the view is enabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Doozy.Runtime.Signals;
using ExitGames.Client.Photon;
using Hope.Common.Code;
using MongoDB.Bson;
using Peppermint.DataBinding;
using UnityEngine;
using Random = System.Random;

public class 预约里程碑视图 : BaseViewModel<预约里程碑视图>
{
    private void OnEnable()
    {
        NetworkFactory.AddSubEventListener(SubEventCode.洪荒_预约_请求列表, On洪荒_预约_请求列表);
    }

    private void OnDisable()
    {
        NetworkFactory.RemoveSubEventListener(SubEventCode.洪荒_预约_请求列表, On洪荒_预约_请求列表);
    }

    private void On洪荒_预约_请求列表(EventData response)
    {
        // Key 1 holds a list. The foreach casts each element to Dictionary<byte, object>, so an
        // element of any other type throws InvalidCastException partway through, after earlier
        // rows were already added.
        GameUtils.TryReadDic(response.Parameters, 1, out IList items);
        // Clearing first makes each event replace the entries rather than append to them.
        ItemList.Clear();
        foreach (Dictionary<byte, object> item in items)
        {
            GameUtils.TryReadDic(item, 1, out int id);
            GameUtils.TryReadDic(item, 2, out string name);
            GameUtils.TryReadDic(item, 3, out int myAmount);
            GameUtils.TryReadDic(item, 4, out int targetAmount);
            var vm = new ItemViewModel();
            vm.Id           = id;
            vm.Name         = name;
            vm.MyAmount     = myAmount;
            vm.TargetAmount = targetAmount;
            // Float fraction, not clamped: 30 of 120 gives 0.25, and 150 of 120 gives 1.25. A
            // target of 0 gives Infinity, or NaN when the amount is also 0.
            vm.Bar          = (float)myAmount / targetAmount;
            // vm is declared inside the loop, so each lambda captures its own entry and each
            // button passes its own row.
            vm.按钮           = new DelegateCommand(() => { OnClickItem(vm); });
            ItemList.Add(vm);
        }
    }

    private void OnClickItem(ItemViewModel vm)
    {
    }


    #region 属性

    public ObservableList<ItemViewModel> ItemList { get; set; } = new ObservableList<ItemViewModel>();

    #endregion

    protected override void OnStart()
    {
    }

    public override void OnShowStart()
    {
    }

    #region 类型定义

    /// <summary>
    /// Row model for one entry. Each setter goes through SetProperty, so a bound row updates when a
    /// value changes.
    /// </summary>
    public class ItemViewModel : BindableObject
    {
        private int          _id;
        private string       _icon;
        private string       _name;
        private int          _myAmount;
        private int          _targetAmount;
        private float        _bar;
        private ICommand     _按钮;


        #region 属性

        public int Id
        {
            get => this._id;
            set => this.SetProperty(ref _id, value);
        }

        public string Icon
        {
            get => this._icon;
            set => this.SetProperty(ref _icon, value);
        }

        public string Name
        {
            get => this._name;
            set => this.SetProperty(ref _name, value);
        }

        public int MyAmount
        {
            get => this._myAmount;
            set => this.SetProperty(ref _myAmount, value);
        }

        public int TargetAmount
        {
            get => this._targetAmount;
            set => this.SetProperty(ref _targetAmount, value);
        }

        public float Bar
        {
            get => this._bar;
            set => this.SetProperty(ref _bar, value);
        }

        public ICommand 按钮
        {
            get => this._按钮;
            set => this.SetProperty(ref _按钮, value);
        }
        #endregion
    }

    #endregion
}
