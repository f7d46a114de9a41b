// Stand-in for UnityEngine's web requests: UnityEngine.Networking (UnityWebRequest, its upload and
// download handlers, UnityWebRequestAsyncOperation) and the legacy UnityEngine.WWW. Requests really
// go over HTTP through one shared System.Net.Http.HttpClient, on a background task; a coroutine that
// yields the request resumes once the exchange has finished and every result field is set.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        /// <summary>
        /// Every request sent through this shared client stops after 60 seconds and reports
        /// "Request timeout", unlike Unity, where a UnityWebRequest's timeout defaults to 0 and it
        /// waits with no limit.
        /// </summary>
        static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
        static readonly List<Task> s_Pending = new List<Task>();

        readonly string m_Url;
        readonly string m_Method;
        readonly List<KeyValuePair<string, string>> m_Headers = new List<KeyValuePair<string, string>>();
        readonly CancellationTokenSource m_Abort = new CancellationTokenSource();
        UnityWebRequestAsyncOperation m_Operation;
        volatile bool m_Done;

        // Written by the background task before m_Done turns true, read after it.
        long m_ResponseCode;
        string m_Error;
        bool m_IsNetworkError;
        bool m_IsHttpError;
        internal string m_ReasonPhrase;

        UnityWebRequest(string url, string method)
        {
            m_Url = url;
            m_Method = method;
        }

        public static UnityWebRequest Get(string uri)
        {
            UnityWebRequest request = new UnityWebRequest(uri, "GET");
            request.downloadHandler = new DownloadHandlerBuffer();
            return request;
        }

        // As in Unity, the data is sent URL-encoded as a form; callers that send JSON replace the
        // upload handler.
        public static UnityWebRequest Post(string uri, string postData)
        {
            UnityWebRequest request = new UnityWebRequest(uri, "POST");
            byte[] payload = string.IsNullOrEmpty(postData) ? null : Encoding.UTF8.GetBytes(WebUtility.UrlEncode(postData));
            request.uploadHandler = new UploadHandlerRaw(payload);
            request.uploadHandler.contentType = "application/x-www-form-urlencoded";
            request.downloadHandler = new DownloadHandlerBuffer();
            return request;
        }

        // As in Unity, a DELETE request has no handlers.
        public static UnityWebRequest Delete(string uri)
        {
            return new UnityWebRequest(uri, "DELETE");
        }

        public DownloadHandler downloadHandler { get; set; }

        public UploadHandler uploadHandler { get; set; }

        public long responseCode { get { return m_ResponseCode; } }

        public string error { get { return m_Error; } }

        public bool isNetworkError { get { return m_IsNetworkError; } }

        public bool isHttpError { get { return m_IsHttpError; } }

        internal bool IsDone { get { return m_Done; } }

        public void SetRequestHeader(string name, string value)
        {
            m_Headers.Add(new KeyValuePair<string, string>(name, value));
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (m_Operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent; its field cannot be altered");
            m_Operation = new UnityWebRequestAsyncOperation(this);
            Task task = Task.Run(Exchange);
            lock (s_Pending) s_Pending.Add(task);
            task.ContinueWith(t => { lock (s_Pending) s_Pending.Remove(t); });
            return m_Operation;
        }

        // Stand-in only: blocks until every request sent so far has finished (or the timeout has
        // passed, returning false), so a host running frames in simulated time can let the network
        // catch up.
        public static bool WaitForPending(int millisecondsTimeout)
        {
            Task[] pending;
            lock (s_Pending) pending = s_Pending.ToArray();
            return pending.Length == 0 || Task.WaitAll(pending, millisecondsTimeout);
        }

        async Task Exchange()
        {
            try
            {
                Uri uri;
                if (!Uri.TryCreate(m_Url, UriKind.Absolute, out uri))
                {
                    Fail("Malformed URL");
                    return;
                }
                if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps)
                {
                    Fail("Unsupported Protocol");
                    return;
                }

                using (HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(m_Method), uri))
                {
                    string contentType = null;
                    foreach (KeyValuePair<string, string> header in m_Headers)
                    {
                        if (string.Equals(header.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) contentType = header.Value;
                        else message.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    }

                    UploadHandler upload = uploadHandler;
                    if (upload != null)
                    {
                        message.Content = new ByteArrayContent(upload.m_Data ?? Array.Empty<byte>());
                        message.Content.Headers.TryAddWithoutValidation("Content-Type", contentType ?? upload.contentType ?? "application/octet-stream");
                    }

                    using (HttpResponseMessage response = await s_Client.SendAsync(message, m_Abort.Token).ConfigureAwait(false))
                    {
                        byte[] body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                        DownloadHandler download = downloadHandler;
                        if (download != null) download.m_Data = body;

                        m_ResponseCode = (long)response.StatusCode;
                        m_ReasonPhrase = response.ReasonPhrase ?? string.Empty;
                        if (m_ResponseCode >= 400)
                        {
                            m_IsHttpError = true;
                            m_Error = "HTTP/1.1 " + m_ResponseCode + " " + m_ReasonPhrase;
                        }
                    }
                }
            }
            catch (OperationCanceledException)
            {
                Fail(m_Abort.IsCancellationRequested ? "Request aborted" : "Request timeout");
            }
            catch (HttpRequestException e)
            {
                SocketException socket = e.InnerException as SocketException;
                bool unresolved = socket != null && (socket.SocketErrorCode == SocketError.HostNotFound
                    || socket.SocketErrorCode == SocketError.NoData || socket.SocketErrorCode == SocketError.TryAgain);
                Fail(unresolved ? "Cannot resolve destination host" : "Cannot connect to destination host");
            }
            catch (Exception e)
            {
                Fail("Unknown Error: " + e.Message);
            }
            finally
            {
                m_Done = true;
            }
        }

        void Fail(string message)
        {
            m_ResponseCode = 0;
            m_IsNetworkError = true;
            m_Error = message;
        }

        // Aborts a request still in flight.
        public void Dispose()
        {
            if (!m_Done) m_Abort.Cancel();
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        readonly UnityWebRequest m_Request;

        internal UnityWebRequestAsyncOperation(UnityWebRequest request) { m_Request = request; }

        public override bool isDone { get { return m_Request.IsDone; } }

        /// <summary>
        /// Progress jumps from 0 straight to 1 when the exchange finishes in this stub, unlike
        /// Unity, where a web request's progress also reports the fractions in between while the
        /// transfer runs.
        /// </summary>
        public override float progress { get { return m_Request.IsDone ? 1f : 0f; } }
    }

    public class DownloadHandler : IDisposable
    {
        internal byte[] m_Data;

        internal DownloadHandler() { }

        public byte[] data { get { return m_Data; } }

        // The body as UTF-8 (a leading byte-order mark dropped); empty before any data arrived.
        public string text
        {
            get
            {
                byte[] d = m_Data;
                if (d == null || d.Length == 0) return string.Empty;
                int skip = d.Length >= 3 && d[0] == 0xEF && d[1] == 0xBB && d[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(d, skip, d.Length - skip);
            }
        }

        public void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
        public DownloadHandlerBuffer() { }
    }

    public class UploadHandler : IDisposable
    {
        internal byte[] m_Data;

        internal UploadHandler() { }

        public string contentType { get; set; } = "application/octet-stream";

        public void Dispose() { }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { m_Data = data; }
    }
}

