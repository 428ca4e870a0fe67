/*
 * Drives a two-slot equipment detail panel. One server sub-event fills slot A and slot B, each
 * with a name, category, level, quality colour and attribute lists, exposes them as bindable
 * properties, and then shows the view. OnStart finds the Doozy view and creates the commands.
 * OnEnable and OnDisable attach and detach the handler for that event. IdA and IdB are the state
 * shared between the handler and the buttons: 卸下, 炼化 and 替换 send IdA, 装备, 锁定, 解锁 and 出售 send IdB,
 * and 交换炼化 sends both. Each button therefore acts on the item last delivered for its slot.
 */
using System.Collections;
using System.Collections.Generic;
using Doozy.Runtime.UIManager.Containers;
using Doozy.Runtime.UIManager.Components;
using UnityEngine;
using MongoDB.Bson;
using Photon.Realtime;
using Hope.Common.Code;
using ExitGames.Client.Photon;
using System.Linq;
using Peppermint.DataBinding;

public class 西游装备详情视图 : BaseViewModel<西游装备详情视图>
{

    /// <summary>
    /// Looked up once in OnStart. Every Hide and Show call in this class goes through it, so it
    /// must be found before any button or detail event fires.
    /// </summary>
    private UIView _view;



    private ICommand _出售按钮;

    private ICommand _锁定按钮;

    private ICommand _解锁按钮;

    private ICommand _装备按钮;

    private ICommand _卸下按钮;
    private ICommand _替换按钮;
    private ICommand _炼化按钮;
    private ICommand _交换炼化按钮;

    /// <summary>
    /// Set only by On详情 from key 0 of the A dictionary. When a later event lacks the A side, this
    /// keeps its earlier value while 就绪A turns false.
    /// </summary>
    public ObjectId IdA;
    public ObjectId IdB;

    Color _颜色A;
    Color _颜色B;
    XYItemEquipmentType _分类A;
    XYItemEquipmentType _分类B;
    string _名字A;
    string _名字B;
    int _等级A;
    int _等级B;

    /// <summary>
    /// Cleared at the start of each detail event and set only when that side's dictionary has at
    /// least one entry, so bound UI can tell which slots this event filled.
    /// </summary>
    bool _就绪A;
    bool _就绪B;

