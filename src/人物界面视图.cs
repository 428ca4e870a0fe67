/*
 * Backs a character screen fed by three server sub events registered while enabled: character
 * info, an attribute list and currency updates. Each show sends requests for the info and the
 * attributes; the currency values change only when a 货币_更新 event arrives. Two commands toggle the
 * rename panel locally, and a third sends the text in 新名字 as a 角色_改名 operation.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using ExitGames.Client.Photon;
using Peppermint.DataBinding;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class 人物界面视图: BaseViewModel<人物界面视图>
{
    public ObservableList<GainItemViewModel> 人物属性列表 { get; set; } = new ObservableList<GainItemViewModel>();

    /// <summary>
    /// One row of 人物属性列表. The attribute handler sets only Name and GainValue, so 品质 keeps its
    /// default of 0.
    /// </summary>
    public class GainItemViewModel: BindableObject
    {
        private string _name;
        private string _gainValue;
        
        public string Name
        {
            set => this.SetProperty(ref _name, value); 
            get =>  _name;
        }
        public string GainValue
        {
            set => this.SetProperty(ref _gainValue, value); 
            get =>  _gainValue;
        }
        
        private float _品质;
        public float 品质
        {
            set => SetProperty(ref _品质,value); 
            get =>  _品质;
        }
    }
    
    /// <summary>
    /// Each handler added here is removed in OnDisable with the same code and delegate, so
    /// additions and removals stay paired.
    /// </summary>
    private void OnEnable()
    {
        NetworkFactory.AddSubEventListener(Hope.Common.Code.SubEventCode.洪荒_人物信息, On洪荒_人物信息);
        NetworkFactory.AddSubEventListener(Hope.Common.Code.SubEventCode.洪荒_人物属性, On洪荒_人物属性);
        NetworkFactory.AddSubEventListener(Hope.Common.Code.SubEventCode.货币_更新, On货币_更新);
    }
    private void OnDisable()
    {
        NetworkFactory.RemoveSubEventListener(Hope.Common.Code.SubEventCode.洪荒_人物信息, On洪荒_人物信息);
        NetworkFactory.RemoveSubEventListener(Hope.Common.Code.SubEventCode.洪荒_人物属性, On洪荒_人物属性);
        NetworkFactory.RemoveSubEventListener(Hope.Common.Code.SubEventCode.货币_更新, On货币_更新);
    }

    /// <summary>
    /// The rename panel starts hidden each time OnStart runs.
    /// </summary>
    protected override void OnStart()
    {
        显示改名界面 = false;
        改名按钮 = new DelegateCommand(点击改名按钮);
        关闭改名按钮 = new DelegateCommand(点击关闭改名按钮);
        确认改名按钮 = new DelegateCommand(点击确认改名按钮);
    }

    /// <summary>
    /// Sends whatever 新名字 holds when clicked, which is null if it was never set, and leaves the
    /// panel open; only 关闭改名按钮 hides it.
    /// </summary>
    private void 点击确认改名按钮()
    {
        NetworkFactory.SendOperationEvent(Hope.Common.Code.OperationEventCode.角色_改名, new object[]{新名字});
    }

    private void 点击关闭改名按钮()
    {
        显示改名界面 = false;
    }

    private void 点击改名按钮()
    {
        显示改名界面 = true;
    }

    private ICommand _改名按钮;
    public ICommand 改名按钮
    {
        get => _改名按钮;
        set => SetProperty(ref _改名按钮, value);
    }

    private ICommand _关闭改名按钮;
    public ICommand 关闭改名按钮
    {
        get => _关闭改名按钮;
        set => SetProperty(ref _关闭改名按钮, value);
    }

    private ICommand _确认改名按钮;
    public ICommand 确认改名按钮
    {
        get => _确认改名按钮;
        set => SetProperty(ref _确认改名按钮, value);
    }

    private string _新名字;
    public string 新名字
    {
        get => _新名字;
        set => SetProperty(ref _新名字, value);
    }

    private bool _显示改名界面;

    public bool 显示改名界面
    {
        get => _显示改名界面;
        set => SetProperty(ref _显示改名界面, value);
    }


    private long _银币;
    private long _元宝;
    
    /// <summary>
    /// Reads keys 1 and 3 as long values; key 2 is not read here.
    /// </summary>
    private void On货币_更新(EventData response)
    {
        GameUtils.TryReadDic(response.Parameters,GameManager.Parameter1, out long silver);
        GameUtils.TryReadDic(response.Parameters,GameManager.Parameter3, out long gold);
        银币 = silver;
        元宝 = gold;
    }

    private string _角色名;
    private string _PlayerId;
    private int _等级;
    private long _经验;
    private long _经验上限;
    
    
    /// <summary>
    /// The list is cleared first and refilled only when key 1 reads successfully, so a reply
    /// without that key leaves the list empty. Each element must be a Dictionary&lt;byte,object&gt;
    /// holding the name at key 1 and the value string at key 2.
    /// </summary>
    private void On洪荒_人物属性(EventData response)
    {
        人物属性列表.Clear();
        if (GameUtils.TryReadDic(response.Parameters,GameManager.Parameter1, out IList att))
            foreach (Dictionary<byte, object> dataEntry in att)
            {
                GameUtils.TryReadDic(dataEntry,GameManager.Parameter1, out string name);
                GameUtils.TryReadDic(dataEntry,GameManager.Parameter2, out string value);
                人物属性列表.Add(new GainItemViewModel() {Name = name, GainValue = value});
                Debug.LogFormat("添加人物属性:"+name);
            }
    }

    /// <summary>
    /// The name, level and experience values come from keys 3, 5, 6 and 7 of the reply, but
    /// PlayerId is taken from GameManager.PlayerId, not from the reply.
    /// </summary>
    private void On洪荒_人物信息(EventData response)
    {
        Debug.LogFormat("On洪荒_人物信息");
        GameUtils.TryReadDic(response.Parameters,GameManager.Parameter3, out string name);
        GameUtils.TryReadDic(response.Parameters,GameManager.Parameter5, out int level);
        GameUtils.TryReadDic(response.Parameters,GameManager.Parameter6, out long exp);
        GameUtils.TryReadDic(response.Parameters,GameManager.Parameter7, out long expMax);
        角色名 = name;
        等级 = level;
        经验 = exp;
        经验上限 = expMax;
        PlayerId = GameManager.PlayerId.ToString();
    }

    public long 银币
    {
        get =>_银币;
        set => SetProperty(ref _银币, value);
    }

    public long 元宝
    {
        get => _元宝;
        set => SetProperty(ref _元宝, value);
    }

    public string 角色名
    {
        get => _角色名;
        set => SetProperty(ref _角色名, value);
    }

    public string PlayerId
    {
        get => _PlayerId;
        set => SetProperty(ref _PlayerId, value);
    }

    public  int 等级
    {
        get => _等级;
        set => SetProperty(ref _等级, value);
    }

    public  long 经验
    {
        get => _经验;
        set => SetProperty(ref _经验, value);
    }

    public long 经验上限
    {
        get => _经验上限;
        set => SetProperty(ref _经验上限, value);
    }
    
    
    /// <summary>
    /// Both requests go out together and their replies are handled by separate listeners, so either
    /// section can update first.
    /// </summary>
    public override void OnShowStart()
    {
        Debug.LogFormat("人物界面on show start");
        NetworkFactory.SendOperationEvent(Hope.Common.Code.OperationEventCode.洪荒_人物信息, new object[]{});
        NetworkFactory.SendOperationEvent(Hope.Common.Code.OperationEventCode.洪荒_人物属性, new object[]{});
    }
}
