/*
 * Shows the player's sect position and its promotion cost as a single bindable row. Showing the
 * screen sends two requests, and the 修真_师门_任职处信息 sub-event is handled only while the component is
 * enabled, because OnEnable and OnDisable add and remove the same listener. Each event rebuilds
 * the row, and the row's button sends a promotion request with no parameters. Nothing changes the
 * row locally after a click, so it updates only when another info event arrives.
 */
using DG.Tweening;
using ExitGames.Client.Photon;
using Hope.Common.Code;
using MongoDB.Bson;
using Peppermint.DataBinding;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sect position office; shows a single row for the current position and its promotion cost.
/// </summary>
public class 修真_任职处视图 : BaseViewModel<修真_任职处视图>
{
    public ObservableList<任职内容视图> 任职内容列表 { get; } = new ObservableList<任职内容视图>();

    public class 任职内容视图 : BindableObject
    {
        private bool _是否满级;
        /// <summary>
        /// Set after the row is already in the list, so bindings see the row first with the default
        /// false and then get a change notification for it.
        /// </summary>
        public bool 是否满级
        {
            get => _是否满级;
            set => SetProperty(ref _是否满级, value);
        }
        
        private ICommand _按钮;
        public ICommand 按钮
        {
            get => _按钮;
            set => SetProperty(ref _按钮, value);
        }

        private string _职位;
        public string 职位
        {
            get => _职位;
            set => SetProperty(ref _职位, value);
        }

        private int _所需贡献;
        public int 所需贡献
        {
            get => _所需贡献;
            set => SetProperty(ref _所需贡献, value);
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
        NetworkFactory.AddSubEventListener(SubEventCode.修真_师门_任职处信息, On修真_师门_任职处信息);
    }

    void OnDisable()
    {
        NetworkFactory.RemoveSubEventListener(SubEventCode.修真_师门_任职处信息, On修真_师门_任职处信息);
    }

    private void On修真_师门_任职处信息(EventData response)
    {
        // The TryReadDic results are ignored, so a missing parameter still produces a row, built
        // from whatever the out values hold.
        GameUtils.TryReadDic(response.Parameters, (byte)ExResponseParameterCode.Param1, out string 职位);
        GameUtils.TryReadDic(response.Parameters, (byte)ExResponseParameterCode.Param2, out int 贡献);

        // The list always holds exactly one row, replaced on every info event.
        任职内容列表.Clear();
        任职内容视图 vm = new 任职内容视图();
        vm.职位 = 职位;
        vm.所需贡献 = 贡献;
        // The command takes no argument and sends nothing about the row it belongs to.
        vm.按钮 = new DelegateCommand(点击职位升级按钮);
        任职内容列表.Add(vm);

        // A required contribution of 0 is read as the top position, which marks the row as max
        // level.
        if (vm.所需贡献 == 0)
        {
            vm.是否满级 = true;
        }
        else
        {
            vm.是否满级 = false;
        }
    }

    private void 点击职位升级按钮()
    {
        NetworkFactory.SendOperationEvent(OperationEventCode.修真_师门_提升职位);
    }

    protected override void OnStart()
    {
        
    }
    
    public override void OnShowStart()
    {
        Debug.LogFormat("师门任职处");
        // Sends the same task request that the task hall sends, before the info request.
        NetworkFactory.SendOperationEvent(OperationEventCode.师门_请求任务);
        NetworkFactory.SendOperationEvent(OperationEventCode.修真_师门_任职处信息);
    }

    public void OnHide()
    {

    }
}
