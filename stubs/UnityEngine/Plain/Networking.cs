// Stand-in for Unity's UnityEngine.Networking (UnityWebRequest and its handlers): real HTTP over HttpClient, awaited when sent and finished on the game's thread.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    /// <summary>
    /// An HTTP request. SendWebRequest starts it in the background; the answer is taken in on the
    /// game's thread the first time isDone is read after it has come (a coroutine waiting on the
    /// returned operation reads it every frame). A connection failure gives a ConnectionError
    /// (isNetworkError) with the failure's text; a status of 400 or more gives a ProtocolError
    /// (isHttpError) with the status line as error. The body is kept in either case.
    /// </summary>
    public class UnityWebRequest : IDisposable
    {
        public enum Result
        {
            InProgress,
            Success,
            ConnectionError,
            ProtocolError,
            DataProcessingError
        }

        private static readonly HttpClient s_client = new HttpClient();

        private readonly List<KeyValuePair<string, string>> _headers = new List<KeyValuePair<string, string>>();
        private Task<Outcome> _sending;
        private CancellationTokenSource _cancel;
        private UnityWebRequestAsyncOperation _operation;
        private bool _finished;

        public UnityWebRequest()
        {
        }

        public UnityWebRequest(string url)
        {
            this.url = url;
        }

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public string url { get; set; }

        public string method { get; set; } = "GET";

        public DownloadHandler downloadHandler { get; set; }

        public UploadHandler uploadHandler { get; set; }

        /// <summary>The HTTP status (0 until an answer came, and after a connection failure).</summary>
        public long responseCode { get; private set; }

        /// <summary>What went wrong (null while all is well).</summary>
        public string error { get; private set; }

        public Result result { get; private set; } = Result.InProgress;

        public bool isDone
        {
            get
            {
                Poll();
                return _finished;
            }
        }

        public bool isNetworkError
        {
            get { return isDone && (result == Result.ConnectionError || result == Result.DataProcessingError); }
        }

        public bool isHttpError
        {
            get { return isDone && result == Result.ProtocolError; }
        }

        public void SetRequestHeader(string name, string value)
        {
            if (_sending != null)
            {
                throw new InvalidOperationException("Request headers cannot be set once the request is sent.");
            }
            _headers.RemoveAll(h => string.Equals(h.Key, name, StringComparison.OrdinalIgnoreCase));
            _headers.Add(new KeyValuePair<string, string>(name, value));
        }

        /// <summary>Starts the request; the operation is done when the answer (or the failure) is in.</summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (_sending != null)
            {
                throw new InvalidOperationException("A UnityWebRequest can be sent only once.");
            }
            _operation = new UnityWebRequestAsyncOperation(this);
            _cancel = new CancellationTokenSource();
            string requestUrl = url;
            string requestMethod = string.IsNullOrEmpty(method) ? "GET" : method;
            byte[] body = uploadHandler?.data;
            string uploadType = uploadHandler?.contentType;
            KeyValuePair<string, string>[] headers = _headers.ToArray();
            CancellationToken token = _cancel.Token;
            _sending = Task.Run(() => Send(requestUrl, requestMethod, body, uploadType, headers, token));
            // The runner's frames run faster than real time, so the answer is awaited here: requests
            // reach the server in the order the game sends them, and each is done on the next frame.
            ((IAsyncResult)_sending).AsyncWaitHandle.WaitOne();
            return _operation;
        }

        /// <summary>Cancels a request still running; its answer is then never taken in.</summary>
        public void Dispose()
        {
            if (_cancel != null && !_finished)
            {
                _cancel.Cancel();
            }
        }

        /// <summary>Takes the answer in if it has come (on the game's thread).</summary>
        internal void Poll()
        {
            if (_finished || _sending == null || !_sending.IsCompleted)
            {
                return;
            }
            Outcome outcome = _sending.Result;
            _finished = true;
            if (outcome.failure != null)
            {
                result = Result.ConnectionError;
                error = outcome.failure;
            }
            else
            {
                responseCode = outcome.status;
                downloadHandler?.Receive(outcome.body);
                if (outcome.status >= 400)
                {
                    result = Result.ProtocolError;
                    error = outcome.statusLine;
                }
                else
                {
                    result = Result.Success;
                }
            }
            _operation.SetDone();
        }

        private sealed class Outcome
        {
            public long status;
            public string statusLine;
            public byte[] body;
            public string failure;
        }

        private static async Task<Outcome> Send(string url, string method, byte[] body, string uploadType,
            KeyValuePair<string, string>[] headers, CancellationToken token)
        {
            try
            {
                using (HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(method), url))
                {
                    string contentType = uploadType;
                    foreach (KeyValuePair<string, string> h in headers)
                    {
                        if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
                        {
                            contentType = h.Value;
                        }
                        else
                        {
                            message.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        }
                    }
                    if (body != null)
                    {
                        message.Content = new ByteArrayContent(body);
                        message.Content.Headers.ContentType =
                            MediaTypeHeaderValue.Parse(string.IsNullOrEmpty(contentType) ? "application/octet-stream" : contentType);
                    }
                    using (HttpResponseMessage response = await s_client.SendAsync(message, token).ConfigureAwait(false))
                    {
                        byte[] received = await response.Content.ReadAsByteArrayAsync(token).ConfigureAwait(false);
                        int code = (int)response.StatusCode;
                        return new Outcome
                        {
                            status = code,
                            statusLine = "HTTP/" + response.Version + " " + code + " " + response.ReasonPhrase,
                            body = received
                        };
                    }
                }
            }
            catch (OperationCanceledException) when (token.IsCancellationRequested)
            {
                return new Outcome { failure = "Request aborted" };
            }
            catch (OperationCanceledException)
            {
                return new Outcome { failure = "Request timeout" };
            }
            catch (Exception e)
            {
                return new Outcome { failure = Describe(e) };
            }
        }

        /// <summary>The failure's own text, with the cause's when it adds something.</summary>
        private static string Describe(Exception e)
        {
            string text = e.Message;
            Exception inner = e.InnerException;
            if (inner != null && !string.IsNullOrEmpty(inner.Message) && !text.Contains(inner.Message))
            {
                text += " (" + inner.Message + ")";
            }
            return text;
        }
    }

    /// <summary>What SendWebRequest returns: done when its request is.</summary>
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation(UnityWebRequest request)
        {
            webRequest = request;
        }

        public UnityWebRequest webRequest { get; }

        public override bool isDone
        {
            get
            {
                webRequest.Poll();
                return base.isDone;
            }
        }
    }

    /// <summary>Receives a response body.</summary>
    public abstract class DownloadHandler : IDisposable
    {
        private byte[] _data;

        /// <summary>The body received (empty until it came).</summary>
        public byte[] data
        {
            get { return _data ?? new byte[0]; }
        }

        /// <summary>The body read as UTF-8.</summary>
        public string text
        {
            get { return Encoding.UTF8.GetString(data); }
        }

        internal void Receive(byte[] body)
        {
            _data = body;
        }

        public void Dispose()
        {
        }
    }

    /// <summary>Keeps the body in memory.</summary>
    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
    }

    /// <summary>Receives an asset bundle. No bundle format can be read here.</summary>
    public sealed class DownloadHandlerAssetBundle : DownloadHandler
    {
        /// <summary>The bundle a finished request received: always null, as no bundle can be read here.</summary>
        public static AssetBundle GetContent(UnityWebRequest www)
        {
            return null;
        }
    }

    /// <summary>Asset bundle requests.</summary>
    public static class UnityWebRequestAssetBundle
    {
        /// <summary>A GET request whose body is received as an asset bundle.</summary>
        public static UnityWebRequest GetAssetBundle(string uri)
        {
            return new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerAssetBundle() };
        }
    }

    /// <summary>Gives the request body.</summary>
    public abstract class UploadHandler : IDisposable
    {
        public byte[] data { get; protected set; }

        /// <summary>The body's media type, used when no Content-Type header is set.</summary>
        public string contentType { get; set; }

        public void Dispose()
        {
        }
    }

    /// <summary>Sends the bytes given.</summary>
    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            this.data = data;
        }
    }
}