    protected override void OnStart()
    {
        // Searches Doozy's registry of UIViews for category "详情页" and name "装备详情". FirstOrDefault
        // yields null when nothing matches, which here only logs an error.
        _view = Doozy.Runtime.UIManager.Containers.Internal.UIContainerComponent<UIView>.database.FirstOrDefault(p => p.Id.Category == "详情页" && p.Id.Name == "装备详情");
        if (_view == null)
        {
            Debug.LogErrorFormat("{0}页面丢失", GetType().Name);
        }
        // Commands are created after the view lookup, each wrapping one handler below.
        出售按钮 = new DelegateCommand(On出售按钮);
        锁定按钮 = new DelegateCommand(On锁定按钮);
        解锁按钮 = new DelegateCommand(On解锁按钮);
        装备按钮 = new DelegateCommand(On装备按钮);
        关闭按钮 = new DelegateCommand(On关闭按钮);
        卸下按钮 = new DelegateCommand(On卸下按钮);
        替换按钮 = new DelegateCommand(On替换按钮);
        炼化按钮 = new DelegateCommand(On炼化按钮);
        交换炼化按钮 = new DelegateCommand(On交换炼化按钮);
    }
    /// <summary>
    /// Sends both stored ids, A first and then B. Unlike the handlers that call Hide, this one
    /// leaves the view open.
    /// </summary>
    void On交换炼化按钮()
    {
        //同时发送两个装备id过去，只有在身上和背包各有一个的时候才能用，确保传过来的id是一个
        NetworkFactory.SendOperationEvent((short)OperationEventCode.洪荒_装备_交换炼化, IdA, IdB); 

    }
    /// <summary>
    /// Sends only IdA and keeps the view open. 替换按钮 follows the same pattern with its own operation
    /// code.
    /// </summary>
    void On炼化按钮()
    {
        //装备身上的东西还是要传ID
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_装备_保存炼化, IdA);
    }
    void On替换按钮()
    {
        //装备身上的东西还是要传ID
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_装备_替换炼化, IdA);
    }
    /// <summary>
    /// Hides the view before sending, so the panel closes whatever the server's reply turns out to
    /// be.
    /// </summary>
    private void On卸下按钮()
    {
        _view.Hide();
        NetworkFactory.SendOperationEvent((short)OperationEventCode.洪荒_装备_脱下, IdA);
    }

    /// <summary>
    /// Acts on slot B. 装备, 锁定, 解锁 and 出售 all hide the view and then send IdB with their own
    /// operation code.
    /// </summary>
    private void On装备按钮()
    {

        _view.Hide();
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_装备_激活, IdB);
    }

    private void On锁定按钮()
    {

        _view.Hide();
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_装备_锁定, IdB);
    }

    private void On解锁按钮()
    {


        _view.Hide();
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_装备_解锁, IdB);
    }

    private void On出售按钮()
    {

        _view.Hide();
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_装备_出售, IdB);
    }
    public ICommand 出售按钮
    {
        get { return _出售按钮; }
        set { SetProperty(ref _出售按钮, value, "出售按钮"); }
    }
    public ICommand 锁定按钮
    {
        get { return _锁定按钮; }
        set { SetProperty(ref _锁定按钮, value, "锁定按钮"); }
    }
    public ICommand 解锁按钮
    {
        get { return _解锁按钮; }
        set { SetProperty(ref _解锁按钮, value, "解锁按钮"); }
    }
    public ICommand 装备按钮
    {
        get { return _装备按钮; }
        set { SetProperty(ref _装备按钮, value, "装备按钮"); }
    }
    public ICommand 卸下按钮
    {
        get { return _卸下按钮; }
        set { SetProperty(ref _卸下按钮, value, "卸下按钮"); }
    }
    public ICommand 替换按钮
    {
        get { return _替换按钮; }
        set { SetProperty(ref _替换按钮, value, "替换按钮"); }
    }
    public ICommand 炼化按钮
    {
        get { return _炼化按钮; }
        set { SetProperty(ref _炼化按钮, value, "炼化按钮"); }
    }
    public ICommand 交换炼化按钮
    {
        get { return _交换炼化按钮; }
        set { SetProperty(ref _交换炼化按钮, value, "交换炼化按钮"); }
    }

    /// <summary>
    /// These lists are created once and afterwards only cleared and refilled, so a binding keeps
    /// the same instance for the object's lifetime. 属性列表A receives the key 9 entries followed by
    /// the key 33 entries.
    /// </summary>
    public ObservableList<人物界面视图.GainItemViewModel> 属性列表A { get; } = new ObservableList<人物界面视图.GainItemViewModel>();
    /// <summary>
    /// Holds slot A's key 32 entries. Slot B has no counterpart list, and its key 32 is never read.
    /// </summary>
    public ObservableList<人物界面视图.GainItemViewModel> 未保存列表A { get; } = new ObservableList<人物界面视图.GainItemViewModel>();
    public ObservableList<人物界面视图.GainItemViewModel> 属性列表B { get; } = new ObservableList<人物界面视图.GainItemViewModel>();


    /// <summary>
    /// Subscribing here and removing the same delegate in OnDisable means only an enabled panel
    /// handles detail events.
    /// </summary>
    private void OnEnable()
    {
        NetworkFactory.AddSubEventListener(SubEventCode.洪荒_装备详情, On详情);
    }

    private void OnDisable()
    {
        NetworkFactory.RemoveSubEventListener(SubEventCode.洪荒_装备详情, On详情);
    }
    private void On关闭按钮()
    {
        _view.Hide();
    }
    /// <summary>
    /// Reads key 1 as the A item and key 2 as the B item, each a Dictionary&lt;byte, object&gt;. It
    /// updates the bound fields of each side that is present, then shows the view even when both
    /// sides are absent.
    /// </summary>
    void On详情(EventData response)
    {

        response.Parameters.TryReadDic<Dictionary<byte, object>>(1, out var itemA);
        response.Parameters.TryReadDic<Dictionary<byte, object>>(2, out var itemB);
        // Both flags are reset first, so a side omitted from this event never stays marked ready
        // from an earlier one.
        就绪A = false;
        就绪B = false;
        // A side missing from the event shows as not ready.
        if (itemA?.Count > 0)
        {
            就绪A = true;
            itemA.TryReadDic<string>(3, out var name);
            itemA.TryReadDic<XYItemEquipmentType>(14, out var equipmentType);
            itemA.TryReadDic<int>(4, out var level);
            itemA.TryReadDic<QualityTypeCode>(7, out var quality);
            // Item keys read here are 0 id, 3 name, 4 level, 7 quality and 14 category, plus
            // attribute lists at 9, 32 and 33 whose entries hold 1 name and 2 value.
            itemA.TryReadDic<ObjectId>(0, out var id);
            IdA = id;
            名字A = name;

            分类A = equipmentType;
            等级A = level;
            颜色A = quality.ToQualityColor();
            // The list is cleared before key 9 is checked, so it empties even when key 9 is
            // missing. The key 33 loop later appends to it without clearing again.
            属性列表A.Clear();
            if (itemA.TryReadDic<IList>(9, out var infos))
            {

                // foreach casts each element to Dictionary<byte, object>. An element of another
                // type throws InvalidCastException and stops the update before _view.Show.
                foreach (Dictionary<byte, object> info in infos)
                {
                    info.TryReadDic<string>(1, out var infoname);
                    info.TryReadDic<string>(2, out var infovalue);
                    // Wraps text in a Unity rich-text colour tag. For a colour of (1, 0, 0, 1),
                    // ToHtmlStringRGBA returns "FF0000FF", giving "<color=#FF0000FF>" + text +
                    // "</color>". Name and value are wrapped separately with the same colour.
                    infoname = "<color=#" + ColorUtility.ToHtmlStringRGBA(GameManager.Instance.装备普通属性颜色) + ">" + infoname + "</color>";
                    infovalue = "<color=#" + ColorUtility.ToHtmlStringRGBA(GameManager.Instance.装备普通属性颜色) + ">" + infovalue + "</color>";
                    var gainItem = new 人物界面视图.GainItemViewModel { Name = infoname, GainValue = infovalue };
                    // Key 9 entries carry no quality, so 品质 is fixed at 0. Key 32 and 33 entries
                    // take theirs from their own key 3 as a float.
                    gainItem.品质 = 0;
                    属性列表A.Add(gainItem);
                }
            }

            // Same flow as key 9, but uses 装备炼化属性颜色 and fills a separate list.
            未保存列表A.Clear();
            if (itemA.TryReadDic<IList>(32, out var unsavedInfos))
            {

                foreach (Dictionary<byte, object> info in unsavedInfos)
                {
                    info.TryReadDic<string>(1, out var infoname);
                    info.TryReadDic<string>(2, out var infovalue);
                    info.TryReadDic<float>(3, out var infopinzhi);
                    infoname = "<color=#" + ColorUtility.ToHtmlStringRGBA(GameManager.Instance.装备炼化属性颜色) + ">" + infoname + "</color>";
                    infovalue = "<color=#" + ColorUtility.ToHtmlStringRGBA(GameManager.Instance.装备炼化属性颜色) + ">" + infovalue + "</color>";
                    var gainItem = new 人物界面视图.GainItemViewModel { Name = infoname, GainValue = infovalue };
                    gainItem.品质 = infopinzhi;
                    未保存列表A.Add(gainItem);
                }
            }
            //保存过的炼化属性
            if (itemA.TryReadDic<IList>(33, out var savedInfos))
            {

                // Appended after the key 9 entries, so 属性列表A shows key 9 attributes first and key
                // 33 attributes after them.
                foreach (Dictionary<byte, object> info in savedInfos)
                {
                    info.TryReadDic<string>(1, out var infoname);
                    info.TryReadDic<string>(2, out var infovalue);
                    info.TryReadDic<float>(3, out var infopinzhi);
                    infoname = "<color=#" + ColorUtility.ToHtmlStringRGBA(GameManager.Instance.装备炼化属性颜色) + ">" + infoname + "</color>";
                    infovalue = "<color=#" + ColorUtility.ToHtmlStringRGBA(GameManager.Instance.装备炼化属性颜色) + ">" + infovalue + "</color>";
                    var gainItem = new 人物界面视图.GainItemViewModel { Name = infoname, GainValue = infovalue };
                    gainItem.品质 = infopinzhi;
                    属性列表A.Add(gainItem);

                }
            }
        }
        // Slot B mirrors slot A, except that it also reads the lock flag at key 15 and skips key
        // 32.
        if (itemB?.Count > 0)
        {
            就绪B = true;
            itemB.TryReadDic<string>(3, out var nameb);
            itemB.TryReadDic<XYItemEquipmentType>(14, out var equipmentTypeb);
            itemB.TryReadDic<int>(4, out var levelb);
            itemB.TryReadDic<QualityTypeCode>(7, out var qualityb);
            itemB.TryReadDic<ObjectId>(0, out var idb);
            itemB.TryReadDic<bool>(15, out var isLock);
            Debug.LogFormat("equipmentTypeB=" + equipmentTypeb.ToString());
            IdB = idb;
            名字B = nameb;

            分类B = equipmentTypeb;
            等级B = levelb;
            颜色B = qualityb.ToQualityColor();
            // Like the other B fields, this is left unchanged when the B side is missing from the
            // event.
            IsLockB = isLock;
            属性列表B.Clear();
            if (itemB.TryReadDic<IList>(9, out var infosb))
            {

                foreach (Dictionary<byte, object> info in infosb)
                {
                    info.TryReadDic<string>(1, out var infoname);
                    info.TryReadDic<string>(2, out var infovalue);
                    infoname = "<color=#" + ColorUtility.ToHtmlStringRGBA(GameManager.Instance.装备普通属性颜色) + ">" + infoname + "</color>";
                    infovalue = "<color=#" + ColorUtility.ToHtmlStringRGBA(GameManager.Instance.装备普通属性颜色) + ">" + infovalue + "</color>";
                    var gainItem = new 人物界面视图.GainItemViewModel { Name = infoname, GainValue = infovalue };
                    gainItem.品质 = 0;
                    属性列表B.Add(gainItem);
                }
            }
            //保存过的炼化属性
            if (itemB.TryReadDic<IList>(33, out var savedInfos))
            {

                // As in slot A, these key 33 entries are appended to 属性列表B after its key 9
                // entries.
                foreach (Dictionary<byte, object> info in savedInfos)
                {
                    info.TryReadDic<string>(1, out var infoname);
                    info.TryReadDic<string>(2, out var infovalue);
                    info.TryReadDic<float>(3, out var infopinzhi);
                    infoname = "<color=#" + ColorUtility.ToHtmlStringRGBA(GameManager.Instance.装备炼化属性颜色) + ">" + infoname + "</color>";
                    infovalue = "<color=#" + ColorUtility.ToHtmlStringRGBA(GameManager.Instance.装备炼化属性颜色) + ">" + infovalue + "</color>";
                    var gainItem = new 人物界面视图.GainItemViewModel { Name = infoname, GainValue = infovalue };
                    gainItem.品质 = infopinzhi;
                    属性列表B.Add(gainItem);

                }
            }
        }
        // Runs after both slots are written, so the view opens already holding the new values.
        _view.Show();


    }

    public Color 颜色A { get => _颜色A; set => SetProperty(ref _颜色A,value); }
    public Color 颜色B { get => _颜色B; set => SetProperty(ref _颜色B,value); }
    public XYItemEquipmentType 分类A { get => _分类A; set => SetProperty(ref _分类A,value); }
    public XYItemEquipmentType 分类B { get => _分类B; set => SetProperty(ref _分类B,value); }
    public string 名字A { get => _名字A; set => SetProperty(ref _名字A,value); }
    public string 名字B { get => _名字B; set => SetProperty(ref _名字B,value); }
    public int 等级A { get => _等级A; set => SetProperty(ref _等级A,value); }
    public int 等级B { get => _等级B; set => SetProperty(ref _等级B,value); }
    public bool 就绪A { get => _就绪A; set => SetProperty(ref _就绪A,value); }
    public bool 就绪B { get => _就绪B; set => SetProperty(ref _就绪B, value); }

    bool isLockB;
    public bool IsLockB { get => isLockB; set => SetProperty(ref isLockB, value); }



}
