/*
 * Shows the details of one base chosen through the static 主神基地首页视图.BaseTypeId. When shown, it
 * sends a 主神基地详情视图 request carrying that id as a byte. The reply arrives as the sub event
 * registered in OnEnable, and On主神基地详情视图 copies its parameters into the bound properties. The 升级
 * and 生产 commands send their operations with the same id, read from the static field at the moment
 * of each click, so each request targets whichever base that field names at that moment.
 */
using DG.Tweening;
using ExitGames.Client.Photon;
using Peppermint.DataBinding;
using UnityEngine;
using UnityEngine.UI;

public class 主神基地详情视图: BaseViewModel<主神基地详情视图>
{
    /// <summary>
    /// The listener exists only while the component is enabled; OnDisable removes the same handler,
    /// so replies that arrive while disabled are not applied.
    /// </summary>
    private void OnEnable()
    {
        NetworkFactory.AddSubEventListener(Hope.Common.Code.SubEventCode.主神基地详情视图, On主神基地详情视图);
    }
    private void OnDisable()
    {
        NetworkFactory.RemoveSubEventListener(Hope.Common.Code.SubEventCode.主神基地详情视图, On主神基地详情视图);
    }

    private ICommand _升级按钮;
    private ICommand _生产按钮;
    private string _基地名字;
    private int _基地等级;
    private int _升级所需净水量;
    private int _当前净水量;
    private int _升级所需面粉量;
    private int _当前面粉量;
    private int _升级所需蔬菜量;
    private int _当前蔬菜量;
    private string _当前产量;
    private string _下一级产量;
    private string _名字A;
    private string _名字B;
    private string _名字C;
    
    /// <summary>
    /// Parameter keys are grouped by tens: 1 to 4 carry the name, level and the two output strings,
    /// 11 to 13 the amounts needed to upgrade, 21 to 23 the amounts held, and 31 to 33 three name
    /// strings. Every value is read first and the properties are set afterwards, one by one.
    /// </summary>
    private void On主神基地详情视图(EventData response)
    {
        GameUtils.TryReadDic(response.Parameters,GameManager.Parameter1, out string base_name);
        GameUtils.TryReadDic(response.Parameters,GameManager.Parameter2, out int base_lv);
        GameUtils.TryReadDic(response.Parameters,GameManager.Parameter3, out string current_output);
        GameUtils.TryReadDic(response.Parameters,GameManager.Parameter4, out string next_output);

        GameUtils.TryReadDic(response.Parameters,GameManager.Parameter11, out int needWater);
        GameUtils.TryReadDic(response.Parameters,GameManager.Parameter12, out int needFlour);
        GameUtils.TryReadDic(response.Parameters,GameManager.Parameter13, out int needVegetable);

        GameUtils.TryReadDic(response.Parameters,GameManager.Parameter21, out int myWater);
        GameUtils.TryReadDic(response.Parameters,GameManager.Parameter22, out int myFlour);
        GameUtils.TryReadDic(response.Parameters,GameManager.Parameter23, out int myVegetable);
        
        GameUtils.TryReadDic(response.Parameters,GameManager.Parameter31, out string name1);
        GameUtils.TryReadDic(response.Parameters,GameManager.Parameter32, out string name2);
        GameUtils.TryReadDic(response.Parameters,GameManager.Parameter33, out string name3);

        基地名字 = base_name;
        基地等级 = base_lv;
        升级所需净水量 = needWater;
        升级所需面粉量 = needFlour;
        升级所需蔬菜量 = needVegetable;
        当前净水量 = myWater;
        当前面粉量 = myFlour;
        当前蔬菜量 = myVegetable;
        当前产量 = current_output;
        下一级产量 = next_output;
        名字A = name1;
        名字B = name2;
        名字C = name3;
    }
    /// <summary>
    /// Both command properties stay null until OnStart assigns them here.
    /// </summary>
    protected override void OnStart()
    {
        升级按钮 = new DelegateCommand(点击升级按钮);
        生产按钮 = new DelegateCommand(点击生产按钮);
    }

    /// <summary>
    /// Sends the 生产 operation with the base id cast to byte; no local property changes here, so
    /// anything shown afterwards comes from a later reply.
    /// </summary>
    private void 点击生产按钮()
    {
        NetworkFactory.SendOperationEvent(Hope.Common.Code.OperationEventCode.主神基地_生产, new object[]{(byte)主神基地首页视图.BaseTypeId});
    }

    private void 点击升级按钮()
    {
        NetworkFactory.SendOperationEvent(Hope.Common.Code.OperationEventCode.主神基地_升级, new object[]{(byte)主神基地首页视图.BaseTypeId});
    }

    public ICommand 升级按钮
    {
        get => _升级按钮;
        set => SetProperty(ref _升级按钮, value);
    }

    public ICommand 生产按钮
    {
        get => _生产按钮;
        set => SetProperty(ref _生产按钮, value);
    }

    public string 基地名字
    {
        get => _基地名字;
        set => SetProperty(ref _基地名字, value);
    }

    public int 基地等级
    {
        get => _基地等级;
        set => SetProperty(ref _基地等级, value);
    }

    public int 升级所需净水量
    {
        get => _升级所需净水量;
        set => SetProperty(ref _升级所需净水量, value);
    }

    public int 当前净水量
    {
        get => _当前净水量;
        set => SetProperty(ref _当前净水量, value);
    }

    public int 升级所需面粉量
    {
        get => _升级所需面粉量;
        set => SetProperty(ref _升级所需面粉量, value);
    }

    public int 当前面粉量
    {
        get => _当前面粉量;
        set => SetProperty(ref _当前面粉量, value);
    }

    public int 升级所需蔬菜量
    {
        get => _升级所需蔬菜量;
        set => SetProperty(ref _升级所需蔬菜量, value);
    }

    public int 当前蔬菜量
    {
        get => _当前蔬菜量;
        set => SetProperty(ref _当前蔬菜量, value);
    }

    public string 当前产量
    {
        get => _当前产量;
        set => SetProperty(ref _当前产量, value);
    }

    public string 下一级产量
    {
        get => _下一级产量;
        set => SetProperty(ref _下一级产量, value);
    }

    public string 名字A
    {
        get => _名字A;
        set => SetProperty(ref _名字A, value);
    }

    public string 名字B
    {
        get => _名字B;
        set => SetProperty(ref _名字B, value);
    }

    public string 名字C
    {
        get => _名字C;
        set => SetProperty(ref _名字C, value);
    }

    /// <summary>
    /// Each show sends a fresh detail request, so values from the previous show stay on screen
    /// until the reply handler overwrites them.
    /// </summary>
    public override void OnShowStart()
    {
        Debug.LogFormat($"主神基地详情视图,OnShowStart");
        NetworkFactory.SendOperationEvent(Hope.Common.Code.OperationEventCode.主神基地详情视图, new object[]{(byte)主神基地首页视图.BaseTypeId});
    }
}
