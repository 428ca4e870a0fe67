/*
 * Shows the full battle log as one text block. Each time the view is shown, OnShowStart rebuilds
 * 战报内容 from the static 修真_战斗视图.MessageCache and sets 战报数量 to the cache size. It then starts a
 * coroutine that scrolls MessageScrollView to the bottom after the frame ends. The scroll only
 * happens if something outside this class has assigned MessageScrollView.
 */
using Doozy.Runtime.UIManager.Containers;
using Peppermint.DataBinding;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class 修真_战报详情视图 : BaseViewModel<修真_战报详情视图>
{
    private UIView _view;
    ScrollRect messageScrollView;

    private Peppermint.DataBinding.ICommand _战报按钮;
    private Peppermint.DataBinding.ICommand _隐藏战报按钮;
    private string _战报内容;
    private int _战报数量;
    private bool _显示战报;

    protected override void OnStart()
    {
    }
    public override void OnShowStart()
    {
        // The text is reset first, so showing the view again never appends a second copy of the
        // log.
        战报内容 = "";
        // The loop runs over a copy made by ToArray, so changes to the shared cache cannot break
        // this enumeration.
        foreach (string message in 修真_战斗视图.MessageCache.ToArray())
        {
            if (message == "战斗开始")
            {
                // A "战斗开始" entry gets no trailing newline, so the next message follows on the same
                // line. For example, ["战斗开始","A"] gives "<color=orange>【战斗开始】</color>A\n".
                战报内容 += "<color=orange>【" + message+"】</color>";
            }
            else
            {
                战报内容 += message + "\n";
            }
        }
        // The count includes the "战斗开始" header entries, not just ordinary messages.
        战报数量= 修真_战斗视图.MessageCache.Count;
        StartCoroutine(ScrollDown());
    }
    public ScrollRect MessageScrollView
    {
        get
        {
            return messageScrollView;
        }
        set
        {
            messageScrollView = value;
        }
    }
    /// <summary>
    /// Waiting for the end of the frame lets the new text be laid out before the scroll position is
    /// set. A vertical normalized position of 0 is the bottom of a ScrollRect.
    /// </summary>
    IEnumerator ScrollDown()
    {
        yield return new WaitForEndOfFrame();
        if (MessageScrollView != null)
        {
            MessageScrollView.verticalNormalizedPosition = 0;
        }
    }
    public ICommand 战报按钮
    {
        get
        {
            return _战报按钮;
        }
        set
        {
            SetProperty<ICommand>(ref this._战报按钮, value, "战报按钮");
        }
    }
    public ICommand 隐藏战报按钮
    {
        get
        {
            return _隐藏战报按钮;
        }
        set
        {
            SetProperty<ICommand>(ref this._隐藏战报按钮, value, "隐藏战报按钮");
        }
    }
    public string 战报内容
    {
        get
        {
            return _战报内容;
        }
        set
        {
            SetProperty<string>(ref this._战报内容, value, "战报内容");
        }
    }
    public int 战报数量
    {
        get
        {
            return _战报数量;
        }
        set
        {
            SetProperty<int>(ref this._战报数量, value, "战报数量");
        }
    }
    public bool 显示战报
    {
        get
        {
            return _显示战报;
        }
        set
        {
            SetProperty<bool>(ref this._显示战报, value, "显示战报");
        }
    }

}
