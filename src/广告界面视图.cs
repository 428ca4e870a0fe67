/*
 * Drives the ad-rewards page. It asks the server for no-ad privilege status and the per-round ad
 * count, lists reward items whose buttons report a watched ad, and answers the server's request to
 * load an ad. Between OnShowStart and OnHide, a coroutine re-queries the round count each second.
 * Replies arrive as sub-events whose handlers are registered only while the component is enabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using Hope.Common.Code;
using Peppermint.DataBinding;
using UnityEngine;

public class 广告界面视图 : BaseViewModel<广告界面视图>
{
    /// <summary>
    /// 是否拥有免广告特权
    /// </summary>
    bool isMonthValid = false;

    string _免广告特权说明;

    public string 免广告特权说明 { get { return _免广告特权说明; } set { SetProperty(ref _免广告特权说明, value); } }

    int _本轮次数;

    public int 本轮次数 { get { return _本轮次数; } set { SetProperty(ref _本轮次数, value); } }

    float _本轮进度;

    public float 本轮进度 { get { return _本轮进度; } set { SetProperty(ref _本轮进度, value); } }

    int _每轮上限次数;

    public int 每轮上限次数 { get { return _每轮上限次数; } set { SetProperty(ref _每轮上限次数, value); } }

    public class ItemViewModel : BindableObject
    {
        int _id;
        public int Id { get { return _id; } set { SetProperty(ref _id, value); } }

        string _icon;
        public string Icon { get { return _icon; } set { SetProperty(ref _icon, value); } }

        string _name;
        public string Name { get { return _name; } set { SetProperty(ref _name, value); } }

        ICommand _按钮;
        public ICommand 按钮 { get { return _按钮; } set { SetProperty(ref _按钮, value); } }
    }

    public enum AdSourceType : byte
    {
        穿山甲 = 0,
        TapTap = 1,
    }

    public ObservableList<ItemViewModel> ItemList { get; set; } = new ObservableList<ItemViewModel>();


    void OnEnable()
    {
        NetworkFactory.AddSubEventListener(SubEventCode.广告特权信息, On广告特权信息);
        NetworkFactory.AddSubEventListener(SubEventCode.福利_加载聚合广告, On福利_加载聚合广告);
        StartCoroutine(CountDown());
    }

    void OnDisable()
    {
        NetworkFactory.RemoveSubEventListener(SubEventCode.广告特权信息, On广告特权信息);
        NetworkFactory.RemoveSubEventListener(SubEventCode.福利_加载聚合广告, On福利_加载聚合广告);
    }

    private void OnApplicationPause(bool pause)
    {
        if (!pause)
        {
            // Re-requests privilege status each time the app comes back from pause.
            NetworkFactory.SendOperationEvent(OperationEventCode.广告获取是否有免广告特权);
        }
    }


    private void On福利_加载聚合广告(EventData response)
    {
        response.Parameters.TryReadDic(1, out string param);
        response.Parameters.TryReadDic(2, out AdSourceType 广告类型);
        Debug.LogFormat("ad source type=" + 广告类型.ToString() + ",JavaManager.IsTapADReady=" + JavaManager.IsTapADReady);


        // The slot id read from key 1 is replaced by the game's AdSlotId, and by a fixed id when
        // clustering is on.
        param = GameManager.Instance.AdSlotId;

        if (Game0.启用集群)
        {
            param = "AD_SLOT_ID";
        }

        // Taken only for a TapTap source, when clustering is on or the TapTap ad is ready. Later
        // checks override earlier ones: HaiBao beats GameId 90000 or 110000, and GameId 40000 is
        // checked last and ends on _2. For example, 110000 on HaiBao gives _4, and 40000 on HaiBao
        // gives _2. The return skips the throttle below.
        if ((Game0.启用集群 == true || JavaManager.IsTapADReady == true)
                                        &&  广告类型 == AdSourceType.TapTap)
        {
            string slotId = "TAPTAP_SLOT_ID_1";
            if (GameManager.Instance.GameId == 90000)
            {
                slotId = "TAPTAP_SLOT_ID_2";
            }
            else if (GameManager.Instance.GameId == 110000)
            {
                slotId = "TAPTAP_SLOT_ID_3";
            }
 
            if (JavaManager.ChannelType == "HaiBao")
            {
                slotId = "TAPTAP_SLOT_ID_4";
            }

            if (GameManager.Instance.GameId == 40000)
            {
                slotId = "TAPTAP_SLOT_ID_3";
                slotId = "TAPTAP_SLOT_ID_2";
            }

            JavaManager.Instance.LoadTapAD(GameManager.UserId + "", slotId);

            return;
        }


        #region 防止频繁请求广告
        //防止频繁请求广告
        TimeSpan ts = DateTime.Now - LastSmartAdClickAt;
        int sec = 30;
        // passed counts whole seconds since the last accepted request, and 30 or less is refused.
        // For example, 12.7 s gives passed 12 and a wait of 18 s. Exactly 30 s is still refused.
        int passed = (int)Math.Floor(ts.TotalSeconds);
        if (passed <= sec)
        {
            冒泡消息视图.ShowMessage("操作过于频繁请" + (sec - passed) + "秒后再试");
            return;
        }
        LastSmartAdClickAt = DateTime.Now;
        #endregion

        JavaManager.Instance.ShowAd(GameManager.UserId + "", param);
        小提示视图.ShowMessage("广告正在加载中......\n网络较差时可能需要等待数十秒\n请耐心等待\n");
    }


    protected override void OnStart()
    {
        return;
    }
    /// <summary>
    /// Static, so all instances share it. It starts a minute back so the first request passes the
    /// check.
    /// </summary>
    public static System.DateTime LastSmartAdClickAt = DateTime.Now.AddMinutes(-1);

    void On广告特权信息(EventData response)
    {
        response.Parameters.TryReadDic(1, out IList items);
        response.Parameters.TryReadDic(2, out DateTime monthDate);
        response.Parameters.TryReadDic(3, out isMonthValid);
        response.Parameters.TryReadDic(4, out int 本轮广告次数);
        response.Parameters.TryReadDic(5, out int 本轮上限次数);

        本轮次数 = 本轮广告次数;
        每轮上限次数 = 本轮上限次数;
        // Float division, so 3 of 10 gives 0.3. A limit of 0 does not throw; it yields infinity or
        // NaN.
        本轮进度 = (float)本轮次数 / 每轮上限次数;

        ItemList.Clear();
        foreach (Dictionary<byte, object> item in items)
        {
            item.TryReadDic(1, out int res_id);
            item.TryReadDic(2, out string res_name);
            item.TryReadDic(3, out string res_icon);
            var vm = new ItemViewModel();
            vm.Id = res_id;
            vm.Name = res_name;
            vm.Icon = res_icon;
            // vm is declared inside the loop, so each command captures its own item.
            vm.按钮 = new DelegateCommand(() => OnClickItem(vm));
            ItemList.Add(vm);
        }

        if (isMonthValid == true)
        {
            免广告特权说明 = "免广告截止日期:\n" + monthDate.ToString("yyyy年MM月dd日HH\\:mm\\:ss");
        }
        else
        {
            免广告特权说明 = "未获得免广告特权(月卡)";
        }
    }

    /// <summary>
    /// Starts an hour back, so the first click is never throttled.
    /// </summary>
    DateTime lastClickAt = DateTime.Now.AddHours(-1);
    private void OnClickItem(ItemViewModel vm)
    {
        TimeSpan ts = DateTime.Now - lastClickAt;
        if (isMonthValid == false && ts.TotalSeconds < 20)
        {
            // The wait is truncated: 6.4 s since the last click gives (int)13.6 = 13.
            int second = (int)(20 - ts.TotalSeconds);
            小提示视图.ShowMessage(string.Format("请勿频繁请求\n{0}秒后再试", second));
            return;
        }
        lastClickAt = DateTime.Now;
        NetworkFactory.SendOperationEvent(OperationEventCode.福利_观看完广告, vm.Id, JavaManager.LastEcpmValue);
    }

    public override void OnShowStart()
    {
        Debug.LogFormat("广告界面 on show start");
        NetworkFactory.SendOperationEvent(OperationEventCode.广告获取是否有免广告特权);

        NetworkFactory.SendOperationEvent(OperationEventCode.每轮广告次数查询);


        // Turns on the per-second polling in CountDown until OnHide clears it.
        isShow = true;
    
        // Diagnostic for one fixed user id. It shows the last eCPM source, value and time, marked
        // 符合 only when the value is strictly between 0 and 2000 and was recorded under 10 minutes
        // ago.
        if (GameManager.UserId == 153255 && JavaManager.Instance != null)
        {
            string str = "不符合";
            //最近是否展示广告
            if (JavaManager.LastEcpmValue > 0 && JavaManager.LastEcpmValue < 2000)
            {
                var ts = (DateTime.Now - JavaManager.Instance.LastEcpmAt).TotalMinutes;
                if (ts < 10)
                {
                    str = "符合";
                }
            }
            小提示视图.ShowMessage(string.Format("lastSource={0}\nlastValue={1}\nlastAt={2}\n{3}",
                JavaManager.LastEcpmSource,
                JavaManager.LastEcpmValue, 
                JavaManager.Instance.LastEcpmAt, str));
        }

    }
    bool isShow = false;
    public void OnHide()
    {
        Debug.LogFormat("广告界面 on hide");
        isShow = false;
    }
    private IEnumerator CountDown()
    {
        while (true)
        {
            // A new loop starts on each OnEnable. It sends a query only while isShow is true.
            yield return new WaitForSeconds(1);
            if (isShow)
            {
                NetworkFactory.SendOperationEvent(OperationEventCode.每轮广告次数查询);
            }
        }
    }
}