namespace UnityEngine
{
    // Legacy web access, built on UnityWebRequest as in Unity; yielded in a coroutine, it resumes it
    // once the download has finished.
    public class WWW : CustomYieldInstruction
    {
        readonly UnityWebRequest m_Request;

        public WWW(string url)
        {
            m_Request = UnityWebRequest.Get(url);
            m_Request.SendWebRequest();
        }

        public override bool keepWaiting { get { return !m_Request.IsDone; } }

        public bool isDone { get { return m_Request.IsDone; } }

        // Null while downloading and on success; the network error, or "<code> <reason>" for an
        // HTTP error.
        public string error
        {
            get
            {
                if (!m_Request.IsDone) return null;
                if (m_Request.isNetworkError) return m_Request.error;
                if (m_Request.responseCode >= 400) return m_Request.responseCode + " " + m_Request.m_ReasonPhrase;
                return null;
            }
        }

        // Empty until the download finished, and after a network error.
        public string text
        {
            get
            {
                if (!m_Request.IsDone || m_Request.isNetworkError) return string.Empty;
                return m_Request.downloadHandler.text;
            }
        }

        public byte[] bytes
        {
            get
            {
                if (!m_Request.IsDone || m_Request.isNetworkError) return Array.Empty<byte>();
                return m_Request.downloadHandler.data ?? Array.Empty<byte>();
            }
        }

        // A new texture decoded from the bytes on each read; null after a network error.
        public Texture2D texture
        {
            get
            {
                if (!m_Request.IsDone) return new Texture2D(2, 2);
                if (m_Request.isNetworkError) return null;
                Texture2D tex = new Texture2D(2, 2);
                tex.LoadImage(bytes);
                return tex;
            }
        }
    }
}
