/*
 * Drives the sect training-room screen. Showing it requests the room list, the server's reply
 * rebuilds the bound rows, and each row's button asks to start training in that room. While the
 * flow's active node is the training-room node, LateUpdate counts down active rooms every frame,
 * updating a progress bar and an hh:mm:ss label. When a room runs out, it is marked inactive and
 * the whole list is requested again. The list listener is registered only between OnEnable and
 * OnDisable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Doozy.Runtime.Nody;
using ExitGames.Client.Photon;
using Hope.Common.Code;
using Peppermint.DataBinding;
using UnityEngine;
using static NetworkFactory;

using Time = UnityEngine.Time;

public class 修真_练功房视图 : BaseViewModel<修真_练功房视图>
{
    Doozy.Runtime.Nody.FlowController flow; //流程控制器
    bool isFlowReady = false; //流程准备就绪
    /// <summary>
    /// Compared with the active flow node's name; the countdown runs only while this node is
    /// active.
    /// </summary>
    private string nodeName = "师门练功房";


    private void OnEnable()
    {
        NetworkFactory.AddSubEventListener(
            SubEventCode.修真_师门_练功房列表,
            On修真_师门_练功房列表
        );
    }

    private void OnDisable()
    {
        NetworkFactory.RemoveSubEventListener(
            SubEventCode.修真_师门_练功房列表,
            On修真_师门_练功房列表);
    }

    /// <summary>
    /// Clears the rows, then refills them from parameter 1 of the reply, which holds one byte-keyed
    /// dictionary per room.
    /// </summary>
    private void On修真_师门_练功房列表(EventData response)
    {
        GameUtils.TryReadDic(response.Parameters, 1, out System.Collections.IList 练功房列表); //1: 练功房列表 
        练功房内容列表.Clear();
        Debug.LogFormat("On修真_师门_练功房列表=" + 练功房列表.Count);
        foreach (Dictionary<byte, object> dic in 练功房列表)
        {
            GameUtils.TryReadDic(dic, 1,
                out byte 序号); //1: 序号 
            GameUtils.TryReadDic(dic, 2,
                out string 要求); //2: 满足练功房要求才能解锁 
            GameUtils.TryReadDic(dic, 3,
                out string 名称); //3: 名称，例如：初级练功房 
            GameUtils.TryReadDic(dic, 4,
                out int 经验加速百分比);  
            GameUtils.TryReadDic(dic, 5,
                out int 修炼时间分钟数);
            GameUtils.TryReadDic(dic, 6,
                out bool 是否激活); //6: 是否激活 
            GameUtils.TryReadDic(dic, 7,
                out float 剩余时间); //7: 剩余时间，单位秒
            GameUtils.TryReadDic(dic, 8,
                out int 时长); //8: 时长，单位秒
            var vm = new 练功房内容视图();
            vm.Id = 序号;
            vm.Duration = 时长;
            vm.RemainSecond = 剩余时间;
            // The percentage is divided by 100 and cast to int, which drops the fraction: 250
            // gives 2.5, stored as 2, and 50 gives 0.
            vm.修炼加速值 = (int)(经验加速百分比 / 100f);
            vm.房号 = 名称;
            vm.每日分钟数 = 修炼时间分钟数;
            vm.需求 = 要求;
            vm.已激活 = 是否激活;
            // Inactive rooms get an empty bar and label here because LateUpdate refreshes only
            // active ones. Active rooms stay blank until the first frame on this node fills them
            // in.
            if(!是否激活)
            {
                vm.练功进度条 = 0;
                vm.剩余时间 = "";
            }
            vm.按钮 = new DelegateCommand(() => { 点击开始师门练功按钮(vm); });
            练功房内容列表.Add(vm);
        }
    }

    /// <summary>
    /// Bound row for one room. Id, Duration and RemainSecond are plain fields used by the
    /// countdown, and only the properties notify the UI.
    /// </summary>
    public class 练功房内容视图 : BindableObject
    {
        public byte Id;
        public float Duration;
        public float RemainSecond;

        private ICommand _按钮;

        public ICommand 按钮
        {
            get => _按钮;
            set => SetProperty(ref _按钮, value);
        }

        private string _房号;

        public string 房号
        {
            get => _房号;
            set => SetProperty(ref _房号, value);
        }

        private string _需求;

        public string 需求
        {
            get => _需求;
            set => SetProperty(ref _需求, value);
        }

        private float _练功进度条;

        public float 练功进度条
        {
            get => _练功进度条;
            set => SetProperty(ref _练功进度条, value);
        }

        private int _修炼加速值;

        public int 修炼加速值
        {
            get => _修炼加速值;
            set => SetProperty(ref _修炼加速值, value);
        }

        private int _每日分钟数;

        public int 每日分钟数
        {
            get => _每日分钟数;
            set => SetProperty(ref _每日分钟数, value);
        }

        private bool _已激活;

        public bool 已激活
        {
            get => _已激活;
            set => SetProperty(ref _已激活, value);
        }

        private string _剩余时间;

        public string 剩余时间
        {
            get => _剩余时间;
            set => SetProperty(ref _剩余时间, value);
        }
    }

    public ObservableList<练功房内容视图> 练功房内容列表 { get; } = new();

    /// <summary>
    /// Sends the room's 序号 with the start request. The row becomes active only when a later list
    /// reply says so.
    /// </summary>
    private void 点击开始师门练功按钮(练功房内容视图 vm)
    {
        Debug.LogFormat("开始师门练功：" + vm.Id);
        NetworkFactory.SendOperationEvent(
            OperationEventCode.修真_师门_开始师门练功,
            vm.Id
        );
    }

    protected override void OnStart()
    {
    }

    protected override void Awake()
    {
        base.Awake();
        // Takes the first controller named "修真". If there is none, flow stays null and LateUpdate
        // never counts down.
        flow = FlowControllerManager.Instance.ControllerList.FirstOrDefault(p => p.name.Equals("修真"));
    }


    private void LateUpdate()
    {
        if (!isFlowReady && flow != null && flow.flow != null
            && flow.flow.activeNode != null)
            isFlowReady = true;

        if (isFlowReady)
        {
            if (flow.flow.activeNode.nodeName == nodeName)

                foreach (var vm in 练功房内容列表)
                {
                    if (vm.已激活)
                    {
                        if (vm.RemainSecond > 0)
                        {
                            vm.RemainSecond -= Time.deltaTime;
                            // Fraction of time left: with a Duration of 600 and 150 seconds
                            // remaining the bar reads 0.25, so it falls from 1 toward 0.
                            vm.练功进度条 = vm.RemainSecond / vm.Duration;
                            vm.剩余时间 = TimeSpan.FromSeconds(Math.Ceiling(vm.RemainSecond)).ToString(@"hh\:mm\:ss");
                        }
                        else
                        {
                            // Clearing the flag stops this row's countdown, so the list request
                            // below is sent once, and its reply rebuilds every row.
                            vm.已激活 = false;

                            NetworkFactory.SendOperationEvent(
                                OperationEventCode.修真_师门_练功房列表
                            );
                        }
                    }
                }
        }
    }

    private int _师门贡献;

    public int 师门贡献
    {
        get => _师门贡献;
        set => SetProperty(ref _师门贡献, value);
    }

    private string _师门职位;

    public string 师门职位
    {
        get => _师门职位;
        set => SetProperty(ref _师门职位, value);
    }

    public override void OnShowStart()
    {
        // Requests the room list each time the screen is shown; the rows refill when the reply
        // reaches On修真_师门_练功房列表.
        NetworkFactory.SendOperationEvent(
            OperationEventCode.修真_师门_练功房列表
        );
    }

    public void OnHide()
    {
    }
}
