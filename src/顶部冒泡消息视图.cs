/*
 * Keeps a list of short messages for a top banner and shows the banner while any remain.
 * ShowMessage formats the text, appends it and shows the view. Remove drops an entry and hides the
 * view once the list is empty. Both methods are static and go through Instance. Server
 * OpenTopMessagePop events feed ShowMessage while the component is enabled.
 */
using Doozy.Runtime.Signals;

using UnityEngine;
using Doozy.Runtime.UIManager.Containers;
using Peppermint.DataBinding;
using ExitGames.Client.Photon;
using Hope.Common.Code;
using System.Collections.Generic;
public class 顶部冒泡消息视图 : BaseViewModel<顶部冒泡消息视图>
{
    public class MessageViewModel : BindableObject
    {
        public string Content { get; }

        public MessageViewModel(string content)
        {
            Content = content;
        }
    }
    public ObservableList<MessageViewModel> ItemViewModel { get; set; } = new();

    /// <summary>
    /// Taken from the same GameObject in OnStart. While it is null, messages are still queued but
    /// nothing is shown or hidden.
    /// </summary>
    UIView _currentUiView;

    public UIView CurrentUiView
    {
        get => _currentUiView;
        set => _currentUiView = value;
    }

    private void OnEnable()
    {
        NetworkFactory.AddEventListener(EventCode.OpenTopMessagePop, OnOpenMessagePop);
    }

    private void OnDisable()
    {
        NetworkFactory.RemoveEventListener(EventCode.OpenTopMessagePop, OnOpenMessagePop);
    }

    //服务器发来的消息
    void OnOpenMessagePop(EventData eventData)
    {
        // Expects a string at key 1. A missing key throws, and a non-string value fails the cast.
        // The text is passed as an argument, so braces in it are shown as they are.
        ShowMessage("{0}", (string)eventData.Parameters[1]);
    }

    /// <summary>
    /// Hides only when the last entry goes. For example, with 3 queued messages the view stays
    /// visible until the third Remove.
    /// </summary>
    public static void Remove(MessageViewModel vm) 
    {
        Instance.ItemViewModel.Remove(vm);

        if (Instance.ItemViewModel.Count == 0)
        {
            if (Instance.CurrentUiView != null)
                Instance.CurrentUiView.Hide();
        }
    }

   
    public static void ShowMessage(string str, params object[] args)
    {
        // string.Format throws FormatException if str has unmatched braces or refers to an
        // argument index that args lacks.
        str = string.Format(str, args);
        var vm = new MessageViewModel(str);

        // Every call adds a new entry, so the same text sent twice appears twice.
        Instance.ItemViewModel.Add(vm);

        if (Instance.CurrentUiView != null)
            Instance.CurrentUiView.Show();
    }

    void OnSignal(Signal signal)
    {
        Debug.LogFormat("OnSignal here");
    }

    protected override void OnStart()
    {
        CurrentUiView = GetComponent<UIView>();
    }


    string _角色名;
    public string 角色名
    {
        get => _角色名;
        set => this.SetProperty(ref _角色名, value);
    }
    int _等级;
    public int 等级
    {
        get => _等级;
        set => this.SetProperty(ref _等级, value);
    }
    long _经验;
    public long 经验
    {
        get => _经验;
        set => this.SetProperty(ref _经验, value);
    }
    long _经验上限;
    public long 经验上限
    {
        get => _经验上限;
        set => this.SetProperty(ref _经验上限, value);
    }
    int _元宝;
    public int 元宝
    {
        get => _元宝;
        set => this.SetProperty(ref _元宝, value);
    }

    /// <summary>
    /// Fills the bound player fields with fixed values each time the view starts showing.
    /// </summary>
    public override void OnShowStart()
    {
        Debug.LogFormat("OnShowStart 开始更新游戏登录视图的数据");
        角色名 = "张三";
        等级 = 199;
        经验 = 999;
        经验上限 = 99999;
        元宝 = 99999;
    }


}
