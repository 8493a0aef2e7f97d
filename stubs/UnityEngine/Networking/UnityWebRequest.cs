// Stand-in for the Unity engine: UnityEngine.Networking.UnityWebRequest over System.Net.Http.
// SendWebRequest runs the request on a thread-pool task; its operation is done when the response
// (or a failure) is in, and the request's results are set before that. Getting no response at
// all (no connection, unknown host, no answer within 30 s) sets isNetworkError and error; a
// response with status 400 or more sets isHttpError and error "HTTP/1.1 <code> <reason>".
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        private readonly CancellationTokenSource cancel = new CancellationTokenSource();
        private UnityWebRequestAsyncOperation operation;
        private volatile string errorText;
        private volatile int status;
        private volatile bool networkError;

        public UnityWebRequest(string url)
        {
            this.url = url;
        }

        /// <summary>A GET request whose body goes to a DownloadHandlerBuffer.</summary>
        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri) { downloadHandler = new DownloadHandlerBuffer() };
        }

        public string url { get; set; }

        public string method { get; set; } = "GET";

        public UploadHandler uploadHandler { get; set; }

        public DownloadHandler downloadHandler { get; set; }

        public long responseCode => status;

        public bool isNetworkError => networkError;

        public bool isHttpError => !networkError && responseCode >= 400;

        /// <summary>Why the request failed; null when it did not.</summary>
        public string error => errorText;

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (operation != null)
            {
                throw new InvalidOperationException("UnityWebRequest has already been sent; its field cannot be altered");
            }
            operation = new UnityWebRequestAsyncOperation();
            Task.Run(Run);
            return operation;
        }

        private HttpRequestMessage BuildMessage()
        {
            var message = new HttpRequestMessage(new HttpMethod(method), url);
            if (uploadHandler != null && uploadHandler.data != null)
            {
                message.Content = new ByteArrayContent(uploadHandler.data);
                // Unity's content type for a raw upload when the request sets none.
                message.Content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
            }
            return message;
        }

        private async Task Run()
        {
            HttpRequestMessage message = null;
            try
            {
                message = BuildMessage();
                using (HttpResponseMessage response = await client.SendAsync(message, cancel.Token).ConfigureAwait(false))
                {
                    byte[] body = await response.Content.ReadAsByteArrayAsync(cancel.Token).ConfigureAwait(false);
                    int code = (int)response.StatusCode;
                    status = code;
                    if (code >= 400)
                    {
                        errorText = "HTTP/" + response.Version.ToString(2) + " " + code + " " + response.ReasonPhrase;
                    }
                    downloadHandler?.Receive(body);
                }
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException || e is OperationCanceledException)
            {
                networkError = true;
                if (cancel.IsCancellationRequested)
                {
                    errorText = "Request aborted";
                }
                else if (e is HttpRequestException h)
                {
                    errorText = h.InnerException is SocketException s && s.SocketErrorCode == SocketError.HostNotFound
                        ? "Cannot resolve destination host"
                        : "Cannot connect to destination host";
                }
                else
                {
                    errorText = "Request timeout";
                }
            }
            catch (Exception e) when (e is UriFormatException || e is InvalidOperationException || e is FormatException)
            {
                networkError = true;
                errorText = "Malformed URL";
            }
            finally
            {
                message?.Dispose();
                operation.Complete();
            }
        }

        public void Dispose()
        {
            cancel.Cancel();
        }
    }
}
