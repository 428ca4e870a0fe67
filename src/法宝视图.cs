/*
 * Lists the player's items in two groups, activated and not activated. Showing the view sends a
 * list request. The reply handler, registered only while the component is enabled, clears both
 * lists, builds one bindable item per entry, files it by its used flag and updates 已激活数量. Each
 * item carries a command that sends a detail request with its Id, and 法宝详情视图 listens for the
 * detail event.
 */
using System.Collections;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using Hope.Common.Code;
using MongoDB.Bson;
using Peppermint.DataBinding;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

public class 法宝视图 : BaseViewModel<法宝视图>
{


    void OnEnable()
    {
        NetworkFactory.AddSubEventListener(SubEventCode.洪荒_法宝列表, On洪荒_法宝列表);
    }

    void OnDisable()
    {
        NetworkFactory.RemoveSubEventListener(SubEventCode.洪荒_法宝列表, On洪荒_法宝列表);
    }

    protected override void OnStart()
    {

    }

    private void On洪荒_法宝列表(EventData response)
    {
        // Both lists are cleared so that each reply replaces the whole state, and one item never
        // appears in both lists.
        已激活列表.Clear();
        未激活列表.Clear();
        if (GameUtils.TryReadDic<IList>(response.Parameters, 1, out var list))
        {
            foreach (Dictionary<byte, object> item in list)
            {
                // Entry keys are 0 id, 2 category, 3 name, 4 level, 5 owned count, 6 count needed
                // to upgrade, 7 quality and 13 used flag.
                GameUtils.TryReadDic<ObjectId>(item, 0, out var id);
                GameUtils.TryReadDic<string>(item, 2, out var category);
                GameUtils.TryReadDic<string>(item, 3, out var name);
                GameUtils.TryReadDic<int>(item, 4, out var level);
                GameUtils.TryReadDic<bool>(item, 13, out var isUsed);
                GameUtils.TryReadDic<QualityTypeCode>(item, 7, out var quality);
                GameUtils.TryReadDic<int>(item, 5, out var count);
                GameUtils.TryReadDic<int>(item, 6, out var upgradeCount);
                
                var vm = new ItemViewModel
                {
                    Id = id,
                    分类 = category,
                    名字 = name,
                    等级 = level,
                    品质 = quality,
                    拥有数量 = count,
                    升级需要数量=upgradeCount,
                    颜色=Color.red
                };
                // The quality colour replaces the red set in the initializer, so the initializer's
                // colour is never what gets displayed.
                vm.颜色 = GameUtils.ToQualityColor(vm.品质);
                // The lambda captures the vm declared inside this iteration, so each item's button
                // sends its own Id rather than the last item's.
                vm.按钮 = new DelegateCommand(()=>{点击按钮(vm);}, null);
                if (isUsed)
                    已激活列表.Add(vm);
                else
                    未激活列表.Add(vm);
               


            }
        }

        // Read after the loop, so the count covers the whole reply. A reply without key 1 sets it
        // to 0.
        已激活数量 = 已激活列表.Count;
    }

    private int _已激活数量;
    public int 已激活数量
    {
        get { return _已激活数量; }
        set { SetProperty(ref _已激活数量, value); }
    }
    
    private void 点击按钮(ItemViewModel vm)
    {
        // The item's ObjectId is sent as the operation parameter.
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_法宝详情, vm.Id);
    }

    public override void OnShowStart()
    {
        Debug.LogFormat("洪荒_法宝列表A");
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_法宝列表);
    }

    public class ItemViewModel : BindableObject
    {
        /// <summary>
        /// A plain field that raises no change notification. It is kept only so the button can send
        /// it with the detail request.
        /// </summary>
        public ObjectId Id;
        private string _分类;
        public string 分类
        {
            get { return _分类; }
            set { SetProperty(ref _分类, value); }
        }

        private Color _颜色;
        public Color 颜色
        {
            get { return _颜色; }
            set { SetProperty(ref _颜色, value); }
        }

        private string _名字;
		public string 名字
		{
			get{return _名字;}
			set{SetProperty(ref _名字, value);}
		}
		
        private int _等级;
		public int 等级
		{
			get{return _等级;}
			set{SetProperty(ref _等级, value);}
		}
		
        private int _拥有数量;
		public int 拥有数量
		{
			get{return _拥有数量;}
			set{SetProperty(ref _拥有数量, value);}
		}
		
        private int _升级需要数量;
		public int 升级需要数量
		{
			get{return _升级需要数量;}
			set{SetProperty(ref _升级需要数量, value);}
		}
		
		private QualityTypeCode _品质;
		public QualityTypeCode 品质
		{
			get{return _品质;}
			set{SetProperty(ref _品质, value);}
		}
		
		private ICommand _按钮;
		public ICommand 按钮
		{
			get{return _按钮;}
			set{SetProperty(ref _按钮, value);}
		}
	}
	
	/// <summary>
	/// 已激活列表
	/// </summary>
	public ObservableList<ItemViewModel> 已激活列表 { get; } = new ObservableList<ItemViewModel>();
	
	/// <summary>
	/// 未激活列表
	/// </summary>
	public ObservableList<ItemViewModel> 未激活列表 { get; } = new ObservableList<ItemViewModel>();
}
