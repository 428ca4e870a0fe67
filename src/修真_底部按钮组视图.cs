/*
 * Tracks which of six bottom pages is selected. Each of 按钮1 to 按钮6 sets CurrentPage to its
 * matching PageType, and nothing else happens on click. The view starts on 页面1 and sends no
 * network requests, so anything tied to the selection has to observe CurrentPage through binding.
 */
using Peppermint.DataBinding;

public class 修真_底部按钮组视图 : BaseViewModel<修真_底部按钮组视图>
{
    /// <summary>
    /// Values run from 0 to 5 in declaration order, so 按钮3 selects 页面3 with value 2.
    /// </summary>
    public enum PageType : byte
    {
        页面1 = 0,
        页面2,
        页面3,
        页面4,
        页面5,
        页面6,
    }

    #region //视图--绑定属性

    private PageType _currentPage;
    public PageType CurrentPage
    {
        get => _currentPage;
        set => SetProperty(ref _currentPage, value);
    }

    private ICommand _按钮1;
    public ICommand 按钮1
    {
        get => _按钮1;
        set => SetProperty(ref _按钮1, value);
    }

    private ICommand _按钮2;
    public ICommand 按钮2
    {
        get => _按钮2;
        set => SetProperty(ref _按钮2, value);
    }

    private ICommand _按钮3;
    public ICommand 按钮3
    {
        get => _按钮3;
        set => SetProperty(ref _按钮3, value);
    }

    private ICommand _按钮4;
    public ICommand 按钮4
    {
        get => _按钮4;
        set => SetProperty(ref _按钮4, value);
    }

    private ICommand _按钮5;
    public ICommand 按钮5
    {
        get => _按钮5;
        set => SetProperty(ref _按钮5, value);
    }

    private ICommand _按钮6;
    public ICommand 按钮6
    {
        get => _按钮6;
        set => SetProperty(ref _按钮6, value);
    }

    #endregion

    #region //视图--生命周期

    protected override void OnStart()
    {
        CurrentPage = PageType.页面1;

        按钮1 = new DelegateCommand(() => { 点击按钮(PageType.页面1); });
        按钮2 = new DelegateCommand(() => { 点击按钮(PageType.页面2); });
        按钮3 = new DelegateCommand(() => { 点击按钮(PageType.页面3); });
        按钮4 = new DelegateCommand(() => { 点击按钮(PageType.页面4); });
        按钮5 = new DelegateCommand(() => { 点击按钮(PageType.页面5); });
        按钮6 = new DelegateCommand(() => { 点击按钮(PageType.页面6); });
    }

    #endregion

    #region //视图--点击按钮

    /// <summary>
    /// Setting CurrentPage is the only state change on click. The lambdas in OnStart fix which
    /// PageType each button passes.
    /// </summary>
    private void 点击按钮(PageType pageType)
    {
        CurrentPage = pageType;
    }
    #endregion
}
