/*
 * Collects pop-up messages in ItemViewModel and shows or hides the UIView whose category is "功能页面"
 * and whose name is "冒泡消息". Messages come from a server OpenMessagePop event, handled while the
 * component is enabled, or from any caller of the static ShowMessage. Remove takes a message away
 * and hides the view once none remain. The static members work through the Instance singleton and
 * a statically cached view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Doozy.Runtime.Signals;
using Doozy.Runtime.UIManager.Containers;
using Doozy.Runtime.UIManager.Containers.Internal;
using ExitGames.Client.Photon;
using Hope.Common.Code;
using Peppermint.DataBinding;
using UnityEngine;
using UnityEngine.AddressableAssets;

public class 冒泡消息视图 : BaseViewModel<冒泡消息视图>
{
    #region 网络通讯层面

    private void OnEnable()
    {
        NetworkFactory.AddEventListener(EventCode.OpenMessagePop, OnOpenMessagePop);
    }

    private void OnDisable()
    {
        NetworkFactory.RemoveEventListener(EventCode.OpenMessagePop, OnOpenMessagePop);
    }

    /// <summary>
    /// The text is passed as an argument to "{0}" rather than as the format string, so braces in a
    /// server message are not parsed by string.Format.
    /// </summary>
    private void OnOpenMessagePop(EventData eventData)
    {
        ShowMessage("{0}", (string)eventData.Parameters[1]);
    }

    #endregion


    #region ViewModelData数据与绑定

    public ObservableList<MessageViewModel> ItemViewModel { get; set; } = new ObservableList<MessageViewModel>();

    private string _角色名;
    private int _等级;
    private long _经验;
    private long _经验上限;
    private int _元宝;

    /// <summary>
    /// Each ShowMessage call that gets past the Instance check sets this field. Remove can only
    /// hide the view after such a call has found it.
    /// </summary>
    private static UIView _view;

    /// <summary>
    /// Removing the last message hides the view. With two messages, removing one leaves Count at 1
    /// and the view stays shown.
    /// </summary>
    public static void Remove(MessageViewModel vm)
    {
        Instance.ItemViewModel.Remove(vm);
        if (Instance.ItemViewModel.Count == 0 && _view != null)
        {
            _view.Hide();
        }
    }

    public static void ShowMessage(string str, params object[] args)
    {
        // A message sent before the singleton exists is dropped without any log.
        if (Instance == null)
            return;
        str = string.Format(str, args);
        var vm = new MessageViewModel(str);
        // The message is added before the view lookup, so if the view is not found the message
        // stays in the list and only an error is logged.
        Instance.ItemViewModel.Add(vm);
        _view = UIContainerComponent<UIView>.database.FirstOrDefault(p =>
            p.Id.Category == "功能页面" && p.Id.Name == "冒泡消息");
        if (_view == null)
        {
            Debug.LogErrorFormat("冒泡消息页面丢失:{0}", str);
            return;
        }

        _view.Show();
    }

    #endregion

    private void OnSignal(Signal signal)
    {
        Debug.LogFormat("OnSignal here");
    }

    protected override void OnStart()
    {
    }

    public string 角色名
    {
        get { return this._角色名; }
        set { SetProperty(ref this._角色名, value, "角色名"); }
    }

    public int 等级
    {
        get { return this._等级; }
        set { SetProperty(ref this._等级, value, "等级"); }
    }

    public long 经验
    {
        get { return this._经验; }
        set { SetProperty(ref this._经验, value, "经验"); }
    }

    public long 经验上限
    {
        get { return this._经验上限; }
        set { SetProperty(ref this._经验上限, value, "经验上限"); }
    }

    public int 元宝
    {
        get { return this._元宝; }
        set { SetProperty(ref this._元宝, value, "元宝"); }
    }

    /// <summary>
    /// Assigns fixed values to the bound properties each time the view starts showing.
    /// </summary>
    public override void OnShowStart()
    {
        Debug.LogFormat($"OnShowStart 开始更新游戏登录视图的数据");

        角色名 = "张三";
        等级 = 199;
        经验 = 999;
        经验上限 = 99999;
        元宝 = 99999;
    }

    public class MessageViewModel : BindableObject
    {
        public string Content { get; }

        public MessageViewModel(string content)
        {
            Content = content;
        }
    }
}
