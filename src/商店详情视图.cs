/*
 * Backs the shop item detail page. When the server pushes a product-detail sub-event, On详情 copies
 * name, description, price, quality colour, icon, currency label, button flags and attribute rows
 * into bindable properties, then opens the page. OnStart has to run first, because it finds the
 * page and builds the buy commands. Each buy command sends the Id kept from the last detail event,
 * so a purchase always refers to the product last displayed. The listener is added on enable and
 * removed on disable, so only an enabled view reacts.
 */
using System.Linq;
using UnityEngine;
using Peppermint.DataBinding;
using ExitGames.Client.Photon;
using System.Collections;
using System.Collections.Generic;
using Hope.Common.Code;
using TMPro;
using Doozy.Runtime.UIManager.Containers;
public class 商店详情视图 : BaseViewModel<商店详情视图>
{

    /// <summary>
    /// Found once in OnStart. If the lookup fails, only an error is logged and the field stays
    /// null.
    /// </summary>
    UIView _view;
    /// <summary>
    /// Product id from key 0 of the latest detail event. It is 0 until the first detail arrives.
    /// </summary>
    public int Id;

    string _图片;
    public string 图片 { get { return _图片; } set { SetProperty(ref _图片, value, "图片"); } }

    Color _颜色;
    public Color 颜色 { get { return _颜色; } set { SetProperty(ref _颜色, value, "颜色"); } }


    string _描述;
    public string 描述 { get { return _描述; } set { SetProperty(ref _描述, value, "描述"); } }

    string _名字;
    public string 名字 { get { return _名字; } set { SetProperty(ref _名字, value, "名字"); } }


    int _等级;
    public int 等级 { get { return _等级; } set { SetProperty(ref _等级, value, "等级"); } }


    int _价格;
    public int 价格 { get { return _价格; } set { SetProperty(ref _价格, value, "价格"); } }


    public ObservableList<人物界面视图.GainItemViewModel> 属性列表 { get; } = new ObservableList<人物界面视图.GainItemViewModel>();


    ICommand _购买按钮1;
    public ICommand 购买按钮1 { get { return _购买按钮1; } set { SetProperty(ref _购买按钮1, value, "购买按钮1"); } }


    ICommand _购买按钮2;
    public ICommand 购买按钮2 { get { return _购买按钮2; } set { SetProperty(ref _购买按钮2, value, "购买按钮2"); } }
    ICommand _购买按钮3;
    public ICommand 购买按钮3 { get { return _购买按钮3; } set { SetProperty(ref _购买按钮3, value, "购买按钮3"); } }
    ICommand _购买按钮4;
    public ICommand 购买按钮4 { get { return _购买按钮4; } set { SetProperty(ref _购买按钮4, value, "购买按钮4"); } }
    ICommand _购买按钮5;
    public ICommand 购买按钮5 { get { return _购买按钮5; } set { SetProperty(ref _购买按钮5, value, "购买按钮5"); } }
    ICommand _购买按钮6;
    public ICommand 购买按钮6 { get { return _购买按钮6; } set { SetProperty(ref _购买按钮6, value, "购买按钮6"); } }
    bool _是否显示按钮1;
    public bool 是否显示按钮1 { get { return _是否显示按钮1; } set { SetProperty(ref _是否显示按钮1, value, "是否显示按钮1"); } }


    bool _是否显示按钮2;
    public bool 是否显示按钮2 { get { return _是否显示按钮2; } set { SetProperty(ref _是否显示按钮2, value, "是否显示按钮2"); } }
    bool _是否显示按钮3;
    public bool 是否显示按钮3 { get { return _是否显示按钮3; } set { SetProperty(ref _是否显示按钮3, value, "是否显示按钮3"); } }
    bool _是否显示按钮4;
    public bool 是否显示按钮4 { get { return _是否显示按钮4; } set { SetProperty(ref _是否显示按钮4, value, "是否显示按钮4"); } }

    string _货币名字;
    public string 货币名字 { get { return _货币名字; } set { SetProperty(ref _货币名字, value, "货币名字"); } }

