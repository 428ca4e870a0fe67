/*
 * Keeps a bindable list of items from the server. OnShowStart requests the list, and the reply,
 * handled while the component is enabled, rebuilds ItemList from scratch. Each row gets its own
 * command that sends a use request with that row's Id.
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


public class 道具视图 : BaseViewModel<道具视图>
{
    public ObservableList<ItemViewModel> ItemList { get; } = new ObservableList<ItemViewModel>();
    /// <summary>
    /// Row model; in this file only Id, 名字, 拥有数量, 品质, 颜色 and 按钮 are assigned.
    /// </summary>
    public class ItemViewModel : BindableObject
    {
        public ObjectId Id;
        private Color _颜色;
        private string _分类;
        private string _名字;
        private int _等级;
        private int _拥有数量;
        private int _升级需要数量;
        private QualityTypeCode _品质;
        private ICommand _按钮;
        public Color 颜色 { get => _颜色; set => SetProperty(ref _颜色,value); }
        public string 分类 { get => _分类; set => SetProperty(ref _分类,value); }
        public string 名字 { get => _名字; set => SetProperty(ref _名字,value); }
        public int 等级 { get => _等级; set => SetProperty(ref _等级,value); }
        public int 拥有数量 { get => _拥有数量; set => SetProperty(ref _拥有数量,value); }
        public int 升级需要数量 { get => _升级需要数量; set => SetProperty(ref _升级需要数量,value); }
        public QualityTypeCode 品质 { get => _品质; set => SetProperty(ref _品质,value); }

        public ICommand 按钮 { get => _按钮; set => SetProperty(ref _按钮,value); }
    }
    private void OnEnable()
    {
        NetworkFactory.AddSubEventListener(SubEventCode.洪荒_道具列表, On洪荒_道具列表);
    }

    private void OnDisable()
    {
        NetworkFactory.RemoveSubEventListener(SubEventCode.洪荒_道具列表, On洪荒_道具列表);
    }
    protected override void OnStart()
    {
      
    }

    /// <summary>
    /// Clears first, so a reply without key 1 leaves the list empty. Each entry supplies 0 id, 3
    /// name, 5 count and 7 quality.
    /// </summary>
    private void On洪荒_道具列表(EventData response)
    {
        ItemList.Clear();
        if (response.Parameters.TryReadDic<IList>(1, out var daojuList))
        {

             foreach(Dictionary<byte, object> daoju in daojuList)
            {
                daoju.TryReadDic<ObjectId>(0,out var id);
                daoju.TryReadDic<string>(3,out var name);
                daoju.TryReadDic<int>(5, out var nums);
                daoju.TryReadDic<QualityTypeCode>(7,out var quality);
                var ourItem = new ItemViewModel
                {
                    Id = id,
                    名字 = name,
                    拥有数量 = nums,
                    品质 = quality,
                    颜色 = Color.red,
                };
                // The bound colour is derived from the quality and replaces the initializer's
                // value.
                ourItem.颜色 = quality.ToQualityColor();
                // ourItem is declared inside the loop body, so each lambda captures its own row
                // and sends that row's Id.
                ourItem.按钮 = new DelegateCommand(() => 点击按钮(ourItem));
                ItemList.Add(ourItem);
            }
        }
        Debug.LogFormat("收到了道具列表:" + ItemList.Count);
    }

    private void 点击按钮(ItemViewModel vm)
    {
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_道具_使用, vm.Id);
    }

    /// <summary>
    /// Only sends the request. The list changes later, when On洪荒_道具列表 handles the reply.
    /// </summary>
    public override void OnShowStart()
    {
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_道具列表);
    }

}
