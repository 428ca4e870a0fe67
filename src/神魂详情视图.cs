/*
 * Shows one 神魂's details in a named UIView and sends a 升级 operation for it. OnStart finds the view
 * and creates the commands. Data arrive as the 洪荒_神魂详情 sub-event while the component is enabled,
 * and On详情 copies each field into bindable properties, rebuilds the attribute list and then shows
 * the view. The upgrade command reads the Id field when clicked, so it targets the entry last
 * loaded by On详情. The view has no 上场 or 下场 commands and reads no 已上场 value.
 */
using Doozy.Runtime.Common.Extensions;
using Doozy.Runtime.UIManager.Containers;
using Doozy.Runtime.UIManager.Containers.Internal;
using Doozy.Runtime.UIManager.Input;
using Doozy.Runtime.UIManager.Visuals;
using ExitGames.Client.Photon;
using Hope.Common.Code;
using MongoDB.Bson;
using Peppermint.DataBinding;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

using Debug = UnityEngine.Debug;

public class 神魂详情视图 : BaseViewModel<神魂详情视图>
{
    /// <summary>
    /// Looked up once in OnStart. On详情 shows it and the close command hides it.
    /// </summary>
    UIView _view;


    /// <summary>
    /// Filled by On详情 and sent with the upgrade operation. Before any reply it holds the default
    /// ObjectId.
    /// </summary>
    public ObjectId Id;
    //皮肤颜色
    Color _颜色;
    public Color 颜色 { get => _颜色; set => SetProperty(ref _颜色, value); }

    //稀有度、皮肤图片
    string _分类;
    public string 分类 { get => _分类; set => SetProperty(ref _分类, value); }
    //城池
    string _城池;
    public string 城池 { get => _城池; set => SetProperty(ref _城池, value); }

    //神魂名字
    string _名字;
    public string 名字 { get => _名字; set => SetProperty(ref _名字, value); }

    //等级
    int _等级;
    public int 等级 { get => _等级; set => SetProperty(ref _等级, value); }

    //拥有数量
    int _拥有数量;
    public int 拥有数量 { get => _拥有数量; set => SetProperty(ref _拥有数量, value); }

    //升级需要数量
    int _升级需要数量;
    public int 升级需要数量 { get => _升级需要数量; set => SetProperty(ref _升级需要数量, value); }

    //按钮跳转内容
    ICommand _升级按钮;
    public ICommand 升级按钮 { get => _升级按钮; set => SetProperty(ref _升级按钮, value); }


    protected override void OnStart()
    {
        // The view is matched by category "详情页" and name "神魂详情". If no view matches, an error is
        // logged and setup continues.
        _view = UIContainerComponent<UIView>.database.FirstOrDefault(p => p.Id.Category == "详情页" && p.Id.Name == "神魂详情");
        if (_view == null)
        {
            Debug.LogErrorFormat("{0}页面丢失", this.GetType().Name);
        }
        升级按钮 = new DelegateCommand(On升级按钮);
        关闭按钮 = new DelegateCommand(On关闭按钮);
    }

    private void On升级按钮()
    {
        //神魂升级命令
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_神魂_升级, Id);
    }

    private void OnEnable()
    {
        // Paired with the removal in OnDisable, so detail replies update this view only while it
        // is enabled.
        NetworkFactory.AddSubEventListener(SubEventCode.洪荒_神魂详情, On详情);
    }
    private void OnDisable()
    {
        NetworkFactory.RemoveSubEventListener(SubEventCode.洪荒_神魂详情, On详情);
    }

    private void On关闭按钮()//点击关闭按钮，关闭详情栏
    {
        _view.Hide();
    }

    private void On详情(EventData response)
    {
        // The keys are 0 and 2 to 7 as in the list reply, plus 21 for 城池. The read results are
        // ignored, so an absent key yields the read's failure value.
        response.Parameters.TryReadDic<string>( 3, out string 名字);
        response.Parameters.TryReadDic<string>( 2, out string 分类);
        response.Parameters.TryReadDic<int>( 4, out int 等级);
        response.Parameters.TryReadDic<int>( 5, out int 拥有数量);
        response.Parameters.TryReadDic<int>( 6, out int 升级需要数量);
        response.Parameters.TryReadDic<QualityTypeCode>( 7, out QualityTypeCode 品质);
        response.Parameters.TryReadDic<ObjectId>( 0, out ObjectId 编号);
        response.Parameters.TryReadDic<string>( 21, out string 城池);
        
        this.Id = 编号;
        this.名字 = 名字;
        this.分类 = 分类;
        this.等级 = 等级;
        this.拥有数量 = 拥有数量;
        this.升级需要数量 = 升级需要数量;
        // The color comes from the quality code and is not read from the reply.
        this.颜色 = GameUtils.ToQualityColor(品质);
        this.城池 = 城池;
        
        // Cleared before key 9 is read, so a reply without attributes leaves the list empty.
        属性列表.Clear();
        if (response.Parameters.TryReadDic<System.Collections.IList>(9, out System.Collections.IList data))
        {
            foreach (Dictionary<byte, object> v in data)
            {
                // Each attribute holds its name at key 1 and its value at key 2, both strings and
                // shown as given.
                v.TryReadDic<string>( 1, out string 属性名称);
                v.TryReadDic<string>( 2, out string 属性数值);

                属性列表.Add(new 人物界面视图.GainItemViewModel { Name = 属性名称, GainValue = 属性数值 });
            }
        }

        //打开详情栏
        _view.Show();
    }
    /// <summary>
    /// The rows reuse 人物界面视图.GainItemViewModel, and the list is cleared and refilled in place by
    /// On详情.
    /// </summary>
    public ObservableList<人物界面视图.GainItemViewModel> 属性列表 { get; } = new ObservableList<人物界面视图.GainItemViewModel>();
}
