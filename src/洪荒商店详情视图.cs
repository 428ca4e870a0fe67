/*
 * Shows one shop item in a Doozy detail view and sends purchase requests for it. OnStart finds the
 * view named 商店详情 in category 详情页 and builds the purchase and close commands. A detail sub-event
 * then fills the bound properties and property list and shows the view. Every purchase command
 * sends the Id taken from the most recent detail event, so that event must arrive before a
 * purchase can refer to the right item. A separate currency sub-event keeps 元宝 current while the
 * component is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using Hope.Common.Code;
using Peppermint.DataBinding;
using UnityEngine;
using UnityEngine.UI;
using Doozy.Runtime.UIManager.Containers;

public class 洪荒商店详情视图 : BaseViewModel<洪荒商店详情视图>
{
    /// <summary>
    /// Found once in OnStart; the detail handler and the close command call Show and Hide on it.
    /// </summary>
    private UIView _view;

    private long _元宝;

    /// <summary>
    /// Product id from the latest detail event, sent with every purchase.
    /// </summary>
    public int Id;

    private Color _颜色;


    private string _描述;
    private string _名字;
    private int _等级;
    private int _价格;

    private ICommand _购买按钮1;
    private ICommand _购买按钮2;
    private ICommand _购买按钮3;
    private ICommand _购买按钮4;
    private ICommand _购买按钮5;
    private ICommand _购买按钮6;

    /// <summary>
    /// Quantities for the first three buttons. As public fields they can be serialized by Unity, so
    /// the inspector may replace these defaults of 1, 10 and 100.
    /// </summary>
    public int 购买数量1 = 1;
    public int 购买数量2 = 10;
    public int 购买数量3 = 100;

    protected override void OnStart()
    {
        // FirstOrDefault returns null when no registered view matches both the category and the
        // name; that case is only logged, yet On详情 and On关闭按钮 call methods on _view.
        _view = Doozy.Runtime.UIManager.Containers.Internal.UIContainerComponent<UIView>.database.FirstOrDefault((UIView p) => p.Id.Category == "详情页" && p.Id.Name == "商店详情");
        if (_view == null)
        {
            Debug.LogErrorFormat("{0}页面丢失", GetType().Name);
        }

        购买按钮1 = new DelegateCommand(() => { 点击购买(购买数量1); });
        购买按钮2 = new DelegateCommand(() => { 点击购买(购买数量2); });
        购买按钮3 = new DelegateCommand(() => { 点击购买(购买数量3); });
        // Buttons 4 to 6 pass the literal amounts 4, 5 and 6 rather than a field.
        购买按钮4 = new DelegateCommand(() => { 点击购买(4); });
        购买按钮5 = new DelegateCommand(() => { 点击购买(5); });
        购买按钮6 = new DelegateCommand(() => { 点击购买(6); });
        关闭按钮 = new DelegateCommand(On关闭按钮);
    }

    private void 点击购买(int amount)
    {
        // Parameter order is the item id, then the amount.
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_商品购买, new object[] { Id, amount });
    }

    private void OnEnable()
    {
        NetworkFactory.AddSubEventListener(SubEventCode.洪荒_商品详情, On详情);
        NetworkFactory.AddSubEventListener(SubEventCode.货币_更新, On货币_更新);
    }

    private void OnDisable()
    {
        NetworkFactory.RemoveSubEventListener(SubEventCode.洪荒_商品详情, On详情);
        NetworkFactory.RemoveSubEventListener(SubEventCode.货币_更新, On货币_更新);
    }

    private void On货币_更新(EventData response)
    {
        GameUtils.TryReadDic(response.Parameters, (byte)ParameterCode.CoinType, out long coinType);
        GameUtils.TryReadDic(response.Parameters, (byte)ParameterCode.Yuanbao, out long yuanbao);
        // Each currency update overwrites 元宝 with the Yuanbao value from the event.
        元宝 = yuanbao;
    }

    public long 元宝
    {
        get => _元宝;
        set => SetProperty(ref _元宝, value);
    }

    private void On关闭按钮()
    {
        _view.Hide();
    }

    private void On详情(EventData response)
    {
        GameUtils.TryReadDic(response.Parameters, (byte)ParameterCode.Name, out string name);
        GameUtils.TryReadDic(response.Parameters, (byte)ParameterCode.Description, out string description);
        // The Price parameter is read into a local named yuanbao and shown as 价格.
        GameUtils.TryReadDic(response.Parameters, (byte)ParameterCode.Price, out int yuanbao);
        GameUtils.TryReadDic(response.Parameters, (byte)ParameterCode.Quality, out QualityTypeCode qualityCode);
        GameUtils.TryReadDic(response.Parameters, (byte)ParameterCode.ID, out int id);
        Id = id;
        名字 = name;
        描述 = description;
        价格 = yuanbao;
        颜色 = GameUtils.ToQualityColor(qualityCode);
        // Cleared before refilling, so properties of the previously shown item don't remain.
        属性列表.Clear();
        if (GameUtils.TryReadDic(response.Parameters, (byte)ParameterCode.Property, out IList tempPropertyList))
        {
            foreach (Dictionary<byte, object> tempProperty in tempPropertyList)
            {
                GameUtils.TryReadDic(tempProperty, (byte)ParameterCode.Key, out string tempName);
                GameUtils.TryReadDic(tempProperty, (byte)ParameterCode.Value, out string tempValue);
                // Rows reuse 人物界面视图.GainItemViewModel: Key becomes Name and Value becomes
                // GainValue, both read as strings.
                属性列表.Add(new 人物界面视图.GainItemViewModel
                {
                    Name = tempName,
                    GainValue = tempValue
                });
            }
        }

        // Shown only after every bound value is set, so the view opens with this item's data.
        _view.Show();
    }

    public Color 颜色
    {
        get => _颜色;
        set => SetProperty(ref _颜色, value);
    }


    public string 描述
    {
        get => _描述;
        set => SetProperty(ref _描述, value);
    }

    public string 名字
    {
        get => _名字;
        set => SetProperty(ref _名字, value);
    }

    public int 等级
    {
        get => _等级;
        set => SetProperty(ref _等级, value);
    }

    public ObservableList<人物界面视图.GainItemViewModel> 属性列表 { get; } = new();

    public int 价格
    {
        get => _价格;
        set => SetProperty(ref _价格, value);
    }

    public ICommand 购买按钮1
    {
        get => _购买按钮1;
        set => SetProperty(ref _购买按钮1, value);
    }

    public ICommand 购买按钮2
    {
        get => _购买按钮2;
        set => SetProperty(ref _购买按钮2, value);
    }

    public ICommand 购买按钮3
    {
        get => _购买按钮3;
        set => SetProperty(ref _购买按钮3, value);
    }

    public ICommand 购买按钮4
    {
        get => _购买按钮4;
        set => SetProperty(ref _购买按钮4, value);
    }

    public ICommand 购买按钮5
    {
        get => _购买按钮5;
        set => SetProperty(ref _购买按钮5, value);
    }

    public ICommand 购买按钮6
    {
        get => _购买按钮6;
        set => SetProperty(ref _购买按钮6, value);
    }
}
