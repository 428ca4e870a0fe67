/*
 * Runs an equipment screen with two parts: ten fixed equipped-slot view models, and a filtered,
 * paged list of unequipped items. Both are filled only from server sub-events, whose handlers are
 * registered in OnEnable and removed in OnDisable. Outgoing requests go through NetworkFactory
 * operations. The filter indices, the IsLock flag and the current page travel together in 查询数据.
 * The server's reply then sets the item list and the page numbers. The equipped slots are found by
 * their 分类, so slot events that arrive before OnStart fills 已装备列表 find no target and change
 * nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MongoDB.Bson;
using Peppermint.DataBinding;
using Random = System.Random;
using UnityEngine;
using Code = Hope.Common.Code;
using OperationEventCode = Hope.Common.Code.OperationEventCode;
using EventCode = Hope.Common.Code.EventCode;
using SubEventCode = Hope.Common.Code.SubEventCode;

public partial class 洪荒装备视图: BaseViewModel<洪荒装备视图>
{
	/// <summary>
	/// Holds the same ten slot instances as the public properties, added in OnStart. Handlers look
	/// a slot up by 分类 with FirstOrDefault, so each category must appear once or later duplicates
	/// are never updated.
	/// </summary>
	private List<ItemViewModel> 已装备列表 = new List<ItemViewModel>();
	
	/// <summary>
	/// Every handler added here must be removed in OnDisable with the same method group; otherwise
	/// a disabled view keeps reacting to events.
	/// </summary>
	private void OnEnable()
	{
		NetworkFactory.AddSubEventListener(SubEventCode.洪荒_装备_未装备列表, On洪荒_装备_未装备列表);
		NetworkFactory.AddSubEventListener(SubEventCode.洪荒_装备_已装备列表, On洪荒_装备_已装备列表);
		NetworkFactory.AddSubEventListener(SubEventCode.洪荒_装备_删除_未激活, On洪荒_装备_删除_未激活);
		NetworkFactory.AddSubEventListener(SubEventCode.洪荒_装备_删除_已激活, On洪荒_装备_删除_已激活);
		NetworkFactory.AddSubEventListener(SubEventCode.洪荒_装备_添加_已激活, On洪荒_装备_添加_已激活);
		NetworkFactory.AddSubEventListener(SubEventCode.洪荒_装备_添加_未激活, On洪荒_装备_添加_未激活);
		NetworkFactory.AddSubEventListener(SubEventCode.洪荒_装备_一键出售完成, On洪荒_装备_一键出售完成);
	}

	private void OnDisable()
	{
		NetworkFactory.RemoveSubEventListener(SubEventCode.洪荒_装备_未装备列表, On洪荒_装备_未装备列表);
		NetworkFactory.RemoveSubEventListener(SubEventCode.洪荒_装备_已装备列表, On洪荒_装备_已装备列表);
		NetworkFactory.RemoveSubEventListener(SubEventCode.洪荒_装备_删除_未激活, On洪荒_装备_删除_未激活);
		NetworkFactory.RemoveSubEventListener(SubEventCode.洪荒_装备_删除_已激活, On洪荒_装备_删除_已激活);
		NetworkFactory.RemoveSubEventListener(SubEventCode.洪荒_装备_添加_已激活, On洪荒_装备_添加_已激活);
		NetworkFactory.RemoveSubEventListener(SubEventCode.洪荒_装备_添加_未激活, On洪荒_装备_添加_未激活);
		NetworkFactory.RemoveSubEventListener(SubEventCode.洪荒_装备_一键出售完成, On洪荒_装备_一键出售完成);
	}

	/// <summary>
	/// Selling changes which items exist and how many pages there are, so the view restarts from
	/// page 1 and queries again.
	/// </summary>
	private void On洪荒_装备_一键出售完成(ExitGames.Client.Photon.EventData response)
	{
		// Setting 总页数 to 1 until the reply arrives stops 点击下一页 from stepping past a page count
		// that may have shrunk. The reply overwrites both values.
		当前页 = 1;
		总页数 = 1;
		查询数据();
	}

	/// <summary>
	/// Appends the new item to the page already shown, without applying the current filters or a
	/// page size.
	/// </summary>
	private void On洪荒_装备_添加_未激活(ExitGames.Client.Photon.EventData response)
	{
		// The id is read here only for the log; Update reads it again from the same parameters.
		GameUtils.TryReadDic(response.Parameters, CustomParameterCode.Id, out ObjectId id);
		Debug.LogFormat("On洪荒_装备_添加_未激活{0}", id);
		ItemViewModel viewModel = new ItemViewModel();
		viewModel.Update(response.Parameters.ToDic());
		ItemList.Add(viewModel);
	}

	/// <summary>
	/// Overwrites the slot whose 分类 matches. If no slot matches, the event is dropped.
	/// </summary>
	private void On洪荒_装备_添加_已激活(ExitGames.Client.Photon.EventData response)
	{
		GameUtils.TryReadDic(response.Parameters, CustomParameterCode.HHEquipmentType, out Code.HHItemEquipmentType 分类);
		Debug.LogFormat("On洪荒_装备_添加_已激活{0}", 分类);
		已装备列表.FirstOrDefault(p => p.分类 == 分类)?.Update(response.Parameters.ToDic());
	}

	private void On洪荒_装备_删除_未激活(ExitGames.Client.Photon.EventData response)
	{
		// The id is read under the OriginalIndex key, not Id. Only an item on the page shown is
		// removed; if none has that id, nothing changes.
		GameUtils.TryReadDic(response.Parameters, CustomParameterCode.OriginalIndex, out ObjectId id);
		Debug.LogFormat("On洪荒_装备_删除_未激活{0}", id);
		ItemViewModel viewModel = ItemList.FirstOrDefault(p => p.Id == id);
		if (viewModel != null)
		{
			ItemList.Remove(viewModel);
		}
	}

	private void On洪荒_装备_删除_已激活(ExitGames.Client.Photon.EventData response)
	{
		GameUtils.TryReadDic(response.Parameters, CustomParameterCode.OriginalIndex, out ObjectId id);
		Debug.LogFormat("On洪荒_装备_删除_已激活{0}", id);
		// Resets the slot instead of removing it, so the slot object and its 分类 stay in place and
		// later add events can still find it.
		已装备列表.FirstOrDefault(p => p.Id == id)?.Reset();
	}

	/// <summary>
	/// These placeholders show until the equipped list arrives. The 分类 set here is the lookup key,
	/// and Reset never changes it.
	/// </summary>
	public ItemViewModel 武器 { get; set; } = new ItemViewModel { 名字 = "无", 等级 = 0, 颜色 = Color.white, 分类 = Code.HHItemEquipmentType.武器 };
	public ItemViewModel 项链 { get; set; } = new ItemViewModel { 名字 = "无", 等级 = 0, 颜色 = Color.white, 分类 = Code.HHItemEquipmentType.项链 };
	public ItemViewModel 头盔 { get; set; } = new ItemViewModel { 名字 = "无", 等级 = 0, 颜色 = Color.white, 分类 = Code.HHItemEquipmentType.头盔 };
	public ItemViewModel 护甲 { get; set; } = new ItemViewModel { 名字 = "无", 等级 = 0, 颜色 = Color.white, 分类 = Code.HHItemEquipmentType.护甲 };
	public ItemViewModel 护肩 { get; set; } = new ItemViewModel { 名字 = "无", 等级 = 0, 颜色 = Color.white, 分类 = Code.HHItemEquipmentType.护肩 };
	public ItemViewModel 护手 { get; set; } = new ItemViewModel { 名字 = "无", 等级 = 0, 颜色 = Color.white, 分类 = Code.HHItemEquipmentType.护手 };
	public ItemViewModel 戒指 { get; set; } = new ItemViewModel { 名字 = "无", 等级 = 0, 颜色 = Color.white, 分类 = Code.HHItemEquipmentType.戒指 };
	public ItemViewModel 腰带 { get; set; } = new ItemViewModel { 名字 = "无", 等级 = 0, 颜色 = Color.white, 分类 = Code.HHItemEquipmentType.腰带 };
	public ItemViewModel 护腿 { get; set; } = new ItemViewModel { 名字 = "无", 等级 = 0, 颜色 = Color.white, 分类 = Code.HHItemEquipmentType.护腿 };
	public ItemViewModel 鞋子 { get; set; } = new ItemViewModel { 名字 = "无", 等级 = 0, 颜色 = Color.white, 分类 = Code.HHItemEquipmentType.鞋子 };

	/// <summary>
	/// Bound list of the current page of unequipped items, cleared and rebuilt by each list reply.
	/// </summary>
	public ObservableList<ItemViewModel> ItemList { get; } = new ObservableList<ItemViewModel>();

	protected override void OnStart()
	{
		已装备列表.Add(武器);
		已装备列表.Add(项链);
		已装备列表.Add(头盔);
		已装备列表.Add(护甲);
		已装备列表.Add(护肩);
		已装备列表.Add(护手);
		已装备列表.Add(戒指);
		已装备列表.Add(腰带);
		已装备列表.Add(护腿);
		已装备列表.Add(鞋子);

		// The backing fields already start at 0, and the setters only query on a change, so these
		// assignments send no request.
		LevelIndex = 0;
		QualityIndex = 0;
		PartIndex = 0;
		// 查询数据 sends the index, not the text. For example, index 3 sends 3 for "30级", and index 0
		// is the "all" entry. Reordering the entries changes what a given label sends.
		LevelOptions = new string[]
		{
			"筛选等级--全部--", "10级", "20级", "30级", "40级", "50级", "60级", "70级",
		"80级", "90级", "100级", "110级", "120级", "130级", "140级", "150级",
		"160级", "170级", "180级", "190级", "200级", "210级", "220级", "230级",
		"240级", "250级", "260级", "270级", "280级", "290级", "300级"
		};
		QualityOptions = new string[]
		{
			"筛选品质--全部--", 
			Code.QualityTypeCode.白色.ToString(),
			Code.QualityTypeCode.绿色.ToString(),
			Code.QualityTypeCode.蓝色.ToString(),
			Code.QualityTypeCode.红色.ToString(),
		};
		// Index 0 is "all"; indices 1 to 10 follow the category order written here.
		PartOptions = new string[]
		{
			"筛选部位--全部--", 
		Code.HHItemEquipmentType.武器.ToString(),
		Code.HHItemEquipmentType.项链.ToString(),
		Code.HHItemEquipmentType.头盔.ToString(),
		Code.HHItemEquipmentType.护甲.ToString(),
		Code.HHItemEquipmentType.护肩.ToString(),
		Code.HHItemEquipmentType.护手.ToString(),
		Code.HHItemEquipmentType.戒指.ToString(),
		Code.HHItemEquipmentType.腰带.ToString(),
		Code.HHItemEquipmentType.护腿.ToString(),
		Code.HHItemEquipmentType.鞋子.ToString(),
		};

		总页数 = 1;
		当前页 = 1;
		上一页按钮 = new DelegateCommand(点击上一页);
		下一页按钮 = new DelegateCommand(点击下一页);
		仓库按钮 = new DelegateCommand(点击仓库按钮);
		一键出售白色按钮 = new DelegateCommand(点击一键出售白色按钮);
		一键出售绿色按钮 = new DelegateCommand(点击一键出售绿色按钮);
		一键出售蓝色按钮 = new DelegateCommand(点击一键出售蓝色按钮);
		一键出售红色按钮 = new DelegateCommand(点击一键出售红色按钮);
		// Each command passes a fixed slot id. ActiveSlotId changes only when the server's
		// equipped-list reply comes back.
		切换装备1 = new DelegateCommand(() => { 切换装备组(SlotTypeId.背包1); });
		切换装备2 = new DelegateCommand(() => { 切换装备组(SlotTypeId.背包2); });
		切换装备3 = new DelegateCommand(() => { 切换装备组(SlotTypeId.背包3); });
		切换装备4 = new DelegateCommand(() => { 切换装备组(SlotTypeId.背包4); });
		切换装备5 = new DelegateCommand(() => { 切换装备组(SlotTypeId.背包5); });
	}

	private void 切换装备组(SlotTypeId slotTypeId)
	{
		// The slot id goes out as its byte value; the UI updates only when the reply event
		// arrives.
		NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_装备_已装备列表, (byte)slotTypeId);
	}

	private void 点击一键出售白色按钮()
	{
		// The quality goes out as its byte value; the list is refreshed later by the sell-complete
		// event.
		NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_装备_一键出售, (byte)Code.QualityTypeCode.白色);
	}

	private void 点击一键出售绿色按钮()
	{
		NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_装备_一键出售, (byte)Code.QualityTypeCode.绿色);
	}

	private void 点击一键出售蓝色按钮()
	{
		NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_装备_一键出售, (byte)Code.QualityTypeCode.蓝色);
	}

	private void 点击一键出售红色按钮()
	{
		NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_装备_一键出售, (byte)Code.QualityTypeCode.红色);
	}


	private void 点击仓库按钮()
	{
		// Flips the IsLock flag that 查询数据 sends, then restarts paging from page 1.
		IsLock = !IsLock;
		总页数 = 1;
		当前页 = 1;
		查询数据();
	}

	private void 点击下一页()
	{
		// Example: with 当前页 2 and 总页数 2, this shows a message and sends nothing. Otherwise the
		// page moves locally before the request, and the reply then sets the page the server
		// reports.
		if (当前页 >= 总页数)
		{
			冒泡消息视图.ShowMessage("后面没有数据了");
			return;
		}
		当前页++;
		查询数据();
	}

	private void 点击上一页()
	{
		// Page 1 is the lowest page; at 1 or below, only a message is shown.
		if (当前页 <= 1)
		{
			冒泡消息视图.ShowMessage("前面没有数据了");
			return;
		}
		当前页--;
		查询数据();
	}

	private SlotTypeId _activeSlotId;
	/// <summary>
	/// Set only from the equipped-list reply, never by the switch commands directly.
	/// </summary>
	public SlotTypeId ActiveSlotId { get { return _activeSlotId; } set { this.SetProperty(ref _activeSlotId, value); } }

	/// <summary>
	/// Sent as a byte, so these values are the wire values used by 切换装备组.
	/// </summary>
	public enum SlotTypeId : byte
	{
		// 背包配置ID 
		背包1 = 0,
		背包2 = 1,
		背包3 = 2,
		背包4 = 3,
		背包5 = 4,
	}

	/// <summary>
	/// Every slot is reset first, so any category missing from the reply shows "无". If the List key
	/// is absent, all slots stay reset.
	/// </summary>
	private void On洪荒_装备_已装备列表(ExitGames.Client.Photon.EventData response)
	{
		foreach (var item in 已装备列表)
		{
			item.Reset();
		}
		if (GameUtils.TryReadDic(response.Parameters, CustomParameterCode.List, out IList values))
		{
			// Each entry is matched to its slot by 分类, and Update also copies that 分类 back onto
			// the slot.
			foreach (Dictionary<byte, object> value in values)
			{
				GameUtils.TryReadDic(value, CustomParameterCode.HHEquipmentType, out Code.HHItemEquipmentType 分类);
				已装备列表.FirstOrDefault(p => p.分类 == 分类)?.Update(value);
			}
		}

		GameUtils.TryReadDic(response.Parameters, CustomParameterCode.WarehouseId, out SlotTypeId 激活id);
		ActiveSlotId = 激活id;
		// values is null-checked because the log still runs when the List key was not read.
		Debug.LogFormat("On洪荒_装备_已装备列表:" + (values != null ? values.Count : 0) + "," + ActiveSlotId);
	}

	private void On洪荒_装备_未装备列表(ExitGames.Client.Photon.EventData response)
	{
		// Clears the list before rebuilding, so a reply without a List key leaves the page empty.
		ItemList.Clear();
		if (GameUtils.TryReadDic(response.Parameters, CustomParameterCode.List, out IList values))
		{
			foreach (Dictionary<byte, object> value in values)
			{
				GameUtils.TryReadDic(value, CustomParameterCode.Id, out ObjectId id);
				GameUtils.TryReadDic(value, CustomParameterCode.IsLock, out bool isLock);
				GameUtils.TryReadDic(value, CustomParameterCode.HHEquipmentType, out Code.HHItemEquipmentType 分类);
				ItemViewModel viewModel = new ItemViewModel();
				viewModel.Update(value);
				ItemList.Add(viewModel);
			}
		}

		// The locals shadow the properties, hence the this. qualifier. The server's numbers
		// replace any page set locally by the paging buttons.
		GameUtils.TryReadDic(response.Parameters, CustomParameterCode.CurrentPageNumber, out int 当前页);
		GameUtils.TryReadDic(response.Parameters, CustomParameterCode.MaxPageNumber, out int 总页数);
		this.当前页 = 当前页;
		this.总页数 = 总页数;
	}



	/// <summary>
	/// Bindable item used both for an equipped slot and for an entry in the unequipped list; its
	/// command asks the server to activate the item.
	/// </summary>
	public class ItemViewModel : BindableObject
	{
		/// <summary>
		/// A plain field, so changes to it are not announced to bindings. ObjectId.Empty marks an
		/// empty slot, and 点击按钮 checks for it.
		/// </summary>
		public ObjectId Id;
		private Color _颜色;
		public Color 颜色 { get { return _颜色; } set { this.SetProperty(ref _颜色, value); } }

		private Code.HHItemEquipmentType _分类;
		public Code.HHItemEquipmentType 分类 { get { return _分类; } set { this.SetProperty(ref _分类, value); } }

		private string _名字;
		public string 名字 { get { return _名字; } set { this.SetProperty(ref _名字, value); } }

		private int _等级;
		public int 等级 { get { return _等级; } set { this.SetProperty(ref _等级, value); } }

		private int _拥有数量;
		public int 拥有数量 { get { return _拥有数量; } set { this.SetProperty(ref _拥有数量, value); } }

		private int _升级需要数量;
		public int 升级需要数量 { get { return _升级需要数量; } set { this.SetProperty(ref _升级需要数量, value); } }

		private Code.QualityTypeCode _品质;
		public Code.QualityTypeCode 品质 { get { return _品质; } set { this.SetProperty(ref _品质, value); } }

		private ICommand _按钮;
		public ICommand 按钮 { get { return _按钮; } set { this.SetProperty(ref _按钮, value); } }

		public ItemViewModel()
		{
			按钮 = new DelegateCommand(点击按钮);
		}

		/// <summary>
		/// Clears the shown item but keeps 分类, 拥有数量 and 升级需要数量, so the slot can still be found by
		/// category.
		/// </summary>
		public void Reset()
		{
			this.Id = ObjectId.Empty;
			名字 = "无";
			等级 = 0;
			颜色 = Color.white;
			品质 = Code.QualityTypeCode.白色;
		}

		/// <summary>
		/// Copies id, name, category, level and quality from the dictionary. The colour is derived
		/// from the quality through GameUtils.ToQualityColor.
		/// </summary>
		public void Update(Dictionary<byte, object> dic)
		{
			GameUtils.TryReadDic(dic, CustomParameterCode.Id, out ObjectId itemId);
			GameUtils.TryReadDic(dic, CustomParameterCode.Name, out string itemName);
			GameUtils.TryReadDic(dic, CustomParameterCode.HHEquipmentType, out Code.HHItemEquipmentType 分类);
			GameUtils.TryReadDic(dic, CustomParameterCode.Level, out int 等级);
			GameUtils.TryReadDic(dic, CustomParameterCode.Quality, out Code.QualityTypeCode 品质);

			Id = itemId;
			名字 = itemName;
			this.品质 = 品质;
			this.等级 = 等级;
			颜色 = GameUtils.ToQualityColor(品质);
			this.分类 = 分类;
		}

		private void 点击按钮()
		{
			// Checks run in order: connection first, then an empty slot. Only after both pass is
			// the activation request sent. Its result arrives later through the add and remove
			// events.
			if (NetworkFactory.StatusCode != ExitGames.Client.Photon.StatusCode.Connect)
			{
				小提示视图.ShowMessage($"网络状态异常：{NetworkFactory.StatusCode},{网络重连视图.AutoConnectAmount}");
				return;
			}
			if (Id == ObjectId.Empty)
			{
				小提示视图.ShowMessage("该部位还未装备");
				return;
			}

			NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_装备_激活, Id);
		}
	}

	#region 数据绑定

	private int _levelIndex;
	/// <summary>
	/// changed is computed before SetProperty, so only a real change sends a query. The query
	/// carries whatever 当前页 holds at the time. The same pattern is used for QualityIndex and
	/// PartIndex.
	/// </summary>
	public int LevelIndex { get { return _levelIndex; } set { bool changed = value != _levelIndex; this.SetProperty(ref _levelIndex, value); if (changed) { 查询数据(); } } }

	private int _qualityIndex;
	public int QualityIndex { get { return _qualityIndex; } set { bool changed = value != _qualityIndex; this.SetProperty(ref _qualityIndex, value); if (changed) { 查询数据(); } } }

	private int _partIndex;
	public int PartIndex { get { return _partIndex; } set { bool changed = value != _partIndex; this.SetProperty(ref _partIndex, value); if (changed) { 查询数据(); } } }

	private string[] _levelOptions;
	public string[] LevelOptions { get { return _levelOptions; } set { this.SetProperty(ref _levelOptions, value); } }

	private string[] _qualityOptions;
	public string[] QualityOptions { get { return _qualityOptions; } set { this.SetProperty(ref _qualityOptions, value); } }

	private string[] _partOptions;
	public string[] PartOptions { get { return _partOptions; } set { this.SetProperty(ref _partOptions, value); } }

	private bool _isLock;
	public bool IsLock { get { return _isLock; } set { this.SetProperty(ref _isLock, value); } }

	private int _总页数;
	public int 总页数 { get { return _总页数; } set { this.SetProperty(ref _总页数, value); } }

	private int _当前页;
	public int 当前页 { get { return _当前页; } set { this.SetProperty(ref _当前页, value); } }

	private ICommand _上一页按钮;
	public ICommand 上一页按钮 { get { return _上一页按钮; } set { this.SetProperty(ref _上一页按钮, value); } }

	private ICommand _下一页按钮;
	public ICommand 下一页按钮 { get { return _下一页按钮; } set { this.SetProperty(ref _下一页按钮, value); } }

	private ICommand _仓库按钮;
	public ICommand 仓库按钮 { get { return _仓库按钮; } set { this.SetProperty(ref _仓库按钮, value); } }

	private ICommand _切换装备1;
	public ICommand 切换装备1 { get { return _切换装备1; } set { this.SetProperty(ref _切换装备1, value); } }

	private ICommand _切换装备2;
	public ICommand 切换装备2 { get { return _切换装备2; } set { this.SetProperty(ref _切换装备2, value); } }

	private ICommand _切换装备3;
	public ICommand 切换装备3 { get { return _切换装备3; } set { this.SetProperty(ref _切换装备3, value); } }

	private ICommand _切换装备4;
	public ICommand 切换装备4 { get { return _切换装备4; } set { this.SetProperty(ref _切换装备4, value); } }

	private ICommand _切换装备5;
	public ICommand 切换装备5 { get { return _切换装备5; } set { this.SetProperty(ref _切换装备5, value); } }

	private ICommand _一键出售白色按钮;
	public ICommand 一键出售白色按钮 { get { return _一键出售白色按钮; } set { this.SetProperty(ref _一键出售白色按钮, value); } }

	private ICommand _一键出售绿色按钮;
	public ICommand 一键出售绿色按钮 { get { return _一键出售绿色按钮; } set { this.SetProperty(ref _一键出售绿色按钮, value); } }

	private ICommand _一键出售蓝色按钮;
	public ICommand 一键出售蓝色按钮 { get { return _一键出售蓝色按钮; } set { this.SetProperty(ref _一键出售蓝色按钮, value); } }

	private ICommand _一键出售红色按钮;
	public ICommand 一键出售红色按钮 { get { return _一键出售红色按钮; } set { this.SetProperty(ref _一键出售红色按钮, value); } }
	#endregion


	public override void OnShowStart()
	{
		// Requests the equipped list without a slot argument, then the current page of unequipped
		// items.
		NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_装备_已装备列表);
		查询数据();
	}

	private void 查询数据()
	{
		Debug.LogFormat("查询数据:{0},{1},{2},{3},{4}", LevelIndex, QualityIndex, PartIndex, IsLock, 当前页);
		// Argument order is level, quality and part index as bytes, then IsLock, then the page as
		// an int. The option arrays keep the indices far below the byte limit of 255.
		NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_装备_未装备列表, (byte)LevelIndex, (byte)QualityIndex, (byte)PartIndex, IsLock, 当前页);
	}
}
