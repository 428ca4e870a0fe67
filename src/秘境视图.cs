/*
 * Drives the secret-realm exploration page: on show it asks the server for the current state, and
 * two sub-event handlers turn replies into a newest-first message log, a remaining-time countdown
 * and a progress bar. The remaining seconds are shared by the handlers and the CountDown
 * coroutine, which lowers them once a second down to 0 and refreshes 剩余时间文本 and 进行中. Each
 * heartbeat also calls Perform, which refills 进度条, and Update drains it over the 10-second
 * interval. Buttons send reset or start-exploration requests with a tier byte.
 */
using ExitGames.Client.Photon;
using Hope.Common.Code;
using MongoDB.Bson;
using Peppermint.DataBinding;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class 秘境视图 : BaseViewModel<秘境视图>
{
    bool isShow = false;
    /// <summary>
    /// Seconds left in the current exploration. Both handlers overwrite it with the server value,
    /// and CountDown decrements it without going below 0.
    /// </summary>
    int 剩余时间 = 0;
    private void OnEnable()
    {
        NetworkFactory.AddSubEventListener(SubEventCode.秘境_初始化, On洪荒_秘境_初始化);
        NetworkFactory.AddSubEventListener(SubEventCode.秘境_探索心跳, On洪荒_秘境_心跳表演);
    }

    private void OnDisable()
    {
        NetworkFactory.RemoveSubEventListener(SubEventCode.秘境_初始化, On洪荒_秘境_初始化);
        NetworkFactory.RemoveSubEventListener(SubEventCode.秘境_探索心跳, On洪荒_秘境_心跳表演);
    }
    /// <summary>
    /// Each heartbeat adds one message, replaces the remaining time with the server value, and
    /// restarts the bar.
    /// </summary>
    void On洪荒_秘境_心跳表演(EventData response)
    {
        GameUtils.TryReadDic(response.Parameters, 1, out string content);
        GameUtils.TryReadDic(response.Parameters, 2, out int time);
        AddMessage(content);

        剩余时间 = time;
        更新剩余时间();
        Perform();
    }
    /// <summary>
    /// Replaces the whole log. ItemList is cleared and each string is added in order, and because
    /// AddMessage inserts at 0 the last string ends up at the top.
    /// </summary>
    void On洪荒_秘境_初始化(EventData response)
    {
        GameUtils.TryReadDic(response.Parameters, 1, out IList list);
        GameUtils.TryReadDic(response.Parameters, 2, out int time);
        剩余时间 = time;
        更新剩余时间();
        ItemList.Clear();
        // The foreach cast requires every element of the list to be a string.
        foreach (string content in list)
        {
            AddMessage(content);
        }

    }

    public ObservableList<ItemViewModel> ItemList { get; } = new ObservableList<ItemViewModel>();
    /// <summary>
    /// Loops for as long as the coroutine runs. It decrements only while 剩余时间 is positive but
    /// refreshes the text every second, so the text settles at 00:00.
    /// </summary>
    IEnumerator CountDown()
    {
        while (true)
        {
            yield return new WaitForSeconds(1f);
            if (剩余时间 > 0)
            {
                剩余时间--;
            }
            更新剩余时间();
        }
    }
    private void 更新剩余时间()
    {
        if (剩余时间 > 0)
        {
            进行中 = true;
        }
        else
        {
            进行中 = false;
        }
        // The "mm\:ss" format drops hours. For example, 75 gives 01:15, and 3700 gives 01:40.
        TimeSpan ts = TimeSpan.FromSeconds(剩余时间);
        剩余时间文本 = ts.ToString("mm\\:ss");
    }

    void AddMessage(string message)
    {
        
        // The stamp is not wall-clock time. It is ten seconds per entry, counting this one, so the
        // first message after a clear reads 00:10 and the third reads 00:30.
        TimeSpan ts = TimeSpan.FromSeconds((ItemList.Count + 1) * 10);
        var newText = ts.ToString("mm\\:ss") + " " + message;
        var vm = new ItemViewModel();
        vm.内容 = newText;
        // Inserting at index 0 keeps the newest message first.
        ItemList.Insert(0, vm);
    }
    protected override void OnStart()
    {
        // The countdown is started once here and runs independently of the server events.
        StartCoroutine(CountDown());
        重置秘境按钮 = new DelegateCommand(On重置秘境按钮);
        探索初级秘境按钮 = new DelegateCommand(On探索初级秘境按钮);
        探索中级秘境按钮 = new DelegateCommand(On探索中级秘境按钮);
        探索高级秘境按钮 = new DelegateCommand(On探索高级秘境按钮);

    }

    private void On重置秘境按钮()
    {
        NetworkFactory.SendOperationEvent(OperationEventCode.秘境_重置);
    }

    private void On探索初级秘境按钮()
    {
        // The tier goes out as a byte cast of MiJingTypeCode. The medium and high buttons differ
        // only in that value.
        NetworkFactory.SendOperationEvent(OperationEventCode.秘境_开始探索, (byte)MiJingTypeCode.初级);
    }
    private void On探索中级秘境按钮()
    {
        NetworkFactory.SendOperationEvent(OperationEventCode.秘境_开始探索, (byte)MiJingTypeCode.中级);
    }
    private void On探索高级秘境按钮()
    {
        NetworkFactory.SendOperationEvent(OperationEventCode.秘境_开始探索, (byte)MiJingTypeCode.高级);
    }
    public override void OnShowStart()
    {
        // The reply arrives as the 秘境_初始化 sub-event and rebuilds the log and the countdown.
        NetworkFactory.SendOperationEvent(OperationEventCode.秘境_初始化);
        isShow = true;
    }
    public void OnHide()
    {
        // Sends a leave notice with no parameters, so the server is told the page has closed.
        NetworkFactory.SendOperationEvent(OperationEventCode.秘境_离开页面);
        isShow = false;
    }
    /// <summary>
    /// Filling the bar and zeroing elapsed lets Update drain the bar over one interval.
    /// </summary>
    public void Perform()
    {
        进度条 = 1;
        elapsed = 0;
    }

    public ICommand 重置秘境按钮 { get => _重置秘境按钮; set => SetProperty(ref _重置秘境按钮, value); }
    public ICommand 探索初级秘境按钮 { get => _探索初级秘境按钮; set => SetProperty(ref _探索初级秘境按钮, value); }
    public ICommand 探索中级秘境按钮 { get => _探索中级秘境按钮; set => SetProperty(ref _探索中级秘境按钮, value); }
    public ICommand 探索高级秘境按钮 { get => _探索高级秘境按钮; set => SetProperty(ref _探索高级秘境按钮, value); }
    public float 进度条 { get => _进度条; set => SetProperty(ref _进度条, value); }
    public string 进度条时间 { get => _进度条时间; set => SetProperty(ref _进度条时间, value); }
    public string 剩余时间文本 { get => _剩余时间文本; set => SetProperty(ref _剩余时间文本, value); }
    public bool 进行中 { get => _进行中; set => SetProperty(ref _进行中, value); }
    /// <summary>
    /// One line of the exploration log, holding text that already includes its stamp.
    /// </summary>
    public class ItemViewModel : BindableObject
    {
        private string _内容;

        public string 内容 { get => _内容; set => SetProperty(ref _内容, value); }
    }
    private void 点击按钮(ItemViewModel vm)
    {
    }


    private ICommand _重置秘境按钮;

    private ICommand _探索初级秘境按钮;

    private ICommand _探索中级秘境按钮;

    private ICommand _探索高级秘境按钮;

    private float _进度条;

    private string _进度条时间;

    private string _剩余时间文本;

    private bool _进行中;

    private int _我的排名;

    private int _我的战力;

    /// <summary>
    /// Length of one bar cycle in seconds, and the divisor that maps the remaining time to a fill
    /// between 0 and 1.
    /// </summary>
    float interval = 10;

    /// <summary>
    /// Seconds since the last Perform. Perform resets it and Update caps it at interval.
    /// </summary>
    float elapsed = 0;
    // Update is called once per frame
    void Update()
    {
        elapsed += Time.deltaTime;
        // elapsed is clamped at interval so remaining never goes negative. The bar then bottoms out at 0
        // and stops updating.
        if (elapsed >= interval)
        {
            elapsed = interval;
        }
        // Once 进度条 reaches 0 this block is skipped, so 进度条时间 keeps 00:00 until the next Perform.
        // Before the first heartbeat the bar is 0 and nothing is shown.
        if (进度条 > 0)
        {
            var remaining = interval-elapsed;
            // For example, an elapsed time of 2.5 gives a remaining time of 7.5, a bar of 0.75 and
            // a displayed time of 00:08.
            进度条 = remaining / interval;
            // Rounding up shows 00:01 until the interval has fully elapsed. For example, remaining of
            // 0.2 displays as 00:01.
            TimeSpan ts = TimeSpan.FromSeconds(Math.Ceiling(remaining));
            进度条时间 = ts.ToString("mm\\:ss");
            
        }
    }
    public int 我的排名 { get => _我的排名; set => SetProperty(ref _我的排名, value); }
    public int 我的战力 { get => _我的战力; set => SetProperty(ref _我的战力, value); }
}
