/*
 * View model for the bottom tab bar. Each of the three tab commands sets the bound 页面 value and
 * sends a 加载节点 signal naming the page to load. A server red-dot event toggles the shop button's
 * dot, and that listener is registered only while the component is enabled.
 */
using Hope.Common.Code;
using Peppermint.DataBinding;
using UnityEngine.SceneManagement;

public class 底部按钮组视图 : BaseViewModel<底部按钮组视图>
{
    private void OnEnable()
    {
        NetworkFactory.AddSubEventListener(SubEventCode.红点_启用, On红点_启用);

    }
    
    private void OnDisable()
    {
        NetworkFactory.RemoveSubEventListener(SubEventCode.红点_启用, On红点_启用);

    }
    void On红点_启用(ExitGames.Client.Photon.EventData response)
    {
        // The flag comes from key 1 and is assigned whatever the read returns.
        GameUtils.TryReadDic<bool>(response.Parameters, 1, out var show);
        商店按钮红点 = show;
    }

    private PageTab _页面;

    /// <summary>
    /// Starts on 页面1 by setting the property only, so no signal is sent at startup.
    /// </summary>
    protected override void OnStart()
    {
        页面1按钮 = new DelegateCommand(() => { 点击页面切换(PageTab.页面1); }, null);
        页面2按钮 = new DelegateCommand(() => { 点击页面切换(PageTab.页面2); }, null);
        页面3按钮 = new DelegateCommand(() => { 点击页面切换(PageTab.页面3); }, null);
        页面 = PageTab.页面1;
    }

    /// <summary>
    /// Mapping: 页面1 loads 首页, 页面2 loads 战斗, 页面3 loads 人物界面. The tab value is set before the signal
    /// is sent, even when it has not changed. Any other PageTab value only sets the tab.
    /// </summary>
    private void 点击页面切换(PageTab t)
    {
        页面 = t;
        if (t == PageTab.页面1)
        {
            Doozy.Runtime.Signals.Signal.Send("加载节点", "首页", "");
        }
        else if (t == PageTab.页面2)
        {
            Doozy.Runtime.Signals.Signal.Send("加载节点", "战斗", "");
        }
        else if (t == PageTab.页面3)
        {
            Doozy.Runtime.Signals.Signal.Send("加载节点", "人物界面", "");
        }
    }

    public PageTab 页面
    {
        get { return _页面; }
        set { SetProperty(ref _页面, value); }
    }

    private ICommand _页面1按钮;

    public ICommand 页面1按钮
    {
        get { return _页面1按钮; }
        set { SetProperty(ref _页面1按钮, value); }
    }

    private ICommand _页面2按钮;
    public ICommand 页面2按钮
    {
        get { return _页面2按钮; }
        set { SetProperty(ref _页面2按钮, value); }
    }
    
    private ICommand _页面3按钮;
    
    public ICommand 页面3按钮
    {
        get { return _页面3按钮; }
        set { SetProperty(ref _页面3按钮, value); }
    }
    
    private bool _商店按钮红点;
    
    public bool 商店按钮红点
    {
        get { return _商店按钮红点; }
        set { SetProperty(ref _商店按钮红点, value); }
    }
}
