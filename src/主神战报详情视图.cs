/*
 * Builds a text battle report from 赏金三国战斗视图.MessageCache each time the view is shown, stores the
 * entry count, and then scrolls the report to its end one frame later.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using ExitGames.Client.Photon;
using Peppermint.DataBinding;
using UnityEngine;
using UnityEngine.UI;
using Doozy.Runtime.UIManager.Containers;

public class 主神战报详情视图: BaseViewModel<主神战报详情视图>
{
    private UIView _view;
    
    private ScrollRect messageScrollView;
    protected override void OnStart()
    {
    }

    public override void OnShowStart()
    {
        战报内容 = "";
        // Joins a snapshot of the cache. An entry equal to 战斗开始 is wrapped in an orange rich-text
        // tag with no line break, and every other entry ends with a newline. For example, entries
        // 战斗开始, A, B give <color=orange>【战斗开始】</color>A\nB\n.
        var messages =  赏金三国战斗视图.MessageCache.ToArray();
        foreach (var message in messages)
        {
            if (message == "战斗开始")
            {
                战报内容 += "<color=orange>【"+message+"】</color>";
            }
            else
            {
                战报内容 += message + "\n";
            }
        }
        
        战报数量 = 赏金三国战斗视图.MessageCache.Count;
        
        StartCoroutine(ScrollDown());
    }
    
    public ScrollRect MessageScrollView
    {
        set { messageScrollView = value; }
        get { return  messageScrollView; }
        
    }
    
    /// <summary>
    /// Waits for end of frame so the new text is laid out before the position is set; 0 is the
    /// bottom of the vertical range, and nothing happens if no ScrollRect was assigned.
    /// </summary>
    IEnumerator ScrollDown()
    {
        yield return new WaitForEndOfFrame(); 
        if (MessageScrollView != null) 
        {
            MessageScrollView.verticalNormalizedPosition = 0f; 
        } 
    }
    
    
    private ICommand _战报按钮;
    private ICommand _隐藏战报按钮;
    private string _战报内容;
    private int _战报数量;
    private bool _显示战报;

    public ICommand 战报按钮
    {
        get => _战报按钮;
        set => SetProperty(ref _战报按钮, value);
    }

    public ICommand 隐藏战报按钮
    {
        get => _隐藏战报按钮;
        set => SetProperty(ref _隐藏战报按钮, value);
    }

    public string 战报内容
    {
        get => _战报内容;
        set => SetProperty(ref _战报内容, value);
    }

    public int 战报数量
    {
        get => _战报数量;
        set => SetProperty(ref _战报数量, value);
    }

    public bool 显示战报
    {
        get => _显示战报;
        set => SetProperty(ref _显示战报, value);
    }
}
