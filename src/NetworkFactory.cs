/*
 * Connects the client to a Photon server over UDP, sends operations whose arguments are packed
 * into byte-keyed dictionaries, and routes incoming responses and events to callbacks kept in
 * three static code-to-listener tables. Awake sets the static Instance, Start registers
 * serializers and creates the peer, and Update pumps it every frame; the static send helpers go
 * through Instance and drop the call unless StatusCode is Connected. SubEvent events are
 * dispatched again by the sub-code under key 255. Separate static helpers make HTTP calls, as
 * UnityWebRequest coroutines or blocking HttpWebRequest, and show error codes to the player.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using ExitGames.Client.Photon;
using Hope.Common.Code;
using Hope.Common.Model;
using Hope.Common.Protocol;
using MongoDB.Bson;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;
using CustomTypeCodes = Hope.Common.Protocol.HopeProtocol.CustomTypeCodes;

public class NetworkFactory : MonoBehaviour, IPhotonPeerListener
{
    public delegate void ResponseDelegate(OperationResponse response);

    public delegate void EventDelegate(EventData response);

    /// <summary>
    /// Request body wrapper for SendHttpPost; Newtonsoft serializes it as
    /// {"data":{"attributes":{...}}}, so the dictionary {"name":"x"} is posted as
    /// {"data":{"attributes":{"name":"x"}}}.
    /// </summary>
    public class DiscuzRequestObject
    {
        public class Data
        {
            public Dictionary<string, string> attributes;
        }
        public Data data;
    }

    /// <summary>
    /// JSON reply shape; Newtonsoft fills these fields from keys of the same name, ignoring case by
    /// default, so renaming a field stops it from being filled.
    /// </summary>
    public class OrderResponse
    {
        public class Data
        {
            public string type;
            public string id;
            public Attribute attributes;
        }

        public class Attribute
        {
            public string order_sn;
            public int amount;
            public byte status;
            public byte game_status;
            public byte item_id;
            public string prepay_id;
            public string package;
            public string noncestr;
            public string timestamp;
            public string sign;
        }

        public Data data;
    }

    /// <summary>
    ///     错误返回类
    /// </summary>
    public class ErrorResponse
    {
        public class Error
        {
            public int status;
            /// <summary>
            /// code is the text PostRequest shows the player; when there are several errors, their
            /// codes are joined with newlines.
            /// </summary>
            public string code;
        }

        public Error[] errors;
    }

    /// <summary>
    /// Reserved key: incoming SubEvent events carry their SubEventCode under it, and the
    /// SendOperationEvent helpers store the event code under it, so positional argument keys (1, 2,
    /// ...) must stay below 255.
    /// </summary>
    private const byte GeneralParameterCode = 255;
    private const byte GeneralEventCode = 0;

    /// <summary>
    /// Shared by every caller and not tied to any one component instance; a code's list is created
    /// when its first listener is added and is kept after it empties.
    /// </summary>
    public static readonly Dictionary<OperationCode, List<ResponseDelegate>> OperationHandlers = new Dictionary<OperationCode, List<ResponseDelegate>>();
    public static readonly Dictionary<EventCode, List<EventDelegate>> EventHandlers = new Dictionary<EventCode, List<EventDelegate>>();
    public static readonly Dictionary<SubEventCode, List<EventDelegate>> SubEventHandlers = new Dictionary<SubEventCode, List<EventDelegate>>();
    /// <summary>
    /// Set in Awake; the static send helpers route through it, so the most recently awakened
    /// component does the sending.
    /// </summary>
    public static NetworkFactory Instance;
    private PhotonPeer peer;


    /// <summary>
    /// Written only in OnStatusChanged; the send helpers refuse to send unless it equals Connected.
    /// </summary>
    public static StatusCode StatusCode;
    protected bool isConnecting;
    /// <summary>
    /// Kept by Connect so that ReConnect can dial the same address again.
    /// </summary>
    private string _serverUrl;

    protected virtual void Awake()
    {
        Instance = this;
    }

    protected virtual void Start()
    {
        Debug.LogFormat("NetworkFactory Start1");
        // PhotonPeer.RegisterType is static, and the types must be registered before any message
        // carrying them is serialized or read, so this runs ahead of creating the peer.
        registerTypes();
        peer = new PhotonPeer(this, ConnectionProtocol.Udp);

        Debug.LogFormat("NetworkFactory Start4");
        // Permits channel ids 0 to 199, the range a caller of SendUnReliableOperation may pass.
        peer.ChannelCount = 200;
        peer.TrafficStatsEnabled = true;
        // Photon counts this in milliseconds, so 0xFFFF is 65535 ms, about 65 seconds without a
        // reply before the peer disconnects.
        peer.DisconnectTimeout = 0xFFFF;
        // These two listeners last for the component's lifetime and are removed in OnDestroy;
        // OnSubEvent is what feeds SubEventHandlers.
        AddEventListener(EventCode.SubEvent, OnSubEvent);
        AddEventListener(EventCode.DbEvent, OnDbEvent);
        Debug.LogFormat("NetworkFactory Start5");
    }
    
    private void OnDestroy()
    {
        RemoveEventListener(EventCode.SubEvent, OnSubEvent);
        RemoveEventListener(EventCode.DbEvent, OnDbEvent);
    }
    /// <summary>
    /// Raised last in OnStatusChanged, after StatusCode, the login view and GameManager have
    /// already been updated.
    /// </summary>
    public static event Action<StatusCode> OnNetworkStatusChanged;

    /// <summary>
    /// Sends the activity menu event with activityId as key 1 and code as key 2.
    /// </summary>
    public static void InvokeActivityMenu(byte activityId, byte code)
    {
        SendOperationEvent(OperationEventCode.Mmo_活动菜单, activityId, code);
    }
    private void OnSubEvent(EventData eventData)
    {
        SubEventCode code;
        // A SubEvent with no readable sub-code under key 255 is dropped and reaches no sub-event
        // listener.
        if (GameUtils.TryReadDic(eventData.Parameters, GeneralParameterCode, out code))
            SendEntityEventMessage(code, eventData);
    }

    private void OnDbEvent(EventData eventData)
    {
    }

    private void Update()
    {
        // Service sends queued commands and dispatches incoming ones, calling OnEvent,
        // OnOperationResponse and OnStatusChanged on the main thread; Unity skips Update while the
        // component is disabled, and during that time no callbacks run and nothing queued is sent.
        peer.Service();
    }

    private void OnEnable()
    {
        // Tied to enable and disable, so this handler follows the component's enabled state,
        // unlike the listeners added in Start.
        AddSubEventListener(SubEventCode.Mmo_调试信息, OnMmo_调试信息);
    }

    private void OnDisable()
    {
        RemoveSubEventListener(SubEventCode.Mmo_调试信息, OnMmo_调试信息);
    }

    /// <summary>
    /// Packs the arguments by position: SendOperation(code, a, b) sends {1: a, 2: b} reliably on
    /// channel 0. Calls made before Awake or while not Connected are dropped, not queued.
    /// </summary>
    public static void SendOperation(OperationCode code, params object[] data)
    {
        if (Instance == null)
            return;
        if (StatusCode != StatusCode.Connected)
        {
            Debug.LogFormat("network not ready, can't send {0},StatusCode={1}", code, StatusCode);
            return;
        }

        Dictionary<byte, object> parameter = new Dictionary<byte, object>();
        for (int i = 0; i < data.Length; i++)
        {
            // Keys are bytes, so a 256th argument wraps to key 0, and a 257th wraps to key 1,
            // which Add rejects as a duplicate.
            var key = (byte)(i + 1);
            parameter.Add(key, data[i]);
        }

        Instance.SendOperation(code, parameter, true, 0);
    }

    /// <summary>
    /// Every call goes out as OperationCode.OperationEvent, with the event code as a short under
    /// key 255 and the arguments under 1, 2, ...; a 255th argument would also get key 255 and make
    /// Add throw.
    /// </summary>
    public static void SendOperationEvent(OperationEventCode code, params object[] data)
    {
        if (Instance == null)
            return;
        if (StatusCode != StatusCode.Connected)
        {
            Debug.LogFormat("network not ready, can't send {0}", code);
            return;
        }

        var parameter = new Dictionary<byte, object>();
        parameter.Add(GeneralParameterCode, (short)code);
        for (var i = 0; i < data.Length; i++)
        {
            var key = (byte)(i + 1);
            parameter.Add(key, data[i]);
        }

        Instance.SendOperation(OperationCode.OperationEvent, parameter, true, 0);
    }

    /// <summary>
    /// Same parameter layout as the overload above, but takes the event code as a raw short instead
    /// of an OperationEventCode.
    /// </summary>
    public static void SendOperationEvent(short code, params object[] data)
    {
        if (Instance == null)
            return;
        if (StatusCode != StatusCode.Connected)
        {
            Debug.LogFormat("network not ready, can't send {0}", code);
            return;
        }

        var parameter = new Dictionary<byte, object>();
        parameter.Add(GeneralParameterCode, code);
        for (var i = 0; i < data.Length; i++)
        {
            var key = (byte)(i + 1);
            parameter.Add(key, data[i]);
        }

        Instance.SendOperation(OperationCode.OperationEvent, parameter, true, 0);
    }

    public static void  SendOperationEventByDic(OperationEventCode code, Dictionary<byte, object> dic)
    {
        if (Instance == null)
            return;
        if (StatusCode != StatusCode.Connected)
        {
            Debug.LogFormat("network not ready, can't send {0}", code);
            return;
        }

        // Writes into the caller's own dictionary, so dic must not already contain key 255;
        // sending the same dictionary a second time makes Add throw.
        dic.Add(GeneralParameterCode, (short)code);
        Instance.SendOperation(OperationCode.OperationEvent, dic, true, 0);
    }

    /// <summary>
    /// Sent without reliability on channelId, which must be below ChannelCount (200).
    /// </summary>
    public static void SendUnReliableOperation(OperationCode code, byte channelId, params object[] data)
    {
        if (StatusCode != StatusCode.Connected)
        {
            Debug.LogFormat("network not ready, can't send {0}", code);
            return;
        }

        Dictionary<byte, object> parameter = new Dictionary<byte, object>();
        for (int i = 0; i < data.Length; i++)
        {
            var key = (byte)(i + 1);
            parameter.Add(key, data[i]);
        }

        Instance.SendOperation(code, parameter, false, channelId);
    }

    /// <summary>
    /// Sends the caller-built dictionary unchanged, reliably on channel 0; the key layout is
    /// whatever the caller chose.
    /// </summary>
    public static void SendOperation(OperationCode code, Dictionary<byte, object> dic)
    {
        if (StatusCode != StatusCode.Connected)
        {
            Debug.LogFormat("network not ready, can't send {0}", code);
            return;
        }

        Instance.SendOperation(code, dic, true, 0);
    }

    /// <summary>
    ///     send common operation
    /// </summary>
    private void SendOperation(OperationCode operationCode, Dictionary<byte, object> parameter, bool sendReliable, byte channelId)
    {
        var sendParam = new SendOptions();
        sendParam.Channel = channelId;
        // true makes Photon resend until acknowledged and keep order on the channel; false lets
        // the message be lost.
        sendParam.Reliability = sendReliable;
        peer.SendOperation((byte) operationCode, parameter, sendParam);
    }

    /// <summary>
    ///     connect to server
    /// </summary>
    /// <param name="url"></param>
    public void Connect(string url)
    {
        // The URL is stored even while connected, so a later ReConnect uses the newest address.
        _serverUrl = url;
        if (StatusCode != StatusCode.Connected)
        {
            Debug.LogFormat("network status is {0},Connect to {1}", StatusCode, _serverUrl);
            // Only starts the handshake; the result arrives later through OnStatusChanged during
            // Update's Service calls. The empty string is the application name.
            peer.Connect(_serverUrl, "", null, null);
        }
    }

    /// <summary>
    ///     reconnect to url
    /// </summary>
    public void ReConnect()
    {
        // Has no effect while StatusCode is Connected, because Connect skips the peer call in that
        // case.
        Connect(_serverUrl);
    }

    public void Disconnect()
    {
        peer.Disconnect();
    }

    public void DebugReturn(DebugLevel level, string message)
    {
    }

    private void OnMmo_调试信息(EventData response)
    {
    }

    /// <summary>
    ///     处理服务端发送的Event事件
    /// </summary>
    /// <param name="eventData"></param>
    public void OnEvent(EventData eventData)
    {
        if (eventData.Code == GeneralEventCode)
        {
            var subCode = (SubEventCode) eventData[GeneralParameterCode];
        }

        // Each event goes to the listeners for its own code; the SubEvent listener added in Start
        // then passes it on by sub-code.
        SendEventMessage((EventCode) eventData.Code, eventData);
    }


    /// <summary>
    ///     处理请求返回
    /// </summary>
    /// <param name="operationResponse"></param>
    public void OnOperationResponse(OperationResponse operationResponse)
    {
            
        // Listeners also receive failed responses and must check ReturnCode themselves; the log
        // below runs only after they have returned.
        SendResponseMessage((OperationCode) operationResponse.OperationCode, operationResponse);
        if (operationResponse.ReturnCode != 0)
        {
            Debug.LogFormat("return code = {0},message = {1}", operationResponse.ReturnCode, operationResponse.DebugMessage);
        }
    }

    public virtual void OnStatusChanged(StatusCode statusCode)
    {
        Debug.LogFormat("NetworkFactory OnStatusChanged to {0}", statusCode);
        // Assigned first, so anything called below that sends already sees the new status.
        StatusCode = statusCode;

        // The login view text and GameManager are updated only when their instances exist.
        if (BaseViewModel<游戏登录视图>.Instance != null) BaseViewModel<游戏登录视图>.Instance.网络状态 = statusCode.ToString();
        if (GameManager.Instance != null)
            GameManager.Instance.OnNetworkStatusChanged(StatusCode);
        if (OnNetworkStatusChanged != null)
        {
            OnNetworkStatusChanged(statusCode);
        }
    }

    protected void registerTypes()
    {
        // These two types are serialized by the generic FastSerializerV2 through registType; the
        // types below use hand-written functions.
        registType<CreatureAttribute>(CustomTypeCodes.CreatureAttribute);
        registType<MmoManager.MmoClientItem>(CustomTypeCodes.MmoClientItem);

        // The byte code identifies the type on the wire, so no two types may share a code.
        PhotonPeer.RegisterType(typeof(ObjectId), (byte) CustomTypeCodes.ObjectId, HopeProtocol.SerializeObjectId, HopeProtocol.DeserializeObjectId);
        PhotonPeer.RegisterType(typeof(Vector), (byte) CustomTypeCodes.Vector, CustomProtocol.SerializeVector, CustomProtocol.DeserializeVector);
        PhotonPeer.RegisterType(typeof(BattleUnitId), (byte) CustomTypeCodes.BattleUnitId, CustomProtocol.SerializeBattleUnitId, CustomProtocol.DeserializeBattleUnitId);
        PhotonPeer.RegisterType(typeof(DaoChangResource), (byte) CustomTypeCodes.DaoChangResource, CustomProtocol.SerializeDaoChangResource, CustomProtocol.DeserializeDaoChangResource);
        PhotonPeer.RegisterType(typeof(IntItem), (byte) CustomTypeCodes.Gain, CustomProtocol.SerializeGain, CustomProtocol.DeserializeGain);
        PhotonPeer.RegisterType(typeof(ByteItem), (byte) CustomTypeCodes.Spell, CustomProtocol.SerializeSpell, CustomProtocol.DeserializeSpell);
        PhotonPeer.RegisterType(typeof(DateTime), (byte) CustomTypeCodes.DateTime, CustomProtocol.SerializeDateTime, CustomProtocol.DeserializeDateTime);
        PhotonPeer.RegisterType(typeof(IntIntItem), (byte) CustomTypeCodes.IntIntItem, CustomProtocol.SerializeIntInt, CustomProtocol.DeserializeIntInt);
    }

    /// <summary>
    ///     注册自定义类型
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public static void registType<T>(CustomTypeCodes code)
    {
        // Records T with HopeProtocol under the same code, then gives Photon the FastSerializerV2
        // functions for T.
        HopeProtocol.registType<T>(code);
        PhotonPeer.RegisterType(typeof(T), (byte) code, FastSerializerV2<T>.Serialize, FastSerializerV2<T>.Deserialize);
    }

    #region 监听/移除监听

    /// <summary>
    ///     添加OperationResponse回调监听器
    /// </summary>
    /// <param name="code"></param>
    /// <param name="callback"></param>
    public static void AddResponseListener(OperationCode code, ResponseDelegate callback)
    {
        // A null callback is rejected with an error log; adding the same callback twice makes it
        // run twice for each response.
        if (callback == null)
        {
            Debug.LogError("Failed to add listener because the given callback is null!");
            return;
        }

        if (!OperationHandlers.ContainsKey(code))
            OperationHandlers.Add(code, new List<ResponseDelegate>());
        OperationHandlers[code].Add(callback);
    }

    public static void AddEventListener(EventCode code, EventDelegate callback)
    {
        if (callback == null)
        {
            Debug.LogError("Failed to add listener because the given callback is null!");
            return;
        }

        if (!EventHandlers.ContainsKey(code))
            EventHandlers.Add(code, new List<EventDelegate>());
        EventHandlers[code].Add(callback);
    }

    public static void AddSubEventListener(SubEventCode code, EventDelegate callback)
    {
        if (callback == null)
        {
            Debug.LogError("Failed to add listener because the given callback is null!");
            return;
        }

        if (!SubEventHandlers.ContainsKey(code))
            SubEventHandlers.Add(code, new List<EventDelegate>());
        SubEventHandlers[code].Add(callback);
    }

    /// <summary>
    ///     移除不必要的监听
    /// </summary>
    /// <param name="code"></param>
    /// <param name="callback"></param>
    public static void RemoveResponseListener(OperationCode code, ResponseDelegate callback)
    {
        if (!OperationHandlers.ContainsKey(code))
            return;
        var list = OperationHandlers[code];
        // Compares method and target, not delegate identity, so a new delegate from the same
        // method on the same object removes the earlier one; only the first match is removed, so a
        // callback added twice must be removed twice.
        var listenerMarkedForRemoval = list.Find(x => x.Method == callback.Method && x.Target == callback.Target);
        if (listenerMarkedForRemoval == null) return;
        list.Remove(listenerMarkedForRemoval);
    }

    public static void RemoveEventListener(EventCode code, EventDelegate callback)
    {
        if (!EventHandlers.ContainsKey(code))
            return;
        var list = EventHandlers[code];
        var listenerMarkedForRemoval = list.Find(x => x.Method == callback.Method && x.Target == callback.Target);
        if (listenerMarkedForRemoval == null) return;
        list.Remove(listenerMarkedForRemoval);
    }

    public static void RemoveSubEventListener(SubEventCode code, EventDelegate callback)
    {
        if (!SubEventHandlers.ContainsKey(code))
            return;
        var list = SubEventHandlers[code];
        var listenerMarkedForRemoval = list.Find(x => x.Method == callback.Method && x.Target == callback.Target);
        if (listenerMarkedForRemoval == null) return;
        list.Remove(listenerMarkedForRemoval);
    }

    #endregion 监听/消息监听

    #region Message

    /// <summary>
    ///     发送OperationResponse 到各个 OperationResponse的观察者
    /// </summary>
    /// <param name="code"></param>
    /// <param name="response"></param>
    private static void SendResponseMessage(OperationCode code, OperationResponse response)
    {
        if (!OperationHandlers.ContainsKey(code)) return;
            
        // Iterates over a copy, so a callback can add or remove listeners for this code during
        // dispatch; an exception in one callback stops the rest from running.
        foreach (var callback in OperationHandlers[code].ToArray())
        {
            callback(response);
        }
    }

    private static void SendEventMessage(EventCode code, EventData eventData)
    {
        if (!EventHandlers.ContainsKey(code)) return;
      
            
        foreach (var callback in EventHandlers[code].ToArray())
            callback(eventData);
    }

    /// <summary>
    /// Called by OnSubEvent; being protected, subclasses can also raise a sub-event locally through
    /// it.
    /// </summary>
    protected static void SendEntityEventMessage(SubEventCode code, EventData data)
    {
        if (!SubEventHandlers.ContainsKey(code)) return;
        foreach (var callback in SubEventHandlers[code].ToArray())
            callback(data);
    }

    #endregion Message

    /// <summary>
    ///     发送自定义类请求
    /// </summary>
    /// <param name="route"></param>
    /// <param name="data"></param>
    /// <returns></returns>
    public static IEnumerator SendHttpPost(string route, string defaultErrorMessage, Dictionary<string, string> data, Action<string> callback)
    {
        // A coroutine, so nothing is sent until it is started with StartCoroutine. The URL is
        // JavaManager.ApiHost + "/api/" + route, so the route "orders" is posted to
        // ApiHost/api/orders.
        var responseText = "";
        var newData = new DiscuzRequestObject();
        newData.data = new DiscuzRequestObject.Data();
        newData.data.attributes = data;
        var byteArray = System.Text.Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(newData));
        var url = JavaManager.ApiHost + "/api/" + route;
        Debug.LogFormat("post url="+url);
        using (var request = new UnityWebRequest(url, "POST"))
        {
            //需要发送的byte存于UploadHandlerRaw，并将值赋予UnityWebRequest
            request.uploadHandler = new UploadHandlerRaw(byteArray);

            //下载buffer，用于接收服务器发送回来的信
            request.downloadHandler = new DownloadHandlerBuffer();

            //调用SetRequestHeader方法设置Content-Type
            request.SetRequestHeader("Content-Type", "application/json");

            //发送请求
            yield return request.SendWebRequest();
            // Runs once the request has finished; the using block disposes the request only after
            // PostRequest has read its body.
            PostRequest(request, defaultErrorMessage, callback, null);
        }
    }

    public static IEnumerator SendHttpGet(string route, string defaultErrorMessage, Action<string> callback)
    {
        // Unlike SendHttpPost, route is used here as the full URL, without ApiHost or the /api/
        // prefix.
        Debug.LogFormat("Get URL: " + route);
        using (var request = UnityWebRequest.Get(route))
        {
            //发送请求
            yield return request.SendWebRequest();
            PostRequest(request, defaultErrorMessage, callback, null);
        }
    }

    public static void PostRequest(UnityWebRequest webRequest, string defaultErrorMessage, Action<string> callback, System.Action<string> errorCallBack =null)
    {
        // On failure errorCallBack receives the body and an error message is still shown
        // afterwards, so both happen; on success only callback runs, with the body text.
        if (webRequest.isHttpError || webRequest.isNetworkError)
        {
            if (errorCallBack != null)
            {
                errorCallBack(webRequest.downloadHandler.text);
            }
            // A 422 body is read as per-field details; each detail is logged and shown as its own
            // message, and the generic error path below is skipped.
            if (webRequest.responseCode == 422)
            {
                var str = webRequest.downloadHandler.text;
                var settings = new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore,
                    MissingMemberHandling = MissingMemberHandling.Ignore,
                };
                var error = JsonConvert.DeserializeObject<Error422Response>(str, settings);
                 
                foreach (var error422 in error.errors)
                {
                    Debug.LogErrorFormat("code={0}", error422.code);

                    foreach (var errorDetail in error422.detail)
                    {
                        Debug.LogErrorFormat("detail={0}", errorDetail);
                        小提示视图.ShowMessage( errorDetail);
                    }
                }
                return;
            }
            // For other failures every error code is shown together, so codes a and b appear as
            // "a\nb"; if the body cannot be read as ErrorResponse, the fixed unknown-error text is
            // shown instead.
            var content = "";
            try
            {
                var error = JsonConvert.DeserializeObject<ErrorResponse>(webRequest.downloadHandler.text);
                foreach (var _error in error.errors)
                {
                    Debug.LogFormat("error=" + _error.code);
                    if (string.IsNullOrEmpty(content))
                        content = _error.code;
                    else
                        content = content + "\n" + _error.code;
                }
            }
            catch (Exception ex)
            {
                content = "未知错误";
                Debug.LogErrorFormat("未知错误:{0},{1},{2}", webRequest.url, webRequest.error, webRequest.responseCode);
            }

            小提示视图.ShowMessage(content);
        }
        else
        {
            if (callback != null) callback(webRequest.downloadHandler.text);
        }
    }

    /// <summary>
    /// Blocks the calling thread until the server answers. It adds a Bearer header only when token
    /// is non-empty, and returns true only for status 200, with content holding the body; otherwise
    /// content becomes an error code or the fixed failure text.
    /// </summary>
    public static bool SendGet(string url, out string content, string token = "")
    {
        var request = (HttpWebRequest) WebRequest.Create(url);
        request.Method = "GET";
        request.ContentType = "application/json";
        request.Accept = "application/json";
        if (!string.IsNullOrEmpty(token))
            request.Headers.Add("Authorization", "Bearer " + token);
        HttpWebResponse response;
        try
        {
            response = (HttpWebResponse) request.GetResponse();
        }
        catch (WebException e)
        {
            // Non-2xx replies throw WebException, and their response body is still read below. If
            // there is no response at all, the request failed with the fixed failure text.
            response = (HttpWebResponse) e.Response;
            if (response == null)
            {
                content = "HTTP请求失败";
                return false;
            }
        }

        var streamResponse = response.GetResponseStream();
        content = string.Empty;
        using (var streamRead = new StreamReader(streamResponse, System.Text.Encoding.UTF8))
        {
            content = streamRead.ReadToEnd();
        }

        streamResponse.Close();
        // Only 200 counts as success; 201 or 204 fall through to error parsing and return false.
        if (response.StatusCode == HttpStatusCode.OK)
        {
            return true;
        }

        try
        {
            var error = JsonConvert.DeserializeObject<HttpErrorResponse>(content);
            // When there are several errors, only the last code is kept in content.
            foreach (var _error in error.errors)
                content = _error.code;
        }
        catch (Exception ex)
        {
            content = "HTTP请求失败";
        }

        return false;
    }
}
