/*
 * Shows the detail panel for one item. When the server pushes a 洪荒_道具详情 sub-event, On详情 copies its
 * fields into bindable properties, rebuilds the attribute list and shows the panel. OnStart must
 * run first, because it finds the panel under category 详情页 and name 道具详情 and creates the commands.
 * The sell-one, sell-all and use commands send the stored Id to the server and hide the panel. The
 * listener is registered only while the component is enabled.
 */
using ExitGames.Client.Photon;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UIElements;
using Doozy.Runtime.UIManager.Containers;
using Doozy.Runtime.UIManager.Containers.Internal;
using Hope.Common.Code;
using Peppermint.DataBinding;
using UnityEngine.UI;

using Color = UnityEngine.Color;
public class 道具详情视图 : BaseViewModel<道具详情视图>
{
    /// <summary>
    /// Set once in OnStart and used by every command, and by On详情, to show or hide the panel.
    /// </summary>
    UIView _view;

    /// <summary>
    /// Id of the item now on screen. Each detail event overwrites it, and every sell or use request
    /// sends it.
    /// </summary>
    public MongoDB.Bson.ObjectId Id;
    /// <summary>
    /// Rebuilt from scratch on each detail event, with one entry per name/value pair.
    /// </summary>
    public ObservableList<人物界面视图.GainItemViewModel> 属性列表 { get; } = new();

    ICommand _出售全部按钮;
    public ICommand 出售全部按钮
    {
        get => _出售全部按钮;
        set => this.SetProperty(ref _出售全部按钮, value);
    }

    ICommand _出售按钮;
    public ICommand 出售按钮
    {
        get => _出售按钮;
        set => this.SetProperty(ref _出售按钮, value);
    }

    int _售价;
    public int 售价
    {
        get => _售价;
        set => this.SetProperty(ref _售价, value);
    }

    string _品质;
    public string 品质
    {
        get => _品质;
        set => this.SetProperty(ref _品质, value);
    }

    string _图片;
    public string 图片
    {
        get => _图片;
        set => this.SetProperty(ref _图片, value);
    }

    Color _颜色;
    public Color 颜色
    {
        get => _颜色;
        set => this.SetProperty(ref _颜色, value);
    }

    string _描述;
    public string 描述
    {
        get => _描述;
        set => this.SetProperty(ref _描述, value);
    }
    string _名字;
    public string 名字
    {
        get => _名字;
        set => this.SetProperty(ref _名字, value);
    }
    int _等级;
    public int 等级
    {
        get => _等级;
        set => this.SetProperty(ref _等级, value);
    }

    int _拥有数量;
    public int 拥有数量
    {
        get => _拥有数量;
        set => this.SetProperty(ref _拥有数量, value);
    }

    ICommand _使用按钮;
    public ICommand 使用按钮
    {
        get => _使用按钮;
        set => this.SetProperty(ref _使用按钮, value);
    }

    /// <summary>
    /// Takes the first registered UIView whose id matches both category and name. A missing view is
    /// only logged; nothing is thrown.
    /// </summary>
    protected override void OnStart()
    {
        _view = (UIContainerComponent<UIView>.database
            .FirstOrDefault(p => p.Id.Category == "详情页" && p.Id.Name == "道具详情"));

        if (_view == null)
            Debug.LogErrorFormat("{0}页面丢失", GetType().Name);




        使用按钮 = new DelegateCommand(On使用按钮);
        关闭按钮 = new DelegateCommand(On关闭按钮);
        出售按钮 = new DelegateCommand(On出售单个);
        出售全部按钮 = new DelegateCommand(On出售全部);



    }



    void On出售全部()
    {
        // The request carries only the item Id, and the panel hides at once without waiting for a
        // reply.
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_道具_出售全部, Id);
        _view.Hide();
    }

    void On出售单个()
    {
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_道具_出售单个, Id);
        _view.Hide();
    }

    void On使用按钮()
    {
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_道具_使用, Id);
        _view.Hide();
    }

    private void OnEnable()
    {

        // Subscribing here and removing the same handler in OnDisable keeps a disabled panel from
        // reacting to detail events.
        NetworkFactory.AddSubEventListener(SubEventCode.洪荒_道具详情, On详情);
    }

    private void OnDisable()
    {
        NetworkFactory.RemoveSubEventListener(SubEventCode.洪荒_道具详情, On详情);
    }


    void On关闭按钮()
    {
        _view.Hide();
    }


    void On详情(EventData response)

    {
        // Each field is read by its numeric key. The helper's return value is ignored, so a
        // missing key is not reported.
        response.Parameters.TryReadDic<string>(3, out var name);
        response.Parameters.TryReadDic<string>(10, out var des);
        response.Parameters.TryReadDic<string>(2, out var quality);

        
        response.Parameters.TryReadDic<int>(5, out var count);
        // The quality enum at key 7 sets the colour, while the text at key 2 is shown as the
        // quality label.
        response.Parameters.TryReadDic<QualityTypeCode>(7, out var qual);
        response.Parameters.TryReadDic<MongoDB.Bson.ObjectId>(0, out var id);
        response.Parameters.TryReadDic<string>(41, out var image);
        response.Parameters.TryReadDic<int>(8, out var salePrice);


        // 等级 is not assigned here, so it keeps whatever value it had before.
        Id = id;
        名字 = name;
        描述 = des;
        拥有数量=count;
        颜色 = qual.ToQualityColor();
        品质 = quality;
        售价 = salePrice;
        图片 = image;


        // The list is cleared before the optional key-9 check, so an event without key 9 leaves it
        // empty rather than showing the previous item's attributes.
        属性列表.Clear();
        if (response.Parameters.TryReadDic<IList>(9, out var list))
        {
            // foreach casts each element to Dictionary<byte, object>; an element of another type
            // throws InvalidCastException.
            foreach (Dictionary<byte, object> item in list)
            {
                item.TryReadDic<string>(1, out var 属性名);
                item.TryReadDic<string>(2, out var 属性值);

                属性列表.Add(new ()
                {
                    Name = 属性名,
                    GainValue = 属性值,
                });
            }
        }

        // The panel is shown only after every field is set, so it opens with the new item's data.
        _view.Show();


    }


}
