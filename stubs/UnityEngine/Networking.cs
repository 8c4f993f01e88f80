// Stand-in for UnityEngine.Networking (UnityWebRequest, DownloadHandler): real HTTP requests through HttpClient.
using System;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        internal byte[] bytes;
        public string text => bytes == null ? "" : Encoding.UTF8.GetString(bytes);
        public void Dispose() { }
    }
    public class DownloadHandlerBuffer : DownloadHandler { }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
        public override bool isDone => webRequest.isDone;
        /// <summary>
        /// Progress here jumps from 0 to 1, unlike Unity, which reports fractions while the request
        /// is still running.
        /// </summary>
        public override float progress => webRequest.isDone ? 1f : 0f;
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }
        static readonly HttpClient client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };
        Task task;
        CancellationTokenSource cts;
        readonly string url, method;
        public DownloadHandler downloadHandler;
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public Result result { get; private set; }
        // Unity's frames take real time, so an answer from this machine arrives within a frame or two; simulated frames
        // take none, so a pending request is given up to half a second of real time when it is checked.
        public bool isDone => task != null && (task.IsCompleted || task.Wait(500));
        public bool isNetworkError => result == Result.ConnectionError;
        public bool isHttpError => result == Result.ProtocolError;

        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() };

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (task != null) throw new InvalidOperationException("UnityWebRequest has already been sent; its field cannot be altered");
            // Each request here is cancelled after 10 seconds and reported as "Request timeout",
            // unlike Unity, where the default timeout of 0 means no limit.
            cts = new CancellationTokenSource(TimeSpan.FromSeconds(10));
            task = Run(cts.Token);
            return new UnityWebRequestAsyncOperation { webRequest = this };
        }
        [Obsolete("Use SendWebRequest.")]
        public UnityWebRequestAsyncOperation Send() => SendWebRequest();

        async Task Run(CancellationToken token)
        {
            try
            {
                using (var resp = await client.SendAsync(new HttpRequestMessage(new HttpMethod(method), url), token).ConfigureAwait(false))
                {
                    var body = await resp.Content.ReadAsByteArrayAsync(token).ConfigureAwait(false);
                    if (downloadHandler != null) downloadHandler.bytes = body;
                    responseCode = (long)resp.StatusCode;
                    if (responseCode >= 400) { error = "HTTP/" + resp.Version.ToString(2) + " " + responseCode + " " + resp.ReasonPhrase; result = Result.ProtocolError; }
                    else result = Result.Success;
                }
            }
            catch (OperationCanceledException) { Fail(aborted ? "Request aborted" : "Request timeout"); }
            catch (HttpRequestException e) when (e.InnerException is SocketException se && se.SocketErrorCode == SocketError.HostNotFound) { Fail("Cannot resolve destination host"); }
            catch (HttpRequestException) { Fail("Cannot connect to destination host"); }
            catch (Exception) { Fail("Malformed URL"); }
        }
        void Fail(string message) { error = message; result = Result.ConnectionError; responseCode = 0; }

        bool aborted;
        public void Dispose() { if (task != null && !task.IsCompleted) { aborted = true; cts.Cancel(); } downloadHandler?.Dispose(); }
    }
}
