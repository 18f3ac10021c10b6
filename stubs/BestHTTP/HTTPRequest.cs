// Stand-in for BestHTTP's HTTPRequest: sends through System.Net.Http.HttpClient on a worker thread; progress and the finished callback are delivered on the main thread each frame, as BestHTTP does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using BestHTTP.Forms;

namespace BestHTTP
{
    public enum HTTPMethods { Get, Head, Post, Put, Delete, Patch }

    /// <summary>
    /// Only Queued, Processing, Finished and Error are ever set in this stub, since it has no Abort
    /// and no timeouts; BestHTTP's HTTPRequestStates also has ConnectionTimedOut and TimedOut.
    /// </summary>
    public enum HTTPRequestStates { Initial, Queued, Processing, Finished, Error, Aborted }

    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);
    public delegate void OnDownloadProgressDelegate(HTTPRequest originalRequest, long downloaded, long downloadLength);
    public delegate void OnUploadProgressDelegate(HTTPRequest originalRequest, long uploaded, long uploadLength);

    public class HTTPRequest
    {
        static readonly HttpClient client = new HttpClient();

        public Uri Uri { get; }
        public HTTPMethods MethodType { get; }
        public OnRequestFinishedDelegate Callback { get; set; }
        public OnDownloadProgressDelegate OnProgress;
        public OnUploadProgressDelegate OnUploadProgress;
        public HTTPFormUsage FormUsage = HTTPFormUsage.Automatic;
        public HTTPRequestStates State { get; private set; }
        public HTTPResponse Response { get; private set; }
        public Exception Exception { get; private set; }
        readonly List<HTTPFieldData> fields = new List<HTTPFieldData>();

        public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
        {
            Uri = uri;
            MethodType = methodType;
            Callback = callback;
        }

        public void AddField(string fieldName, string value)
        {
            fields.Add(new HTTPFieldData { Name = fieldName, Text = value });
        }

        public void AddBinaryData(string fieldName, byte[] content, string fileName = null, string mimeType = null)
        {
            fields.Add(new HTTPFieldData { Name = fieldName, Binary = content, FileName = fileName ?? fieldName + ".dat", MimeType = mimeType ?? "application/octet-stream" });
        }

        public List<HTTPFieldData> GetFormFields() { return fields; }

        /// <summary>
        /// BestHTTP hands the request to HTTPManager, which queues it under its per-server
        /// connection limit; this stub starts every request at once on the thread pool, through one
        /// shared HttpClient.
        /// </summary>
        public HTTPRequest Send()
        {
            State = HTTPRequestStates.Queued;
            HTTPUpdateDelegator.CheckInstance();
            // BestHTTP makes no such call; this stub calls
            // GameServices.GameServiceServer.EnsureFor with the Uri before each send.
            GameServices.GameServiceServer.EnsureFor(Uri);
            Task.Run(Run);
            return this;
        }

        async Task Run()
        {
            try
            {
                // Only the method, Uri and form body are sent: this stub has no request headers,
                // cookies or timeout, all of which BestHTTP's HTTPRequest supports.
                using (HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(MethodType.ToString().ToUpperInvariant()), Uri))
                {
                    message.Content = BuildContent();
                    State = HTTPRequestStates.Processing;
                    using (HttpResponseMessage reply = await client.SendAsync(message, HttpCompletionOption.ResponseHeadersRead))
                    {
                        long length = reply.Content.Headers.ContentLength ?? -1;
                        MemoryStream data = new MemoryStream();
                        using (Stream stream = await reply.Content.ReadAsStreamAsync())
                        {
                            byte[] buffer = new byte[64 * 1024];
                            int read;
                            while ((read = await stream.ReadAsync(buffer, 0, buffer.Length)) > 0)
                            {
                                data.Write(buffer, 0, read);
                                long downloaded = data.Length;
                                HTTPUpdateDelegator.Post(() => OnProgress?.Invoke(this, downloaded, length < 0 ? downloaded : length));
                            }
                        }
                        Response = new HTTPResponse((int)reply.StatusCode, reply.ReasonPhrase ?? "", data.ToArray());
                    }
                }
                HTTPUpdateDelegator.Post(() => Finish(HTTPRequestStates.Finished));
            }
            catch (Exception e)
            {
                Exception = e;
                HTTPUpdateDelegator.Post(() => Finish(HTTPRequestStates.Error));
            }
        }

        void Finish(HTTPRequestStates state)
        {
            State = state;
            // As in BestHTTP, a request that fails without a reply calls back with a null response.
            Callback?.Invoke(this, state == HTTPRequestStates.Finished ? Response : null);
        }

        HttpContent BuildContent()
        {
            if (fields.Count == 0) return null;
            bool multipart = FormUsage == HTTPFormUsage.Multipart || (FormUsage == HTTPFormUsage.Automatic && fields.Exists(f => f.Binary != null));
            HttpContent content;
            if (multipart)
            {
                MultipartFormDataContent form = new MultipartFormDataContent();
                foreach (HTTPFieldData field in fields)
                {
                    if (field.Binary == null) { form.Add(new StringContent(field.Text ?? ""), field.Name); continue; }
                    ByteArrayContent file = new ByteArrayContent(field.Binary);
                    file.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(field.MimeType);
                    form.Add(file, field.Name, field.FileName);
                }
                content = form;
            }
            else
            {
                List<KeyValuePair<string, string>> pairs = new List<KeyValuePair<string, string>>();
                foreach (HTTPFieldData field in fields) pairs.Add(new KeyValuePair<string, string>(field.Name, field.Text ?? ""));
                content = new FormUrlEncodedContent(pairs);
            }
            return new ProgressContent(this, content.ReadAsByteArrayAsync().Result, content.Headers);
        }

        /// <summary>The body, written in chunks so upload progress can be reported.</summary>
        class ProgressContent : HttpContent
        {
            readonly HTTPRequest request;
            readonly byte[] body;

            public ProgressContent(HTTPRequest request, byte[] body, System.Net.Http.Headers.HttpContentHeaders headers)
            {
                this.request = request;
                this.body = body;
                Headers.ContentType = headers.ContentType;
            }

            protected override async Task SerializeToStreamAsync(Stream stream, System.Net.TransportContext context)
            {
                const int chunk = 64 * 1024;
                for (int offset = 0; offset < body.Length; offset += chunk)
                {
                    int count = Math.Min(chunk, body.Length - offset);
                    await stream.WriteAsync(body, offset, count);
                    long uploaded = offset + count;
                    HTTPUpdateDelegator.Post(() => request.OnUploadProgress?.Invoke(request, uploaded, body.Length));
                }
            }

            protected override bool TryComputeLength(out long length)
            {
                length = body.Length;
                return true;
            }
        }
    }
}
