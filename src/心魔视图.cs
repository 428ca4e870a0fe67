/*
 * Runs the 心魔 experience page. The server's init event sets the minimum, maximum and accumulated
 * experience. Each heartbeat event goes through Perform, which stores the new total and gain and
 * restarts a five-second countdown bar that Update drains every frame. OnShowStart and OnHide tell
 * the server when the page opens and closes, and isShow limits the gain bubble to when the page is
 * shown. A separate power-ranking event refills ItemList and the player's own rank and power.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using Hope.Common.Code;
using Peppermint.DataBinding;
using TMPro;
using UnityEngine;
public class 心魔视图 : BaseViewModel<心魔视图>
{
    public class ItemViewModel : BindableObject
    {
        public int PlayerId;
        string _名字;
        public string 名字 { get { return _名字; } set { SetProperty(ref _名字, value); } }

        int _rank;
        public int Rank { get { return _rank; } set { SetProperty(ref _rank, value); } }

        int _战力;
        public int 战力 { get { return _战力; } set { SetProperty(ref _战力, value); } }

    }

    public ObservableList<ItemViewModel> ItemList { get; } = new ObservableList<ItemViewModel>();

    bool isShow = false;

    void OnEnable()
    {
        NetworkFactory.AddSubEventListener(SubEventCode.洪荒_心魔_初始化, On洪荒_心魔_初始化);
        NetworkFactory.AddSubEventListener(SubEventCode.洪荒_心魔_心跳表演, On洪荒_心魔_心跳表演);
        NetworkFactory.AddSubEventListener(SubEventCode.排行榜_战力榜, On排行榜_战力榜);
    }

    void OnDisable()
    {
        NetworkFactory.RemoveSubEventListener(SubEventCode.洪荒_心魔_初始化, On洪荒_心魔_初始化);
        NetworkFactory.RemoveSubEventListener(SubEventCode.洪荒_心魔_心跳表演, On洪荒_心魔_心跳表演);
        NetworkFactory.RemoveSubEventListener(SubEventCode.排行榜_战力榜, On排行榜_战力榜);

    }

    void On洪荒_心魔_心跳表演(EventData response)
    {
        response.Parameters.TryReadDic(1, out int baseValue);
        response.Parameters.TryReadDic(2, out int addValue);

        Debug.LogFormat("心魔心跳:" + addValue);
        // Key 1 replaces the accumulated total rather than adding to it. Key 2 is only the gain
        // that gets shown.
        Perform(baseValue, addValue);
    }

    void On洪荒_心魔_初始化(EventData response)
    {
        response.Parameters.TryReadDic(1, out int min);
        response.Parameters.TryReadDic(2, out int max);
        response.Parameters.TryReadDic(3, out int baseValue);
        最小经验值 = min;
        最大经验值 = max;
        累积经验值 = baseValue;
    }

    protected override void OnStart()
    {
        领取经验按钮 = new DelegateCommand(On领取经验按钮);
    }

    private void On领取经验按钮()
    {
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_心魔_领取经验);
    }

    public override void OnShowStart()
    {
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_心魔_页面打开);
        isShow = true;
    }
    public void OnHide()
    {
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_心魔_页面关闭);
        isShow = false;
    }




    public void Perform(int baseValue, int addValue)
    {
        累积经验值 = baseValue;
        增加经验值 = addValue;
        // Setting the bar to full and the timer to zero restarts the countdown in Update.
        进度条 = 1;
        timeA = 0;
        if (isShow)
        {
            冒泡消息视图.ShowMessage(string.Format("经验值+{0}", addValue));
        }
    }

    ICommand _领取经验按钮;
    public ICommand 领取经验按钮 { get { return _领取经验按钮; } set { SetProperty(ref _领取经验按钮, value); } }

    float _进度条;
    public float 进度条 { get { return _进度条; } set { SetProperty(ref _进度条, value); } }

    string _进度条时间;
    public string 进度条时间 { get { return _进度条时间; } set { SetProperty(ref _进度条时间, value); } }

    int _累积经验值;
    public int 累积经验值 { get { return _累积经验值; } set { SetProperty(ref _累积经验值, value); } }

    int _增加经验值;
    public int 增加经验值 { get { return _增加经验值; } set { SetProperty(ref _增加经验值, value); } }

    int _最小经验值;
    public int 最小经验值 { get { return _最小经验值; } set { SetProperty(ref _最小经验值, value); } }

    int _最大经验值;
    public int 最大经验值 { get { return _最大经验值; } set { SetProperty(ref _最大经验值, value); } }
    private void On排行榜_战力榜(EventData response)
    {
        ItemList.Clear();
        // The list is cleared first, so a reply without key 1 leaves it empty. Each entry must be
        // a Dictionary<byte, object>, or the foreach cast throws.
        if (response.Parameters.TryReadDic(1, out IList list))
        {
            foreach (Dictionary<byte, object> item in list)
            {
                item.TryReadDic(1, out int rank);
                item.TryReadDic(2, out int playerId);
                item.TryReadDic(3, out string name);
                item.TryReadDic(4, out int power);
                var vm = new ItemViewModel()
                {
                    PlayerId = playerId,
                    Rank = rank,
                    名字 = name,
                    战力 = power,
                };
                ItemList.Add(vm);
            }
        }
        response.Parameters.TryReadDic(2, out int 排行);
        response.Parameters.TryReadDic(3, out int myPower);

        我的排名 = 排行;
        我的战力 = myPower;
    }

    private void 点击按钮(ItemViewModel vm)
    {
    }

    int _我的排名;
    public int 我的排名 { get { return _我的排名; } set { SetProperty(ref _我的排名, value); } }
    int _我的战力;
    public int 我的战力 { get { return _我的战力; } set { SetProperty(ref _我的战力, value); } }

    /// <summary>
    /// Seconds since the last Perform, capped at 5 in Update.
    /// </summary>
    float timeA = 0;
    private void Update()
    {
        timeA += Time.deltaTime;
        if (timeA >= 5)
        {
            timeA = 5;
        }

        // The bar and the timer both start at 0, so nothing updates until the first Perform. Once
        // ts reaches 0 the bar hits 0 and updates stop again. For example, timeA 1.3 gives ts 3.7,
        // a bar of 0.74 and the text 00:04, because Math.Ceiling rounds up.
        if (进度条 > 0)
        {
            var ts = 5 - timeA;
            进度条 = ts / 5;
            进度条时间 = TimeSpan.FromSeconds(Math.Ceiling(ts)).ToString("mm\\:ss");
        }
    }
}
