/*
 * Keeps the bottom bar's tab state and a server-fed item list for data binding. OnStart builds
 * every command and selects the 首页 tab. Between OnEnable and OnDisable, three network sub-events
 * update the list: the list event replaces 物品列表 and sets 空间等级, while the add and delete events
 * change single entries by ObjectId. The detail, upgrade and clear buttons send operations with no
 * arguments. Clicking an item sends its Id, and switching tabs sets 页面 and 显示美女 and sends a Doozy
 * "加载节点" signal.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Peppermint.DataBinding;
using MongoDB.Bson;
using Hope.Common.Code;
using ExitGames.Client.Photon;
using DG.Tweening;
using DamageNumbersPro;
using Doozy.Runtime.Signals;
using Doozy.Runtime.Nody;

public class 主神_底部按钮组视图 : BaseViewModel<主神_底部按钮组视图>
{
    /// <summary>
    /// Holds the selected tab. OnStart sets it to 首页 and 点击页面切换 changes it afterwards.
    /// </summary>
    private 主神底部按钮类型 _页面;
    public 主神底部按钮类型 页面
    {
        get => _页面;
        set => SetProperty(ref _页面, value);
    }
    private ICommand _详情按钮;

    public ICommand 详情按钮
    {
        get => _详情按钮;
        set => SetProperty(ref _详情按钮, value);
    }

    private ICommand _升级按钮;

    public ICommand 升级按钮
    {
        get => _升级按钮;
        set => SetProperty(ref _升级按钮, value);
    }

    private ICommand _清空按钮;

    public ICommand 清空按钮
    {
        get => _清空按钮;
        set => SetProperty(ref _清空按钮, value);
    }

    private int _空间等级;

    public int 空间等级
    {
        get => _空间等级;
        set => SetProperty(ref _空间等级, value);
    }

    private ICommand _页面1按钮;

    public ICommand 页面1按钮
    {
        get => _页面1按钮;
        set => SetProperty(ref _页面1按钮, value);
    }
    private ICommand _页面2按钮;

    public ICommand 页面2按钮
    {
        get => _页面2按钮;
        set => SetProperty(ref _页面2按钮, value);
    }
    private ICommand _页面3按钮;

    public ICommand 页面3按钮
    {
        get => _页面3按钮;
        set => SetProperty(ref _页面3按钮, value);
    }

    private bool _显示美女;

    public bool 显示美女
    {
        get => _显示美女;
        set => SetProperty(ref _显示美女, value);
    }

    /// <summary>
    /// The property is getter-only and the list is never replaced, so bindings made to it stay
    /// attached. Only its contents change, through the three network handlers.
    /// </summary>
    public ObservableList<ItemViewModel> 物品列表 { get; } = new ObservableList<ItemViewModel>();

    public class ItemViewModel : BindableObject
    {
        /// <summary>
        /// A plain field that does not raise change notifications. It is the key the delete handler
        /// matches on and the value 点击物品 sends.
        /// </summary>
        public ObjectId Id;

        private string _名字;

        public string 名字
        {
            get => _名字;
            set => SetProperty(ref _名字, value);
        }

        private QualityTypeCode _品质;

        public QualityTypeCode 品质
        {
            get => _品质;
            set => SetProperty(ref _品质, value);
        }

        private ICommand _按钮;

        public ICommand 按钮
        {
            get => _按钮;
            set => SetProperty(ref _按钮, value);
        }
    }

    private void OnEnable()
    {
        NetworkFactory.AddSubEventListener(SubEventCode.主神宝库_请求列表, On主神宝库_请求列表);
        NetworkFactory.AddSubEventListener(SubEventCode.主神宝库_删除物资, On主神宝库_删除物资);
        NetworkFactory.AddSubEventListener(SubEventCode.主神宝库_添加物资, On主神宝库_添加物资);
    }

    private void On主神宝库_添加物资(EventData response)
    {
        // The TryReadDic results are ignored, so the item is built from whatever the out values
        // hold.
        GameUtils.TryReadDic(response.Parameters, (byte)ExResponseParameterCode.Param1, out ObjectId id);
        GameUtils.TryReadDic(response.Parameters, (byte)ExResponseParameterCode.Param2, out SmartAdTypeCode 物品基本ID);
        GameUtils.TryReadDic(response.Parameters, (byte)ExResponseParameterCode.Param3, out QualityTypeCode 物品品质);

        ItemViewModel vm = new ItemViewModel();
        vm.Id = id;
        // The name is the enum member name of 物品基本ID. A value that matches no member shows as its
        // number.
        vm.名字 = 物品基本ID.ToString();
        vm.品质 = 物品品质;
        // The lambda captures this vm, so each row's command sends that row's own Id.
        vm.按钮 = new DelegateCommand(() =>
        {
            点击物品(vm);
        });
        // Appends without checking for an existing Id, so a repeated add event for the same Id
        // shows two rows.
        物品列表.Add(vm);
    }

    private void On主神宝库_删除物资(EventData response)
    {
        GameUtils.TryReadDic(response.Parameters, (byte)ExResponseParameterCode.Param1, out ObjectId id);
        // Only the first entry with a matching Id is removed. An Id that is not in the list is
        // ignored.
        ItemViewModel vm = 物品列表.FirstOrDefault(p => p.Id == id);
        if (vm != null)
        {
            物品列表.Remove(vm);
        }
    }

    private void OnDisable()
    {
        NetworkFactory.RemoveSubEventListener(SubEventCode.主神宝库_请求列表, On主神宝库_请求列表);
        NetworkFactory.RemoveSubEventListener(SubEventCode.主神宝库_删除物资, On主神宝库_删除物资);
        NetworkFactory.RemoveSubEventListener(SubEventCode.主神宝库_添加物资, On主神宝库_添加物资);
    }

    private void On主神宝库_请求列表(EventData response)
    {
        GameUtils.TryReadDic(response.Parameters, (byte)ExResponseParameterCode.Param1, out IList list物品);
        GameUtils.TryReadDic(response.Parameters, (byte)ExResponseParameterCode.Param2, out int 空间等级);
        // Clearing first means the list shows only the latest full response and nothing left over
        // from add events.
        物品列表.Clear();
        // Each element is cast to Dictionary<byte, object>, so an element of any other type
        // throws.
        foreach (Dictionary<byte, object> dic in list物品)
        {
            GameUtils.TryReadDic(dic, (byte)(ExResponseParameterCode.Param1), out ObjectId id);
            GameUtils.TryReadDic(dic, (byte)(ExResponseParameterCode.Param2), out SmartAdTypeCode 物品基本ID);
            GameUtils.TryReadDic(dic, (byte)(ExResponseParameterCode.Param3), out QualityTypeCode 品质);
            ItemViewModel vm = new ItemViewModel();
            vm.Id = id;
            vm.名字 = 物品基本ID.ToString();
            vm.品质 = 品质;
            vm.按钮 = new DelegateCommand(() =>
            {
                点击物品(vm);
            });
            物品列表.Add(vm);
        }

        // The this qualifier is needed because the local 空间等级 read above has the same name as the
        // property.
        this.空间等级 = 空间等级;
    }

    private void 点击物品(ItemViewModel vm)
    {
        NetworkFactory.SendOperationEvent(OperationEventCode.主神宝库_领取奖励, vm.Id, JavaManager.LastEcpmValue);
    }

    protected override void OnStart()
    {
        详情按钮 = new DelegateCommand(点击详情按钮);
        升级按钮 = new DelegateCommand(点击升级按钮);
        清空按钮 = new DelegateCommand(点击清空按钮);
        // The three page commands differ only in the tab value they pass.
        页面1按钮 = new DelegateCommand(() => { 点击页面切换(主神底部按钮类型.首页); });
        页面2按钮 = new DelegateCommand(() => { 点击页面切换(主神底部按钮类型.属性); });
        页面3按钮 = new DelegateCommand(() => { 点击页面切换(主神底部按钮类型.战斗); });

        // Sets the same state that 点击页面切换(首页) would set, but sends no "加载节点" signal at startup.
        页面 = 主神底部按钮类型.首页;
        显示美女 = true;
    }

    private void 点击页面切换(主神底部按钮类型 t)
    {
        页面 = t;
        // 首页 and 战斗 show the character art and 属性 hides it. Each of these three sends a different
        // node name; any other tab value only updates 页面.
        if (t == 主神底部按钮类型.首页)
        {
            显示美女 = true;
            Signal.Send("加载节点", "首页");
        }
        else if (t == 主神底部按钮类型.战斗)
        {
            显示美女 = true;
            Signal.Send("加载节点", "战斗");
        }
        else if (t == 主神底部按钮类型.属性)
        {
            显示美女 = false;
            Signal.Send("加载节点", "人物界面");
        }
    }

    private void 点击清空按钮()
    {
        NetworkFactory.SendOperationEvent(OperationEventCode.主神宝库_清空空间);
    }

    private void 点击升级按钮()
    {
        NetworkFactory.SendOperationEvent(OperationEventCode.主神宝库_升级空间);
    }

    private void 点击详情按钮()
    {
        NetworkFactory.SendOperationEvent(OperationEventCode.主神宝库_请求列表);
    }

    public override void OnShowStart()
    {
    }
}
