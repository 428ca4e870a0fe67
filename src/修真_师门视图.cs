/*
 * Exposes the 打开师门商店 command. It sends the Doozy signal 加载节点 and then asks the shop view for its
 * 页面3 page, which is the 师门商店 at layer 1.
 */
using Doozy.Runtime.Signals;
using ExitGames.Client.Photon;
using Hope.Common.Code;
using Peppermint.DataBinding;
using UnityEngine;


/// <summary>
/// 师门
/// </summary>
public class 修真_师门视图 : BaseViewModel<修真_师门视图>
{
    #region //视图--绑定属性

    private int _师门贡献;

    public int 师门贡献
    {
        get => _师门贡献;
        set => SetProperty(ref _师门贡献, value);
    }

    private string _师门职位;

    public string 师门职位
    {
        get => _师门职位;
        set => SetProperty(ref _师门职位, value);
    }

    private ICommand _打开师门商店;

    public ICommand 打开师门商店
    {
        get => _打开师门商店;
        set => SetProperty(ref _打开师门商店, value);
    }

    #endregion

    #region //视图--生命周期

    private void OnEnable()
    {

    }

    private void OnDisable()
    {

    }

    protected override void OnStart()
    {
        打开师门商店 = new DelegateCommand(点击打开师门商店按钮);
    }

    private void 点击打开师门商店按钮()
    {
        // The signal goes out before the shop request. The request goes through 修真_商店视图.Instance,
        // so that view's 当前页面 becomes 页面3 as well.
        Signal.Send("加载节点", "商店", "abc");
        修真_商店视图.Instance.点击页面切换(PageTab.页面3);
    }

    #endregion

    #region //视图--生命周期

    public override void OnShowStart()
    {

    }

    public void OnHide()
    {

    }

    #endregion
}
