/*
 * Defines a view model with no state, commands or network traffic; every lifecycle hook, including
 * OnStart and OnShowStart, has an empty body.
 */
using Doozy.Runtime.Common.Extensions;
using Doozy.Runtime.Signals;
using ExitGames.Client.Photon;
using Hope.Common.Code;
using Peppermint.DataBinding;
using QuantumTek.QuantumUI;
using UnityEngine;

public class 修真_潜修视图 : BaseViewModel<修真_潜修视图>
{
    void OnEnable()
    {

    }

    void OnDisable()
    {

    }

    protected override void OnStart()
    {
    }

    /// <summary>
    /// 用于开启视图时候一次性刷新UI
    /// </summary>
    public override void OnShowStart()
    {
     
    }

    public void OnHide()
    {
    }
}
