/*
 * Awake, in play mode only, stores the object as T for the static Instance; Start registers it as
 * a binding source named after its runtime class, then calls OnStart. Both commands notify changes
 * under their property names.
 */
using Peppermint.DataBinding;
using UnityEngine;

public abstract class BaseViewModel<T> : BindableMonoBehaviour where T : Component
{
    protected virtual void Awake()
    {
        if (!Application.isPlaying)
        {
            return;
        }

        _instance = this as T;
    }


    protected virtual void Start()
    {
        BindingHelper.AddSource(this.GetType().Name, this);
        OnStart();
    }

    protected abstract void OnStart();

    public virtual void OnShowStart()
    {
        Debug.LogFormat("OnShowStart {0}", this.GetType().Name);
    }


    private ICommand _关闭按钮;

    public ICommand 关闭按钮
    {
        get { return this._关闭按钮; }
        set { this.SetProperty(ref this._关闭按钮, value, "关闭按钮");}
    }
    
    private ICommand _重置按钮;

    public ICommand 重置按钮
    {
        get { return this._重置按钮; }
        set { this.SetProperty(ref this._重置按钮, value, "重置按钮");}
    }

    /// <summary>
    /// Static fields differ per closed generic type, so each T keeps its own instance.
    /// </summary>
    protected static T _instance;

    public static T Instance
    {
        get { return _instance; }
    }
}
