/*
 * Backs a travel panel whose six buttons are bound as commands and whose six visibility flags are
 * bound booleans. OnStart wraps each click handler in a DelegateCommand. Three handlers send a
 * named operation code to the server. The other three first raise the 加载节点 signal with 副本活动 and
 * then send the teleport operation with a fixed point id. OnShowStart reads the level held by
 * 修真_顶部角色信息视图 and sets the flags; this class sets them nowhere else, so they reflect the level
 * seen when the view opened.
 */
using System;
using Doozy.Runtime.Common.Extensions;
using Doozy.Runtime.Signals;
using ExitGames.Client.Photon;
using Hope.Common.Code;
using Peppermint.DataBinding;
using QuantumTek.QuantumUI;
using UnityEngine;

public class 修真_游历视图 : BaseViewModel<修真_游历视图>
{
    void OnEnable()
    {
    }

    void OnDisable()
    {
    }

    protected override void OnStart()
    {
        // Commands must be created here before the bound buttons can invoke anything; until
        // OnStart runs, every command property is null.
        登高望远按钮 = new DelegateCommand(点击登高望远按钮);
        世外桃源按钮 = new DelegateCommand(点击世外桃源按钮);
        破碎虚空按钮 = new DelegateCommand(点击破碎虚空按钮);
        秘境入口按钮 = new DelegateCommand(点击秘境入口按钮);
        一念成仙按钮 = new DelegateCommand(点击一念成仙按钮);
        一念化魔按钮 = new DelegateCommand(点击一念化魔按钮);
    }

    private void 点击一念化魔按钮()
    {
        NetworkFactory.SendOperationEvent(OperationEventCode.修真_一念化魔);
    }

    private void 点击一念成仙按钮()
    {
        NetworkFactory.SendOperationEvent(OperationEventCode.修真_一念成仙);
    }

    private void 点击秘境入口按钮()
    {
        NetworkFactory.SendOperationEvent(OperationEventCode.修真_秘境入口);
    }

    private void 点击破碎虚空按钮()
    {
        Signal.Send("加载节点", "副本活动");
        // The id is boxed as Int16: a bare literal would box as Int32, so the cast fixes the type
        // the receiver reads from the payload.
        NetworkFactory.SendOperationEvent(OperationEventCode.I点击传送点按钮, new object[] {(Int16)201});
    }

    private void 点击世外桃源按钮()
    {
        Signal.Send("加载节点", "副本活动");
        NetworkFactory.SendOperationEvent(OperationEventCode.I点击传送点按钮, new object[] {(Int16)101});
    }

    private void 点击登高望远按钮()
    {
        Signal.Send("加载节点", "副本活动");
        NetworkFactory.SendOperationEvent(OperationEventCode.I点击传送点按钮, new object[] {(Int16)1});//这里是要传送的id
    }

    public ICommand 登高望远按钮
    {
        get { return _登高望远按钮; }
        set { this.SetProperty(ref _登高望远按钮, value); }
    }

    private ICommand _登高望远按钮;

    public ICommand 世外桃源按钮
    {
        get { return _世外桃源按钮; }
        set { this.SetProperty(ref _世外桃源按钮, value); }
    }

    private ICommand _世外桃源按钮;

    public ICommand 破碎虚空按钮
    {
        get { return _破碎虚空按钮; }
        set { this.SetProperty(ref _破碎虚空按钮, value); }
    }

    private ICommand _破碎虚空按钮;

    public ICommand 秘境入口按钮
    {
        get { return _秘境入口按钮; }
        set { this.SetProperty(ref _秘境入口按钮, value); }
    }

    private ICommand _秘境入口按钮;

    public ICommand 一念成仙按钮
    {
        get { return _一念成仙按钮; }
        set { this.SetProperty(ref _一念成仙按钮, value); }
    }

    private ICommand _一念成仙按钮;

    public ICommand 一念化魔按钮
    {
        get { return _一念化魔按钮; }
        set { this.SetProperty(ref _一念化魔按钮, value); }
    }

    private ICommand _一念化魔按钮;

    /// <summary>
    /// 用于开启视图时候一次性刷新UI
    /// </summary>
    public override void OnShowStart()
    {
        // 是否显示1 has no level gate and is set true on every show. The others compare the shared
        // level against an inclusive threshold: 2 opens at 10, 4 at 30, and 3, 5 and 6 at 200. For
        // a level of 50, flags 1, 2 and 4 are true and 3, 5 and 6 are false.
        是否显示1 = true;

        if (修真_顶部角色信息视图.等级 >= 10)
        {
            是否显示2 = true;
        }
        else
        {
            是否显示2 = false;
        }

        if (修真_顶部角色信息视图.等级 >= 200)
        {
            是否显示3 = true;
        }
        else
        {
            是否显示3 = false;
        }

        if (修真_顶部角色信息视图.等级 >= 30)
        {
            是否显示4 = true;
        }
        else
        {
            是否显示4 = false;
        }

        if (修真_顶部角色信息视图.等级 >= 200)
        {
            是否显示5 = true;
        }
        else
        {
            是否显示5 = false;
        }

        if (修真_顶部角色信息视图.等级 >= 200)
        {
            是否显示6 = true;
        }
        else
        {
            是否显示6 = false;
        }
    }

    public void OnHide()
    {
    }

    public bool 是否显示1
    {
        get { return _是否显示1; }
        set { this.SetProperty(ref _是否显示1, value); }
    }

    private bool _是否显示1;
    
    public bool 是否显示2
    {
        get { return _是否显示2; }
        set { this.SetProperty(ref _是否显示2, value); }
    }

    private bool _是否显示2;

    public bool 是否显示3
    {
        get { return _是否显示3; }
        set { this.SetProperty(ref _是否显示3, value); }
    }

    private bool _是否显示3;

    public bool 是否显示4
    {
        get { return _是否显示4; }
        set { this.SetProperty(ref _是否显示4, value); }
    }

    private bool _是否显示4;

    public bool 是否显示5
    {
        get { return _是否显示5; }
        set { this.SetProperty(ref _是否显示5, value); }
    }

    private bool _是否显示5;

    public bool 是否显示6
    {
        get { return _是否显示6; }
        set { this.SetProperty(ref _是否显示6, value); }
    }

    private bool _是否显示6;
}
