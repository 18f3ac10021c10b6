// Stand-in for UnityEngine.Networking.UnityWebRequest (+ DownloadHandler, UploadHandler, WWWForm): sends through System.Net.Http.HttpClient (file:// URLs read the file); the operation completes on the main thread's frame loop.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        public const string kHttpVerbGET = "GET", kHttpVerbPOST = "POST", kHttpVerbPUT = "PUT", kHttpVerbDELETE = "DELETE";
        static readonly HttpClient client = new HttpClient();

        public string url;
        public string method;
        public DownloadHandler downloadHandler;
        public UploadHandler uploadHandler;
        public int timeout;
        public long responseCode { get; private set; }
        public Result result { get; private set; }
        public string error { get; private set; }
        public bool isDone { get; private set; }
        public float downloadProgress { get; private set; }
        public float uploadProgress { get; private set; }
        readonly Dictionary<string, string> requestHeaders = new Dictionary<string, string>();
        readonly Dictionary<string, string> responseHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        readonly CancellationTokenSource cancel = new CancellationTokenSource();

        public UnityWebRequest(string url = null, string method = kHttpVerbGET, DownloadHandler downloadHandler = null, UploadHandler uploadHandler = null)
        {
            this.url = url;
            this.method = method;
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer()); }

        public static UnityWebRequest Delete(string uri) { return new UnityWebRequest(uri, kHttpVerbDELETE); }

        public static UnityWebRequest Put(string uri, byte[] bodyData) { return new UnityWebRequest(uri, kHttpVerbPUT, new DownloadHandlerBuffer(), new UploadHandlerRaw(bodyData)); }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            UnityWebRequest request = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(formData.data));
            request.uploadHandler.contentType = formData.headers["Content-Type"];
            return request;
        }

        public static UnityWebRequest Post(string uri, string postData, string contentType)
        {
            UnityWebRequest request = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(Encoding.UTF8.GetBytes(postData)));
            request.uploadHandler.contentType = contentType;
            return request;
        }

        public void SetRequestHeader(string name, string value) { requestHeaders[name] = value; }

        public string GetResponseHeader(string name) { return responseHeaders.TryGetValue(name, out string value) ? value : null; }

        /// <summary>
        /// Spaces come out as %20 here, while Unity's EscapeURL writes them as +.
        /// </summary>
        public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }

        /// <summary>
        /// A second call on the same request starts a second send here; Unity throws
        /// InvalidOperationException once a request has been sent.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            UnityWebRequestAsyncOperation op = new UnityWebRequestAsyncOperation { webRequest = this, m_DoneFrame = int.MaxValue };
            StandIn.Engine.s.asyncOps.Add(op);
            Task.Run(async () =>
            {
                await Run();
                isDone = true;
                Thread.MemoryBarrier();
                op.m_DoneFrame = 0;
            });
            return op;
        }

        async Task Run()
        {
            try
            {
                Uri uri = new Uri(url);
                if (uri.IsFile)
                {
                    Finish(200, File.ReadAllBytes(uri.LocalPath));
                    return;
                }
                using (HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(method), uri))
                {
                    if (uploadHandler != null)
                    {
                        message.Content = new ByteArrayContent(uploadHandler.data ?? new byte[0]);
                        if (uploadHandler.contentType != null) message.Content.Headers.TryAddWithoutValidation("Content-Type", uploadHandler.contentType);
                    }
                    foreach (KeyValuePair<string, string> h in requestHeaders)
                    {
                        if (!message.Headers.TryAddWithoutValidation(h.Key, h.Value)) message.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                    using (CancellationTokenSource timer = CancellationTokenSource.CreateLinkedTokenSource(cancel.Token))
                    {
                        if (timeout > 0) timer.CancelAfter(TimeSpan.FromSeconds(timeout));
                        uploadProgress = 1f;
                        using (HttpResponseMessage reply = await client.SendAsync(message, timer.Token))
                        {
                            foreach (var h in reply.Headers) responseHeaders[h.Key] = string.Join(", ", h.Value);
                            foreach (var h in reply.Content.Headers) responseHeaders[h.Key] = string.Join(", ", h.Value);
                            Finish((long)reply.StatusCode, await reply.Content.ReadAsByteArrayAsync());
                        }
                    }
                }
            }
            catch (Exception e)
            {
                error = e is OperationCanceledException ? (cancel.IsCancellationRequested ? "Request aborted" : "Request timeout") : e.Message;
                result = Result.ConnectionError;
            }
        }

        void Finish(long code, byte[] body)
        {
            responseCode = code;
            downloadProgress = 1f;
            if (downloadHandler != null) downloadHandler.data = body;
            bool ok = code < 400;
            result = ok ? Result.Success : Result.ProtocolError;
            error = ok ? null : "HTTP/1.1 " + code;
        }

        public void Abort() { cancel.Cancel(); }

        /// <summary>
        /// Only the cancel source is released here; Unity's Dispose also disposes the download and
        /// upload handlers unless told not to.
        /// </summary>
        public void Dispose() { cancel.Dispose(); }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class DownloadHandler
    {
        public byte[] data { get; internal set; }
        public string text => data == null ? null : Encoding.UTF8.GetString(data);
        public bool isDone => data != null;
    }

    public class DownloadHandlerBuffer : DownloadHandler
    {
    }

    public class UploadHandler
    {
        public byte[] data { get; protected set; }
        public string contentType { get; set; }
    }

    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }
}

namespace UnityEngine
{
    /// <summary>Form fields for UnityWebRequest.Post: url-encoded, or multipart once binary data is added.</summary>
    public class WWWForm
    {
        readonly List<(string name, string text, byte[] binary, string fileName, string mimeType)> fields = new List<(string, string, byte[], string, string)>();

        HttpContent built;

        public void AddField(string fieldName, string value) { fields.Add((fieldName, value, null, null, null)); built = null; }

        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
        {
            fields.Add((fieldName, null, contents, fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream"));
            built = null;
        }

        /// <summary>Built once per set of fields, so data and headers share one multipart boundary.</summary>
        HttpContent Build()
        {
            return built ?? (built = BuildContent());
        }

        HttpContent BuildContent()
        {
            if (!fields.Exists(f => f.binary != null))
            {
                List<KeyValuePair<string, string>> pairs = new List<KeyValuePair<string, string>>();
                foreach (var f in fields) pairs.Add(new KeyValuePair<string, string>(f.name, f.text));
                return new FormUrlEncodedContent(pairs);
            }
            MultipartFormDataContent form = new MultipartFormDataContent();
            foreach (var f in fields)
            {
                if (f.binary == null) { form.Add(new StringContent(f.text ?? ""), f.name); continue; }
                ByteArrayContent file = new ByteArrayContent(f.binary);
                file.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(f.mimeType);
                form.Add(file, f.name, f.fileName);
            }
            return form;
        }

        public byte[] data => Build().ReadAsByteArrayAsync().Result;

        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", Build().Headers.ContentType.ToString() } }; }
        }
    }
}
