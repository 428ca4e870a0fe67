// Stand-in for Unity (UnityEngine.Networking): UnityWebRequest doing real HTTP through HttpClient, with hosts mapped to this machine by StandInSettings.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UploadHandler : IDisposable
    {
        public byte[] data { get; protected set; }
        public string contentType = "application/octet-stream";
        public void Dispose() { }
    }
    public sealed class UploadHandlerRaw : UploadHandler { public UploadHandlerRaw(byte[] data) => this.data = data; }

    public class DownloadHandler : IDisposable
    {
        public byte[] data { get; internal set; }
        public string text => data == null ? "" : System.Text.Encoding.UTF8.GetString(data);
        public void Dispose() { }
    }
    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal Task task;
        public UnityWebRequest webRequest { get; internal set; }
        /// <summary>
        /// The send runs on HttpClient outside any frame loop, so this can turn true at any moment,
        /// not only between frames as in Unity.
        /// </summary>
        public override bool isDone => task.IsCompleted;
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }
        static readonly HttpClient client = new HttpClient();
        readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        public string url, method;
        public UploadHandler uploadHandler;
        public DownloadHandler downloadHandler;
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public Result result { get; private set; }
        public bool isDone { get; private set; }
        public bool isNetworkError => result == Result.ConnectionError;
        public bool isHttpError => result == Result.ProtocolError;

        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() };
        public void SetRequestHeader(string name, string value) => headers[name] = value;

        /// <summary>
        /// Each call starts a new send here, while Unity refuses a second send of the same request.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest() =>
            new UnityWebRequestAsyncOperation { webRequest = this, task = Send() };

        async Task Send()
        {
            try
            {
                var uri = new Uri(url);
                var to = StandInSettings.Current.MapHost(uri.Host, uri.Port);
                if (to == null) { Fail(Result.ConnectionError, "Cannot resolve destination host"); return; }
                var msg = new HttpRequestMessage(new HttpMethod(method), "http://" + to + uri.PathAndQuery);
                if (uploadHandler?.data != null)
                {
                    msg.Content = new ByteArrayContent(uploadHandler.data);
                    msg.Content.Headers.TryAddWithoutValidation("Content-Type", uploadHandler.contentType);
                }
                foreach (var h in headers)
                    if (!msg.Headers.TryAddWithoutValidation(h.Key, h.Value) && msg.Content != null)
                    {
                        msg.Content.Headers.Remove(h.Key);
                        msg.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                using var resp = await client.SendAsync(msg);
                var body = await resp.Content.ReadAsByteArrayAsync();
                if (downloadHandler != null) downloadHandler.data = body;
                responseCode = (long)resp.StatusCode;
                if (responseCode >= 400) Fail(Result.ProtocolError, $"HTTP/1.1 {responseCode} {resp.ReasonPhrase}");
                else result = Result.Success;
            }
            catch (Exception)
            {
                Fail(Result.ConnectionError, "Cannot connect to destination host");
            }
            finally { isDone = true; }
        }

        void Fail(Result r, string message) { result = r; error = message; }
        public void Dispose() { }
    }
}
