/*
 * Creating a second 小提示视图 must rebind both BindingManager's source named "小提示视图" and
 * BaseViewModel's Instance to the newer one.
 */
using Peppermint.DataBinding;
using Xunit;

public class BindingTests : GameTest
{
    [Fact]
    public void AViewModelReplacesTheSourceBoundUnderItsName()
    {
        var first = Create<小提示视图>("功能页面/小提示");
        Assert.Same(first, BindingManager.Instance.GetSource("小提示视图"));
        var second = Create<小提示视图>("功能页面/小提示");
        Assert.Same(second, BindingManager.Instance.GetSource("小提示视图"));
        Assert.Same(second, BaseViewModel<小提示视图>.Instance);
    }
}
