/*
 * Fills the battle-report detail page. On each show it rebuilds 战报内容 from 战斗视图.MessageCache, sets
 * 战报数量 to the cache count, then scrolls the report to its end.
 */
using Peppermint.DataBinding;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;

public class 战报详情视图 : BaseViewModel<战报详情视图>
{
    Doozy.Runtime.UIManager.Containers.UIView _view;


    ScrollRect messageScrollView;
    ICommand _战报按钮;
    public ICommand 战报按钮 { get { return _战报按钮; } set { SetProperty(ref _战报按钮, value, "战报按钮"); } }
    ICommand _隐藏战报按钮;
    public ICommand 隐藏战报按钮 { get { return _隐藏战报按钮; } set { SetProperty(ref _隐藏战报按钮, value, "隐藏战报按钮"); } }

    string _战报内容;
    public string 战报内容 { get { return _战报内容; } set { SetProperty(ref _战报内容, value, "战报内容"); } }

    int _战报数量;
    public int 战报数量 { get { return _战报数量; } set { SetProperty(ref _战报数量, value, "战报数量"); } }

    bool _显示战报;
    public bool 显示战报 { get { return _显示战报; } set { SetProperty(ref _显示战报, value, "显示战报"); } }

    protected override void OnStart()
    {
    }

    public override void OnShowStart()
    {
        战报内容 = "";
        foreach (string s in 战斗视图.MessageCache.ToArray())
        {
            if (s == "战斗开始")
            {
                // The 战斗开始 marker is bracketed in orange and gets no newline, so the next message
                // follows it on the same line.
                战报内容 += "<color=orange>【" + s + "】</color>";
            }
            else
            {
                战报内容 += s + "\n";
            }
        }
        战报数量 = 战斗视图.MessageCache.Count;
        StartCoroutine(ScrollDown());
    }


    public ScrollRect MessageScrollView { get => messageScrollView; set => messageScrollView = value; }

    IEnumerator ScrollDown()
    {
        // Waits until the end of the frame before scrolling. verticalNormalizedPosition 0 is the
        // bottom of a ScrollRect, and nothing happens while MessageScrollView is unset.
        yield return new UnityEngine.WaitForEndOfFrame();
        if (MessageScrollView != null)
            MessageScrollView.verticalNormalizedPosition = 0;
    }
}
