/*
 * Shows one tip popup with a single text, either from static calls or from the server's
 * OpenTipsEvent. ShowMessage and the event handler replace two phrases with their 搜刮 forms before
 * display, while ShowTips shows its text unchanged. The static calls go through Instance and the
 * View found in OnStart, so they need OnStart to have run and found the page.
 */
using System;
using System.Linq;
using UnityEngine;
using Peppermint.DataBinding;
using Doozy.Runtime.UIManager.Containers;
using ExitGames.Client.Photon;
using Hope.Common.Code;
public class 小提示视图 : BaseViewModel<小提示视图>
{
    UIView View;
    /// <summary>
    /// 当前展示的提示文字。
    /// </summary>
    string _message = "点击屏幕继续";
    public string Message { get { return _message; } set { SetProperty(ref _message, value, "Message"); } }


    void OnEnable()
    {
        NetworkFactory.AddEventListener(EventCode.OpenTipsEvent, OnOpenTipsEvent);
    }
    void OnDisable()
    {
        NetworkFactory.RemoveEventListener(EventCode.OpenTipsEvent, OnOpenTipsEvent);
    }

    public static void ShowMessage(string message)
    {
        message = message.Replace("偷取", "搜刮");
        message = message.Replace("偷光", "搜刮光");
        Instance.Message = message;
        Instance.View.InstantShow();
    }
    private void OnOpenTipsEvent(EventData response)
    {
        response.Parameters.TryReadDic(1, out string msg);
        msg = msg.Replace("偷取", "搜刮");
        msg = msg.Replace("偷光", "搜刮光");
        this.Message = msg;
        View.InstantShow();
    }

    public static void ShowTips(string str)
    {
        Instance.Message = str;
        Instance.View.InstantShow();
    }

    protected override void OnStart()
    {
        this.View = UIView.database.FirstOrDefault(p => p.Category == "功能页面" && p.Name == "小提示");
        if (this.View == null)
        {
            Debug.LogErrorFormat("小提示视图页面丢失");
        }
    }

    public void Accept()
    {
        // Hides the popup. Message keeps its text until the next call replaces it.
        View.Hide();
        Debug.LogFormat("你点击了接受按钮");
    }

}
