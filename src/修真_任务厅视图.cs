/*
 * Shows the sect task hall: a task list rebuilt from the server and a countdown for each active
 * task. OnShowStart sends two requests, and the list sub-event replaces 任务内容列表 while the component
 * is enabled. LateUpdate runs countdowns only after the "修真" flow controller has an active node
 * and only while that node is 师门任务厅. An expired countdown asks for the list again, and clicking a
 * task sends its Id with the start operation.
 */
using DG.Tweening;
using ExitGames.Client.Photon;
using Hope.Common.Code;
using MongoDB.Bson;
using Peppermint.DataBinding;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class 修真_任务厅视图 : BaseViewModel<修真_任务厅视图>
{
    /// <summary>
    /// LateUpdate compares this with the flow's active node name, so countdowns pause while any
    /// other node is shown.
    /// </summary>
    private string nodeName = "师门任务厅";

    private Doozy.Runtime.Nody.FlowController flow;
    /// <summary>
    /// Latches to true the first time the flow has an active node and is never reset.
    /// </summary>
    bool isFlowReady;

    public ObservableList<任务内容视图> 任务内容列表 { get; } = new ObservableList<任务内容视图>();

    public class 任务内容视图 : BindableObject
    {
        /// <summary>
        /// Plain fields with no change notification. RemainSecond is lowered every frame, and the
        /// UI sees it only through 剩余时间 and 任务进度条.
        /// </summary>
        public byte Id;
        public float Duration;
        public float RemainSecond;

        private ICommand _按钮;
        public ICommand 按钮
        {
            get => _按钮;
            set => SetProperty(ref _按钮, value);
        }

        private string _任务名称;
        public string 任务名称
        {
            get => _任务名称;
            set => SetProperty(ref _任务名称, value);
        }

        private string _需求职位;
        public string 需求职位
        {
            get => _需求职位;
            set => SetProperty(ref _需求职位, value);
        }

        private int _任务奖励;
        public int 任务奖励
        {
            get => _任务奖励;
            set => SetProperty(ref _任务奖励, value);
        }

        private bool _已激活;
        public bool 已激活
        {
            get => _已激活;
            set => SetProperty(ref _已激活, value);
        }

        // 剩余时间
        private string _剩余时间;
        public string 剩余时间
        {
            get => _剩余时间;
            set => SetProperty(ref _剩余时间, value);
        }
        // 滑动条
        private float _任务进度条;
        public float 任务进度条
        {
            get => _任务进度条;
            set => SetProperty(ref _任务进度条, value);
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

    void OnEnable()
    {
        NetworkFactory.AddSubEventListener(SubEventCode.修真_师门_师门任务列表, On修真_师门_师门任务列表);
    }

    void OnDisable()
    {
        NetworkFactory.RemoveSubEventListener(SubEventCode.修真_师门_师门任务列表, On修真_师门_师门任务列表);
    }

    private void On修真_师门_师门任务列表(EventData response)
    {
        GameUtils.TryReadDic(response.Parameters, (byte)ExResponseParameterCode.Param1, out IList list任务);
        任务内容列表.Clear();
        foreach (Dictionary<byte, object> dic in list任务)
        {
            GameUtils.TryReadDic(dic, (byte)(ExResponseParameterCode.Param1), out byte 任务Id);
            GameUtils.TryReadDic(dic, (byte)(ExResponseParameterCode.Param2), out string 任务名称);
            GameUtils.TryReadDic(dic, (byte)(ExResponseParameterCode.Param3), out string 需求职位);
            GameUtils.TryReadDic(dic, (byte)(ExResponseParameterCode.Param4), out int 任务奖励);
            GameUtils.TryReadDic(dic, (byte)(ExResponseParameterCode.Param6), out bool 是否激活);
            GameUtils.TryReadDic(dic, (byte)(ExResponseParameterCode.Param7), out float 剩余时间);

            // Duration is fixed at 1200 seconds. It divides RemainSecond for the progress bar and
            // is the reset value when time runs out. An active task's 剩余时间 text stays unset until
            // the first LateUpdate tick.
            任务内容视图 vm = new 任务内容视图()
            {
                Duration = 1200,
                RemainSecond = 剩余时间,
                Id = 任务Id,
                任务名称 = 任务名称,
                任务奖励 = 任务奖励,
                需求职位 = 需求职位,
                已激活 = 是否激活
            };

            // Inactive tasks get a zero bar and empty text, and LateUpdate skips them, so they
            // keep these values.
            if (是否激活 == false)
            {
                vm.任务进度条 = 0;
                vm.剩余时间 = "";
            }

            vm.按钮 = new DelegateCommand(() => { 点击开始师门任务按钮(vm); });

            任务内容列表.Add(vm);
        }
    }

    private void 点击开始师门任务按钮(任务内容视图 vm)
    {
        NetworkFactory.SendOperationEvent(OperationEventCode.修真_师门_开始师门任务, vm.Id);
    }
    protected override void OnStart()
    {

    }

    protected override void Awake()
    {
        base.Awake();
        // Takes the first controller named "修真". If none exists, flow stays null, isFlowReady
        // never becomes true, and no countdown runs.
        flow = FlowControllerManager.Instance.ControllerList.FirstOrDefault(p => p.name == "修真");
    }

    void LateUpdate()
    {
        // The checks are nested so that each level is tested for null before the next is read.
        if (!isFlowReady)
        {
            if (flow != null)
            {
                if (flow.flow != null)
                {
                    if (flow.flow.activeNode != null)
                    {
                        isFlowReady = true;
                    }
                }
            }
        }

        if (isFlowReady && flow.flow.activeNode.nodeName == nodeName)
        {
            foreach (var 任务 in 任务内容列表)
            {
                if (任务.已激活)
                {
                    if (任务.RemainSecond > 0)
                    {
                        // For example, RemainSecond 75.3 rounds up to 76 seconds and shows
                        // "01:16", with the bar at 75.3 / 1200 ≈ 0.063. The "mm" format shows only
                        // the minutes part, so times of an hour or more lose the hours.
                        任务.RemainSecond -= Time.deltaTime;
                        任务.任务进度条 = 任务.RemainSecond / 任务.Duration;
                        TimeSpan timeSpan = TimeSpan.FromSeconds(Math.Ceiling(任务.RemainSecond));
                        任务.剩余时间 = timeSpan.ToString("mm\\:ss");
                    }
                    else
                    {
                        // Resetting to Duration before the request stops the task from sending the
                        // request again on every frame until the reply arrives. The reply then
                        // clears and rebuilds the whole list.
                        任务.RemainSecond = 任务.Duration;
                        NetworkFactory.SendOperationEvent(OperationEventCode.修真_师门_师门任务列表);
                    }
                }
            }

        }

    }



    public override void OnShowStart()
    {
        // 发送数据
        NetworkFactory.SendOperationEvent(OperationEventCode.师门_请求任务);
        // Sent after 师门_请求任务 on each show. Its reply is the one that fills 任务内容列表.
        NetworkFactory.SendOperationEvent(OperationEventCode.修真_师门_师门任务列表);
    }

    public void OnHide()
    {

    }
}
