/*
 * Shows the tower ranking with the same request-and-reply pattern as the power ranking. Showing
 * the view sends the request, and the reply, heard only while the component is enabled, replaces
 * the bindable rows. No player id and no personal rank or value are read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using Hope.Common.Code;
using MongoDB.Bson;
using Peppermint.DataBinding;
using UnityEngine;
using UnityEngine.UI;

public class 排行视图 : BaseViewModel<排行视图>
{
    void OnEnable()
    {
        // The listener lives only between OnEnable and OnDisable, so a reply that arrives while
        // the object is disabled is dropped.
        NetworkFactory.AddSubEventListener(SubEventCode.排行榜_通天塔排行榜, On排行榜_通天塔排行榜);
    }

    void OnDisable()
    {
        NetworkFactory.RemoveSubEventListener(SubEventCode.排行榜_通天塔排行榜, On排行榜_通天塔排行榜);
    }

    protected override void OnStart()
    {

    }

    private void On排行榜_通天塔排行榜(EventData response)
    {
        // Rows are cleared on every reply and rebuilt from key 1 (row keys as in the power ranking:
        // 1 rank, 3 name, 4 floor).
        ItemList.Clear();
        Debug.LogFormat("排行");
        if (GameUtils.TryReadDic<IList>(response.Parameters, 1, out var list))
        {
            Debug.LogFormat("排行"+list.Count);
            // Each entry must be a Dictionary<byte, object>, otherwise the cast in the foreach
            // throws.
            foreach (Dictionary<byte, object> item in list)
            {
                GameUtils.TryReadDic<int>(item, 1, out var rank);
                GameUtils.TryReadDic<string>(item, 3, out var name);
                GameUtils.TryReadDic<int>(item, 4, out var floor);
                // Key 2 is skipped, so these rows carry no player id.
                ItemList.Add(new ItemViewModel { 名次 = rank, 名字 = name, 层数 = floor });
            }
        }
    }


    public override void OnShowStart()
    {
        Debug.LogFormat($"排行榜_通天塔排行榜 onshowstart");
        // The reply comes later through the enabled listener. ItemList keeps its old rows until
        // then, because only the handler clears it.
        NetworkFactory.SendOperationEvent(OperationEventCode.排行榜_通天塔排行榜);
    }


    

    public class ItemViewModel : BindableObject
    {
        private string _名字;
        public string 名字
        {
            get { return _名字; }
            set { SetProperty(ref _名字, value); }
        }

        private int _名次;
        public int 名次
        {
            get { return _名次; }
            set { SetProperty(ref _名次, value); }
        }

        private int _层数;
        public int 层数
        {
            get { return _层数; }
            set { SetProperty(ref _层数, value); }
        }
    }
    /// <summary>
    /// 排行榜
    /// </summary>
    public ObservableList<ItemViewModel> ItemList { get; } = new ObservableList<ItemViewModel>();
}
