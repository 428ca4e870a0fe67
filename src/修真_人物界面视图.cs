/*
 * Shows the character's attributes as a bindable list of name and value strings. OnShowStart asks
 * the server for them, and the reply reaches On洪荒_人物属性 only while the component is enabled. Each
 * reply rebuilds the list.
 */
using DG.Tweening;
using ExitGames.Client.Photon;
using Hope.Common.Code;
using MongoDB.Bson;
using Peppermint.DataBinding;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class 修真_人物界面视图 : BaseViewModel<修真_人物界面视图>
{
    void OnEnable()
    {
        NetworkFactory.AddSubEventListener(SubEventCode.洪荒_人物属性, On洪荒_人物属性);
    }

    void OnDisable()
    {
        NetworkFactory.RemoveSubEventListener(SubEventCode.洪荒_人物属性, On洪荒_人物属性);
    }

    private void On洪荒_人物属性(EventData response)
    {
        // Clearing before reading means a reply with no attribute list leaves the panel empty.
        人物属性列表.Clear();
        if (GameUtils.TryReadDic(response.Parameters, (byte)(ExResponseParameterCode.Param1), out IList list属性))
        {
            // Each element is cast to Dictionary<byte, object>, so an element of any other type
            // throws.
            foreach (Dictionary<byte, object> dic in list属性)
            {
                GameUtils.TryReadDic(dic, (byte)(ExResponseParameterCode.Param1), out string 属性名称);
                GameUtils.TryReadDic(dic, (byte)(ExResponseParameterCode.Param2), out string 属性数值);
                人物属性视图 vm = new 人物属性视图();
                vm.属性名称 = 属性名称;
                vm.属性数值 = 属性数值;
                人物属性列表.Add(vm);
            }
        }
    }

    public ObservableList<人物属性视图> 人物属性列表 { get; } = new ObservableList<人物属性视图>();

    public class 人物属性视图 : BindableObject
    {
        private string _属性名称;
        public string 属性名称
        {
            get => _属性名称;
            set => SetProperty(ref _属性名称, value);
        }

        private string _属性数值;
        public string 属性数值
        {
            get => _属性数值;
            set => SetProperty(ref _属性数值, value);
        }
    }

    protected override void OnStart()
    {
    }

    public override void OnShowStart()
    {
        // The result comes back through the listener registered in OnEnable.
        NetworkFactory.SendOperationEvent(OperationEventCode.洪荒_人物属性);
    }

    public void OnHide()
    {

    }
}
