/*
 * Runs the token shop screen. OnShowStart records the player id and sends a request for the goods
 * list. The reply is handled by On交易_商品列表, which is subscribed only between OnEnable and
 * OnDisable. That handler sets the token balance and rebuilds ItemList with one ItemViewModel per
 * entry. Each entry's command sends a purchase request carrying that item's Id. A separate copy
 * command, created in OnStart, puts the player id on the system clipboard.
 */
using Peppermint.DataBinding;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class 代币商城视图 : BaseViewModel<代币商城视图>
{
    private long _代币;
    private string _角色名;
    private int _PlayerId;
    private ICommand _CopyCommand;

    /// <summary>
    /// The subscription lives only while the component is enabled, so a list reply that arrives
    /// while it is disabled is not handled here.
    /// </summary>
    private void OnEnable()
    {
        NetworkFactory.AddSubEventListener(Hope.Common.Code.SubEventCode.交易_商品列表, On交易_商品列表);
    }

    private void OnDisable()
    {
        NetworkFactory.RemoveSubEventListener(Hope.Common.Code.SubEventCode.交易_商品列表, On交易_商品列表);
    }
    public long 代币
    {
        get
        {
            return _代币;
        }
        set
        {
            SetProperty<long>(ref this._代币, value, "代币");
        }
    }
    #region 图鉴

    /// <summary>
    /// Parameter 1 holds the list of goods, each one a byte-keyed dictionary. Parameter 2 holds the
    /// player's token balance.
    /// </summary>
    private void On交易_商品列表(ExitGames.Client.Photon.EventData response)
    {
        GameUtils.TryReadDic(response.Parameters, 1, out IList codes);
        GameUtils.TryReadDic(response.Parameters, 2, out long useTokens);
        代币 = useTokens;
        // Clearing first means each reply replaces the whole list, so repeated replies never stack
        // duplicate rows.
        ItemList.Clear();
        // foreach casts each element to Dictionary<byte, object>, so an element of any other type
        // throws InvalidCastException.
        foreach (Dictionary<byte, object> dic in codes)
        {
            ItemViewModel itemViewModel = new ItemViewModel();

            //物品编码为INT
            GameUtils.TryReadDic(dic, 1, out int 物品编码);
            GameUtils.TryReadDic(dic, 2, out string name);
            GameUtils.TryReadDic(dic, 3, out string desc);
            // This local shadows the _代币 field. It is the item's price, and the balance in the
            // field is left untouched.
            GameUtils.TryReadDic(dic, 4, out int _代币);
            GameUtils.TryReadDic(dic, 5, out int 已购数量);
            GameUtils.TryReadDic(dic, 6, out int 限购数量);


            itemViewModel.Id = 物品编码;
            itemViewModel.名字 = name;
            itemViewModel.描述 = desc;
            itemViewModel.价格 = _代币;
            itemViewModel.已购数量 = 已购数量;
            itemViewModel.限购数量 = 限购数量;
            // Item code 1 gets a lifetime-limit label and every other code gets a daily-limit
            // label. For example, code 7 with 2 bought out of 5 shows "今日限购:2/5".
            if( 物品编码 == 1)
            {
                itemViewModel.限购说明 = $"终身限购:{ 已购数量}/{ 限购数量}";
            }
            else
            {
                itemViewModel.限购说明 = $"今日限购:{ 已购数量}/{ 限购数量}";
            }
            // itemViewModel is declared inside the loop, so each lambda captures its own row and a
            // click always buys that row's item.
            itemViewModel.按钮 = new DelegateCommand(() =>
            {
                点击按钮(itemViewModel);
            });
           
            ItemList.Add(itemViewModel);
        }
    }
    
    /// <summary>
    /// Sends only the item Id. No local check of the limit or the balance is made, and the list is
    /// not refreshed from here.
    /// </summary>
    protected void 点击按钮(ItemViewModel vm)
    {
        NetworkFactory.SendOperationEvent((short)Hope.Common.Code.OperationEventCode.交易_购买物品, new object[] { vm.Id});
    }
    
    #endregion
    protected override void OnStart()
    {
        CopyCommand = new DelegateCommand(点击复制按钮);
    }
    private void 点击复制按钮()
    {
        // Reads GameManager.PlayerId directly rather than the bound PlayerId property, so the copy
        // works even before OnShowStart has set it.
        GUIUtility.systemCopyBuffer = GameManager.PlayerId.ToString();
        冒泡消息视图.ShowMessage("成功复制：" + GameManager.PlayerId.ToString());
    }
    public string 角色名
    {
        get
        {
            return _角色名;
        }
        set
        {
            SetProperty<string>(ref this._角色名, value, "角色名");
        }
    }
    public int PlayerId
    {
        get
        {
            return _PlayerId;
        }
        set
        {
            SetProperty<int>(ref this._PlayerId, value, "PlayerId");
        }
    }
    public ICommand CopyCommand
    {
        get
        {
            return _CopyCommand;
        }
        set
        {
            SetProperty<ICommand>(ref this._CopyCommand, value, "CopyCommand");
        }
    }
    /// <summary>
    /// PlayerId is set before the request goes out. The request has no parameters, and its answer
    /// comes back through On交易_商品列表.
    /// </summary>
    public override void OnShowStart()
    {
        PlayerId = GameManager.PlayerId;
        Debug.LogFormat("代币商城视图");
        NetworkFactory.SendOperationEvent((short)Hope.Common.Code.OperationEventCode.交易_商品列表, new object[] { });
    }

    public ObservableList<ItemViewModel> ItemList { get; set; } = new ObservableList<ItemViewModel>();

    /// <summary>
    /// One row in the shop. Id is a plain field, so changing it raises no binding update, unlike
    /// the SetProperty-backed properties.
    /// </summary>
    public class ItemViewModel:BindableObject
    {
        public int Id;
        private string _名字;
        private string _描述;
        private int _价格;
        private int _已购数量;
        private int _限购数量;
        private string _限购说明;
        private Color _颜色;
        private ICommand _按钮;
        public string 名字
        {
            get
            {
                return _名字;
            }
            set
            {
                SetProperty<string>(ref this._名字, value, "名字");
            }
        }
        public string 描述
        {
            get
            {
                return _描述;
            }
            set
            {
                SetProperty<string>(ref this._描述, value, "描述");
            }
        }
        public int 价格
        {
            get
            {
                return _价格;
            }
            set
            {
                SetProperty<int>(ref this._价格, value, "价格");
            }
        }
        public int 已购数量
        {
            get
            {
                return _已购数量;
            }
            set
            {
                SetProperty<int>(ref this._已购数量, value, "已购数量");
            }
        }
        public int 限购数量
        {
            get
            {
                return _限购数量;
            }
            set
            {
                SetProperty<int>(ref this._限购数量, value, "限购数量");
            }
        }
        public string 限购说明
        {
            get
            {
                return _限购说明;
            }
            set
            {
                SetProperty<string>(ref this._限购说明, value, "限购说明");
            }
        }
        public UnityEngine.Color 颜色
        {
            get
            {
                return _颜色;
            }
            set
            {
                SetProperty<UnityEngine.Color>(ref this._颜色, value, "颜色");
            }
        }
        public ICommand 按钮
        {
            get
            {
                return _按钮;
            }
            set
            {
                SetProperty<ICommand>(ref this._按钮, value, "按钮");
            }
        }
    }
}
