/*
 * Drives a single accept/refuse dialog that the server or client code can open. The server opens
 * it through OpenConfirmPanelEvent, whose title and message go to OpenConfirm with no action.
 * Client code calls OpenConfirm directly and can pass an action. Accept hides the view, then runs
 * the stored action or, when there is none, sends ConfirmOperation with true. Refuse hides it and
 * sends ConfirmOperation with false.
 */
using Doozy.Runtime.Common.Extensions;
using Doozy.Runtime.UIManager.Containers;
using Doozy.Runtime.UIManager.Containers.Internal;
using Doozy.Runtime.UIManager.Input;
using Doozy.Runtime.UIManager.Visuals;
using ExitGames.Client.Photon;
using Hope.Common.Code;
using Peppermint.DataBinding;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
public class 确认框视图 : BaseViewModel<确认框视图>
{
    UIView View;
    /// <summary>
    /// Replaced on every OpenConfirm call, so it holds the action from the most recent opening.
    /// When it is null, accepting answers the server.
    /// </summary>
    public Action ClientAcceptAction;

    private void OnEnable()
    {
        NetworkFactory.AddEventListener(EventCode.OpenConfirmPanelEvent, OnOpenConfirmPanelEvent);
    }
    private void OnDisable()
    {
        NetworkFactory.RemoveEventListener(EventCode.OpenConfirmPanelEvent, OnOpenConfirmPanelEvent);
    }
    protected override void OnStart()
    {
        // Accept, Refuse and OpenConfirm all use this view, so the 功能页面/确认框 view must exist when
        // OnStart runs. Otherwise only an error is logged.
        View = UIContainerComponent<UIView>.database.FirstOrDefault(p => p.Id.Category == "功能页面" && p.Id.Name == "确认框");
        if (View == null)
        {
            Debug.LogErrorFormat("确认框视图页面丢失");
        }
        AcceptCommand = new DelegateCommand(Accept);
        RefuseCommand = new DelegateCommand(Refuse);
    }
    /// <summary>
    /// This text is shown until the first OpenConfirm sets a message.
    /// </summary>
    string _message = "确认吗?";
    public string Message { get => _message; set => SetProperty(ref _message, value); }
    string _title;
    public string Title { get => _title; set => SetProperty(ref _title, value); }

    ICommand _acceptCommand;
    public ICommand AcceptCommand { get => _acceptCommand; set => SetProperty(ref _acceptCommand, value); }
    ICommand _refuseCommand;
    public ICommand RefuseCommand { get => _refuseCommand; set => SetProperty(ref _refuseCommand, value); }
    public void Accept()
    {
        View.Hide(true);
        Debug.LogFormat("你点击了接受按钮");
        // A client action replaces the server reply, so a client-opened dialog that is accepted
        // sends nothing.
        if (ClientAcceptAction == null)
        {
            NetworkFactory.SendOperation(OperationCode.ConfirmOperation, true);
        }
        else
        {
            ClientAcceptAction();
        }
    }
    public void Refuse()
    {
        View.Hide(true);
        Debug.LogFormat("你点击了拒绝按钮");
        // This runs whatever ClientAcceptAction holds, so refusing a client-opened dialog still
        // sends ConfirmOperation with false.
        NetworkFactory.SendOperation(OperationCode.ConfirmOperation, false);
    }
    /// <summary>
    /// 服务端命令客户端打开确认框
    /// </summary>
    /// <param name="dic"></param>
    protected void OnOpenConfirmPanelEvent(ParameterDictionary dic)
    {
        dic.TryReadDic<string>(1, out string message);
        dic.TryReadDic<string>(2, out string title);

        OpenConfirm(title, message, null);
    }
    private void OnOpenConfirmPanelEvent(EventData response)
    {
        // The EventData overload only unwraps Parameters and forwards them to the dictionary
        // overload.
        OnOpenConfirmPanelEvent(response.Parameters);
    }
    public void OpenConfirm(string title, string message, Action action)
    {
        // The action and texts are set before Show, so the dialog opens with the new content.
        this.ClientAcceptAction = action;
        this.Message = message;
        this.Title = title;
        View.Show();
    }
}
