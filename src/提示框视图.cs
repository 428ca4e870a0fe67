/*
 * Drives one shared alert dialog. The server can open it through an alert event, and other code
 * can open it with Show. Both paths set the title and message and then show a Doozy UIView that
 * OnStart looks up once. The accept command only hides that view. OnStart must run before Show,
 * Accept or the alert event, since all three use View.
 */
using System.Linq;
using Doozy.Runtime.UIManager.Containers;
using ExitGames.Client.Photon;
using Hope.Common.Code;
using Peppermint.DataBinding;
using UnityEngine;
using UnityEngine.UI;

public class 提示框视图 : BaseViewModel<提示框视图>
{
    private UIView View;
    void OnEnable()
    {
        NetworkFactory.AddEventListener(EventCode.OpenAlertPanelEvent, OnOpenAlertPanelEvent);
    }

    void OnDisable()
    {
        NetworkFactory.RemoveEventListener(EventCode.OpenAlertPanelEvent, OnOpenAlertPanelEvent);
    }

    private void OnOpenAlertPanelEvent(EventData response)
    {
        var parameters = response.Parameters;
        GameUtils.TryReadDic<string>(parameters, 1, out var message);
        GameUtils.TryReadDic<string>(parameters, 2, out var title);
        // Key 1 is the message, key 2 the title and key 3 the flag copied to ShowQQ.
        GameUtils.TryReadDic<bool>(parameters, 3, out var showQQ);
        ShowQQ = showQQ;
        // The title passes through an empty value before the new one, so the final assignment
        // differs from the current value even when the same title repeats.
        this.Title = "";
        this.Message = message;
        this.Title = title;
               
        View.Show();
    }

    protected override void OnStart()
    {
        // The view is matched by category and name. FirstOrDefault yields null when nothing
        // matches, and that case is only logged.
        View = UIView.database.FirstOrDefault(p=>p.Id.Category=="功能页面"&&p.Id.Name=="提示框");
            if(View==null)
            {
                Debug.LogErrorFormat($"提示框视图页面丢失");
            }
        AcceptCommand = new DelegateCommand(Accept, null);
    }

    public void Accept()
    {
        View.Hide();
        Debug.LogFormat($"你点击了接受按钮");
    }

    /// <summary>
    /// Uses the same update order as the alert handler but leaves ShowQQ at whatever the last alert
    /// set.
    /// </summary>
    public void Show(string title,string message)
    {
        this.Title = "";
        this.Message = message;
        this.Title = title;
               
        View.Show();
    }

    /// <summary>
    /// This default text stays until an alert or Show call sets Message.
    /// </summary>
    private string _message = "确认吗?";

    public string Message
    {
        get { return _message; }
        set { SetProperty(ref _message, value); }
    }

    private string _title;

    public string Title
    {
        get { return _title; }
        set { SetProperty(ref _title, value); }
    }

    private bool _showQQ;
    public bool ShowQQ
    {
        get { return _showQQ; }
        set { SetProperty(ref _showQQ, value); }
    }

    private ICommand _acceptCommand;
    public ICommand AcceptCommand
    {
        get { return _acceptCommand; }
        set { SetProperty(ref _acceptCommand, value); }
    }
}
