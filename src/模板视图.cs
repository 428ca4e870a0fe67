/*
 * Skeleton view model with empty lifecycle and signal hooks and one bindable string property, 角色名,
 * which no shown code sets.
 */
using Hope.Common.Code;
using Peppermint.DataBinding;
using UnityEngine;
using UnityEngine.UI;

public class 模板视图 : BaseViewModel<模板视图>
{
    void OnEnable()
    {

    }

    void OnDisable()
    {

    }

    void OnSignal(Doozy.Runtime.Signals.Signal signal)
    {

    }

    protected override void OnStart()
    {

    }


    private string _角色名;
    public string 角色名
    {
        get { return _角色名; }
        set { SetProperty(ref _角色名, value); }
    }

    public override void OnShowStart()
    {

    }
}
