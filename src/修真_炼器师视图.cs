/*
 * The lifecycle hooks are all empty, so this screen binds no data and sends no network requests.
 */
using Doozy.Runtime.Nody;
using ExitGames.Client.Photon;
using Hope.Common.Code;
using Peppermint.DataBinding;
using UnityEngine;
using UnityEngine.UI;

public class 修真_炼器师视图 : BaseViewModel<修真_炼器师视图>
{
    private void OnEnable()
    {
    }

    private void OnDisable()
    {
    }

    protected override void OnStart()
    {
    }

    public override void OnShowStart()
    {
    }

    public void OnHide()
    {
    }
}
