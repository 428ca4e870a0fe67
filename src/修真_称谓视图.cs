/*
 * All lifecycle hooks are empty; it binds nothing and exchanges no network messages.
 */
using Doozy.Runtime.Nody;
using ExitGames.Client.Photon;
using Peppermint.DataBinding;

public class 修真_称谓视图 : BaseViewModel<修真_称谓视图>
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
