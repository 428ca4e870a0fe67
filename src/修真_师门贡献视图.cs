/*
 * Keeps 师门贡献 and 师门职位 in step with the 修真_师门_职位信息 event, which is listened to only between
 * OnEnable and OnDisable. Each time the view is shown it sends the 修真_师门_获取师门次数请求 operation, and
 * the two fields change only when the position event arrives.
 */
using ExitGames.Client.Photon;
using Hope.Common.Code;
using Peppermint.DataBinding;
using UnityEngine;

/// <summary>
/// 师门贡献
/// </summary>
public class 修真_师门贡献视图 : BaseViewModel<修真_师门贡献视图>
{
    #region //视图--绑定属性

    private long _师门贡献;

    public long 师门贡献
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

    #endregion

    #region //视图--生命周期

    private void OnEnable()
    {
        NetworkFactory.AddSubEventListener(SubEventCode.修真_师门_职位信息, On修真_师门_职位信息);
    }

    private void OnDisable()
    {
        NetworkFactory.RemoveSubEventListener(SubEventCode.修真_师门_职位信息, On修真_师门_职位信息);
    }

    /// <summary>
    /// Reads the position as text at key 1 and the contribution as a long at key 2, which is wider
    /// than the int used for 师门贡献 in the shop and 师门 views.
    /// </summary>
    private void On修真_师门_职位信息(ExitGames.Client.Photon.EventData response)
    {
        response.Parameters.TryReadDic(1, out string 职位);
        response.Parameters.TryReadDic(2, out long 贡献);
        师门贡献 = 贡献;
        师门职位 = 职位;
    }

    protected override void OnStart()
    {
    }

    #endregion

    #region //生命周期

    public override void OnShowStart()
    {
        NetworkFactory.SendOperationEvent(OperationEventCode.修真_师门_获取师门次数请求);
    }

    public void OnHide()
    {
    }

    #endregion
}
