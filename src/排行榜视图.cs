/*
 * Shows the combat-power ranking. Showing the view sends a ranking request. The reply event, heard
 * only while the component is enabled, clears and refills the bindable rows in ItemList and sets
 * the player's own rank and power. OnEnable and OnDisable add and remove the same handler, so a
 * disabled object applies no replies.
 */
using System.Collections;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using Hope.Common.Code;
using MongoDB.Bson;
using Peppermint.DataBinding;
using UnityEngine;
using UnityEngine.UI;

public class 排行榜视图 : BaseViewModel<排行榜视图>
{
    void OnEnable()
    {
        // Paired with the removal in OnDisable using the same handler, so replies that arrive
        // while the object is disabled are not applied.
        NetworkFactory.AddSubEventListener(SubEventCode.排行榜_战力榜, On排行榜_战力榜);
    }

    void OnDisable()
    {
        NetworkFactory.RemoveSubEventListener(SubEventCode.排行榜_战力榜, On排行榜_战力榜);
    }

    protected override void OnStart()
    {

    }

    private void On排行榜_战力榜(EventData response)
    {
        // The list is cleared before parsing, so a reply without key 1 leaves the board empty
        // rather than showing stale rows.
        ItemList.Clear();
        if (GameUtils.TryReadDic<IList>(response.Parameters, 1, out var list))
        {
            // Each entry is cast to Dictionary<byte, object>, and an entry of another type throws
            // InvalidCastException during the loop. Row keys are 1 rank, 2 player id, 3 name and 4
            // power.
            foreach (Dictionary<byte, object> item in list)
            {
                GameUtils.TryReadDic<int>(item, 1, out var rank);
                GameUtils.TryReadDic<int>(item, 2, out var playerId);
                GameUtils.TryReadDic<string>(item, 3, out var name);
                GameUtils.TryReadDic<int>(item, 4, out var combat);
                var itemViewModel = new ItemViewModel
                {
                    PlayerId = playerId,
                    Rank = rank,
                    名字 = name,
                    战力 = combat
                };
                ItemList.Add(itemViewModel);
            }
        }

        // Keys 2 and 3 of the top-level parameters carry the player's own rank and power. They are
        // read even when the list at key 1 is absent.
        GameUtils.TryReadDic<int>(response.Parameters, 2, out var 我的排名);
        GameUtils.TryReadDic<int>(response.Parameters, 3, out var 我的战力);
        this.我的排名 = 我的排名;
        this.我的战力 = 我的战力;
    }

    private int _我的排名;
    public int 我的排名
    {
        get { return _我的排名; }
        set { SetProperty(ref _我的排名, value); }
    }
    
    private int _我的战力;
    public int 我的战力
    {
        get { return _我的战力; }
        set { SetProperty(ref _我的战力, value); }
    }
    
    private void 点击按钮(ItemViewModel vm)
    {
        
    }

    public override void OnShowStart()
    {
        Debug.LogFormat($"排行榜 onshowstart {SubEventCode.排行榜_战力榜}");
        // This only sends the request. The rows arrive later through the handler registered in
        // OnEnable, and until then ItemList keeps its previous contents.
        NetworkFactory.SendOperationEvent(OperationEventCode.排行榜_战力榜);
    }


    public class ItemViewModel : BindableObject
    {
        public int PlayerId;
        private string _名字;
        public string 名字
        {
            get { return _名字; }
            set { SetProperty(ref _名字, value); }
        }

        private int _rank;

        public int Rank
        {
            get { return _rank; }
            set { SetProperty(ref _rank, value); }
        }

        private int _战力;

        public int 战力
        {
            get { return _战力; }
            set { SetProperty(ref _战力, value); }
        }
    }
    /// <summary>
    /// 排行榜
    /// </summary>
    public ObservableList<ItemViewModel> ItemList { get; } = new ObservableList<ItemViewModel>();
}
