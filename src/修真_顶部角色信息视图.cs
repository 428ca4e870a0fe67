/*
 * Top status bar showing the character's name, ID, realm and currency balances, with a rename
 * panel. On show it requests a currency update and character info. The two sub-event handlers,
 * registered only between OnEnable and OnDisable, copy reply values into properties that notify
 * through SetProperty. The rename buttons toggle 显示改名界面 locally, and confirming sends the bound
 * 新名字 to the server.
 */
using ExitGames.Client.Photon;
using Peppermint.DataBinding;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class 修真_顶部角色信息视图 : BaseViewModel<修真_顶部角色信息视图>
{

    #region 属性
    private string _新名字;

    private Peppermint.DataBinding.ICommand _改名按钮;

    private Peppermint.DataBinding.ICommand _关闭改名按钮;

    private Peppermint.DataBinding.ICommand _确认改名按钮;

    private bool _显示改名界面;
    #endregion

    #region 生命周期
    /// <summary>
    /// 视图首次显示 按照正常流程执行到此方法处 可以向服务端发送请求
    /// </summary>
    public override void OnShowStart()
    {
        Debug.LogFormat("OnShowStart 开始更新游戏登录视图的数据");
        // Both replies come back through the handlers registered in OnEnable.
        NetworkFactory.SendOperationEvent(Hope.Common.Code.OperationEventCode.货币_更新);
        NetworkFactory.SendOperationEvent(Hope.Common.Code.OperationEventCode.洪荒_人物信息);
    }
    public void OnHide()
    {

    }
    #endregion
    #region 属性
    private long _银币;

    private long _师门贡献;

    private int _ID;

    private long _灵石;

    private long _元宝;

    private string _称谓;

    private string _境界;

    private string _名称;
    #endregion
    #region 生命周期
    /// <summary>
    /// Static, so all instances share one level and the last info reply handled wins. Other code
    /// can read it without a reference to the view.
    /// </summary>
    public static int 等级;
    void OnEnable()
    {
        NetworkFactory.AddSubEventListener(Hope.Common.Code.SubEventCode.洪荒_人物信息, On洪荒_人物信息);
        NetworkFactory.AddSubEventListener(Hope.Common.Code.SubEventCode.货币_更新, On货币_更新);
    }

    void OnDisable()
    {
        NetworkFactory.RemoveSubEventListener(Hope.Common.Code.SubEventCode.洪荒_人物信息, On洪荒_人物信息);
        NetworkFactory.RemoveSubEventListener(Hope.Common.Code.SubEventCode.货币_更新, On货币_更新);

    }

    private void On货币_更新(EventData response)
    {
        // Keys 20, 21 and 3 carry 灵石, 师门贡献 and 元宝. This handler does not touch 银币.
        GameUtils.TryReadDic<long>(response.Parameters, 20, out var 灵石);
        GameUtils.TryReadDic<long>(response.Parameters,21, out var 师门贡献);
        GameUtils.TryReadDic<long>(response.Parameters,3, out var 元宝);
        this.灵石 = 灵石;
        this.元宝 = 元宝;
        this.师门贡献 = 师门贡献;
    }

    private void On洪荒_人物信息(EventData response)
    {
        // Info reply keys used for display: 3 name, 5 level, 2 ID, 38 realm.
        GameUtils.TryReadDic<string>(response.Parameters, 3, out var 名称);
        GameUtils.TryReadDic<int>(response.Parameters, 5, out var _等级);
        GameUtils.TryReadDic<long>(response.Parameters, 6, out var 攻击);
        GameUtils.TryReadDic<long>(response.Parameters, 7, out var 防御);
        GameUtils.TryReadDic<int>(response.Parameters, 2, out var id);
        GameUtils.TryReadDic<string>(response.Parameters, 38, out var 境界);
        GameUtils.TryReadDic<string>(response.Parameters, 37, out var 称谓);
        GameUtils.TryReadDic<short>(response.Parameters, 35, out var 阶段);
        this.名称 = 名称;
        等级 = _等级;
        this.ID = id;
        this.境界 = 境界;
        // Copies the current name into the rename field and hides the panel, so each info reply
        // resets the rename UI.
        this.新名字 = 名称;
        this.显示改名界面 = false;

    }

    protected override void OnStart()
    {

        // Display defaults; the currency and info replies overwrite them.
        元宝 = 0;
        师门贡献 = 0;
        灵石 = 0;
        ID = 0;
        称谓 = "无";
        境界 = "-";
        名称 = "-";
        改名按钮 = new DelegateCommand(点击改名按钮);
        关闭改名按钮 = new DelegateCommand(点击关闭改名按钮);
        确认改名按钮 = new DelegateCommand(点击确认改名按钮);

    }

    void 点击确认改名按钮()
    {
        // Sends whatever 新名字 holds at the time. The panel stays open until the close button or the
        // next info reply hides it.
        NetworkFactory.SendOperationEvent(Hope.Common.Code.OperationEventCode.角色_改名, 新名字);

    }

    void 点击关闭改名按钮()
    {

        显示改名界面 = false;
    }


    public string 新名字
    {
        get
        {
            return _新名字;
        }
        set
        {
            SetProperty(ref _新名字, value);
        }
    }

    void 点击改名按钮()
    {
        // Only opens the panel; 新名字 keeps the value set by the last info reply or by the bound
        // input.
        显示改名界面 = true;
    }

    public Peppermint.DataBinding.ICommand 改名按钮
    {
        get
        {
            return _改名按钮;
        }
        set
        {
            SetProperty(ref _改名按钮, value);
        }
    }

    public Peppermint.DataBinding.ICommand 关闭改名按钮
    {
        get
        {
            return _关闭改名按钮;
        }
        set
        {
            SetProperty(ref _关闭改名按钮, value);
        }
    }

    public Peppermint.DataBinding.ICommand 确认改名按钮
    {
        get
        {
            return _确认改名按钮;
        }
        set
        {
            SetProperty(ref _确认改名按钮, value);
        }
    }

    public bool 显示改名界面
    {
        get
        {
            return _显示改名界面;
        }
        set
        {
            SetProperty(ref _显示改名界面, value);
        }
    }

    /// <summary>
    /// Neither handler here sets this, so it keeps its default.
    /// </summary>
    public long 银币
    {
        get
        {
            return _银币;
        }
        set
        {
            SetProperty(ref _银币, value);
        }
    }

    public long 师门贡献
    {
        get
        {
            return _师门贡献;
        }
        set
        {
            SetProperty(ref _师门贡献, value);
        }
    }

    public int ID
    {
        get
        {
            return _ID;
        }
        set
        {
            SetProperty(ref _ID, value);
        }
    }

    public long 灵石
    {
        get
        {
            return _灵石;
        }
        set
        {
            SetProperty(ref _灵石, value);
        }
    }

    public long 元宝
    {
        get
        {
            return _元宝;
        }
        set
        {
            SetProperty(ref _元宝, value);
        }
    }

    public string 称谓
    {
        get
        {
            return _称谓;
        }
        set
        {
            SetProperty(ref _称谓, value);
        }
    }

    public string 境界
    {
        get
        {
            return _境界;
        }
        set
        {
            SetProperty(ref _境界, value);
        }
    }

    public string 名称
    {
        get
        {
            return _名称;
        }
        set
        {
            SetProperty(ref _名称, value);
        }
    }
    #endregion
}
