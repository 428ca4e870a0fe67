/*
 * Tracks the status of seven fixed games. Each game is a bindable StarItem exposed as its own
 * property and also indexed by Id in itemList. Awake creates all seven with status 空 and registers
 * them. OnStart then runs a coroutine that fetches a JSON game list over HTTP and, for each entry
 * whose id matches a registered item, sets that item's Status. Awake has to fill itemList before
 * the coroutine runs, because every update goes through that dictionary.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Peppermint.DataBinding;

public class 星座数据视图 : BaseViewModel<星座数据视图>
{
    /// <summary>
    /// Backed by byte values 0 to 3. Enum.TryParse accepts either a member name or a numeric
    /// string, so "2" gives 约, and an undefined number such as "9" also parses, to (StarStatus)9.
    /// </summary>
    public enum StarStatus : byte
    {
        空 = 0,
        新 = 1,
        约 = 2,
        荐 = 3,
    }

    public class StarItem : BindableObject
    {
		
        /// <summary>
        /// Id and Name are plain auto-properties, so only Status raises change notifications.
        /// </summary>
        public int Id {get;set;}
        public string Name {get;set;}
        private StarStatus _status;
        public StarStatus Status
		{
			get{return _status;}
			set{SetProperty(ref _status, value);}
		}
    }

    private StarItem _game10000;
    public StarItem Game10000
    {
        get { return _game10000; }
        set { SetProperty(ref _game10000, value); }
    }
    private StarItem _game20000;
    public StarItem Game20000
    {
        get { return _game20000; }
        set { SetProperty(ref _game20000, value); }
    }
    private StarItem _game30000;
    public StarItem Game30000
    {
        get { return _game30000; }
        set { SetProperty(ref _game30000, value); }
    }
    private StarItem _game40000;
    public StarItem Game40000
    {
        get { return _game40000; }
        set { SetProperty(ref _game40000, value); }
    }
    private StarItem _game50000;
    public StarItem Game50000
    {
        get { return _game50000; }
        set { SetProperty(ref _game50000, value); }
    }
    private StarItem _game60000;
    public StarItem Game60000
    {
        get { return _game60000; }
        set { SetProperty(ref _game60000, value); }
    }
    private StarItem _game70000;
    public StarItem Game70000
    {
        get { return _game70000; }
        set { SetProperty(ref _game70000, value); }
    }

    protected override void Awake()
    {
        base.Awake();
        Game10000 = new StarItem { Id = 10000, Status = StarStatus.空 };
        Game20000 = new StarItem { Id = 20000, Status = StarStatus.空 };
        Game30000 = new StarItem { Id = 30000, Status = StarStatus.空 };
        Game40000 = new StarItem { Id = 40000, Status = StarStatus.空 };
        Game50000 = new StarItem { Id = 50000, Status = StarStatus.空 };
        Game60000 = new StarItem { Id = 60000, Status = StarStatus.空 };
        Game70000 = new StarItem { Id = 70000, Status = StarStatus.空 };
        Setup(Game10000);
        Setup(Game20000);
        Setup(Game30000);
        Setup(Game40000);
        Setup(Game50000);
        Setup(Game60000);
        Setup(Game70000);
    }

    protected override void OnStart()
    {
        StartCoroutine(LoadGames());
    }
    /// <summary>
    /// Keyed by Id. Dictionary.Add throws ArgumentException on a duplicate key, so every id passed
    /// to Setup must be unique.
    /// </summary>
    public Dictionary<int,StarItem> itemList = new Dictionary<int, StarItem>();
    private void Setup(StarItem item)
    {
        itemList.Add(item.Id, item);
    }
    IEnumerator<object> LoadGames()
    {
        using (var getReq = UnityEngine.Networking.UnityWebRequest.Get("http://www.site.example/api/games"))
        {
            // The coroutine suspends here until the request finishes. The using block disposes the
            // request after the response is handled.
            yield return getReq.SendWebRequest();
            // On an HTTP or network error the body is ignored and every status stays at 空.
            if (!getReq.isHttpError && !getReq.isNetworkError)
            {
                // JObject.Parse throws if the body is not a JSON object. Each element of "data" is
                // expected to carry attributes.id and attributes.status.
                var ret = JObject.Parse(getReq.downloadHandler.text);
                foreach (var item in ret["data"])
                {
                    // A missing attributes or id yields null, and Convert.ToInt32(null) returns 0.
                    // That id matches no item and is logged as not found.
                    var gameId = Convert.ToInt32(item["attributes"]?["id"]);
                    // When parsing fails, gameStatus is the default 空 and is still applied to a
                    // matched item. A missing or unreadable status therefore resets that game to
                    // 空.
                    Enum.TryParse<StarStatus>(item["attributes"]?["status"]?.ToString(), out var gameStatus);
                    UnityEngine.Debug.Log($"-=--=-= id={gameId},status={gameStatus}");
                    if (itemList.TryGetValue(gameId, out var starItem))
                    {
                        starItem.Status = gameStatus;
                        UnityEngine.Debug.LogFormat("found "+gameId);
                    }
                    else
                    {
                        UnityEngine.Debug.LogFormat("not found "+gameId);
                    }
                }
            }
        }
    }
}