    /// <summary>
    /// Amounts for the first three buy commands. The lambdas read these fields at click time, so
    /// changing them later still takes effect.
    /// </summary>
    public int 购买数量1 = 1;
    public int 购买数量2 = 10;
    public int 购买数量3 = 100;

    protected override void OnStart()
    {
        _view = UIView.database.FirstOrDefault(p => p.Category == "详情页" && p.Name == "商店详情");
        if (_view == null)
        {
            Debug.LogErrorFormat("{0}页面丢失", GetType().Name);
        }

        // Commands 1 to 3 buy the configured amounts and command 4 takes the ad path. Commands 5
        // and 6 pass the literal amounts 5 and 6 rather than a field.
        购买按钮1 = new DelegateCommand(() => 点击购买(购买数量1));
        购买按钮2 = new DelegateCommand(() => 点击购买(购买数量2));
        购买按钮3 = new DelegateCommand(() => 点击购买(购买数量3));
        购买按钮4 = new DelegateCommand(() => 点击广告购买(购买数量1));
        购买按钮5 = new DelegateCommand(() => 点击购买(5));
        购买按钮6 = new DelegateCommand(() => 点击购买(6));
        关闭按钮 = new DelegateCommand(On关闭按钮);
        货币名字 = "元宝";
    }

    private void 点击广告购买(int 购买数量1)
    {
        // Sends the Id with quantity 1 and an extra true value. 点击购买 sends only the Id and the
        // amount.
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_商品购买, Id, 1, true);
    }

    private void 点击购买(int amount)
    {
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_商品购买, Id,amount);
    }

    void OnEnable()
    {
        NetworkFactory.AddSubEventListener(SubEventCode.洪荒_商品详情, On详情);
    }
    void OnDisable()
    {
        NetworkFactory.RemoveSubEventListener(SubEventCode.洪荒_商品详情, On详情);
    }

    private void On关闭按钮()
    {
        _view.Hide();
    }


    void On详情(EventData response)
    {
        // Each value comes from a numeric key of the event's parameter dictionary. These keys must
        // match what the server writes, because no read result is checked here.
        response.Parameters.TryReadDic(3, out string name);
        response.Parameters.TryReadDic(10, out string desc);
        response.Parameters.TryReadDic(8, out int gold);
        response.Parameters.TryReadDic(7, out QualityTypeCode quality);
        response.Parameters.TryReadDic(0, out int id);
        response.Parameters.TryReadDic(41, out string icon);
        response.Parameters.TryReadDic(49, out bool 是否显示按钮1);
        response.Parameters.TryReadDic(50, out bool 是否显示按钮2);
        response.Parameters.TryReadDic(51, out bool 是否显示按钮3);
        response.Parameters.TryReadDic(52, out bool 是否显示按钮4);
        response.Parameters.TryReadDic(53, out string 货币名字);

        this.Id = id;
        this.名字 = name;
        this.描述 = desc;
        this.价格 = gold;
        this.颜色 = quality.ToQualityColor();
        this.图片 = icon;
        this.货币名字 = 货币名字;

        this.是否显示按钮1 = 是否显示按钮1;
        this.是否显示按钮2 = 是否显示按钮2;
        this.是否显示按钮3 = 是否显示按钮3;
        this.是否显示按钮4 = 是否显示按钮4;

        // Clearing first keeps an earlier product's rows out of the list. If key 9 is absent, the
        // list stays empty.
        属性列表.Clear();
        if (response.Parameters.TryReadDic(9, out IList list))
        {
            // Each entry must be a Dictionary<byte, object>, or the foreach cast throws
            // InvalidCastException. Key 1 gives the row name and key 2 its value text.
            foreach (Dictionary<byte, object> item in list)
            {
                item.TryReadDic(1, out string itemName);
                item.TryReadDic(2, out string itemValue);
                属性列表.Add(new 人物界面视图.GainItemViewModel()
                {
                    Name = itemName,
                    GainValue = itemValue
                });
            }
        }

        // Show comes last, so the page opens with every binding already filled.
        _view.Show();
    }


}
