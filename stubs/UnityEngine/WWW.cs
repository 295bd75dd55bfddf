// Stand-in for the Unity engine's WWW and WWWForm: real HTTP through one shared HttpClient. The
// request starts when the WWW is made (GET, or POST of the form's fields url-encoded); a
// coroutine that yields it resumes when it is done. Requests to a server go over one connection,
// so they reach it in the order the game made them.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString());
        }
    }

    public sealed class WWW
    {
        private static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { MaxConnectionsPerServer = 1 });
        internal static int inFlight;

        private readonly Task _request;
        private byte[] _bytes;
        private string _error;

        public WWW(string url)
        {
            _request = Send(url, null);
        }

        public WWW(string url, WWWForm form)
        {
            _request = Send(url, new FormUrlEncodedContent(form.fields));
        }

        public bool isDone { get { return _request.IsCompleted; } }

        // Null on success; the transport's message, or the status such as "404 Not Found".
        public string error { get { return isDone ? _error : null; } }

        public byte[] bytes { get { return isDone && _bytes != null ? _bytes : new byte[0]; } }

        public string text { get { return Encoding.UTF8.GetString(bytes); } }

        // No image decoding here: a downloaded picture is a blank texture.
        public Texture2D texture { get { return new Texture2D(8, 8); } }

        private async Task Send(string url, HttpContent content)
        {
            Interlocked.Increment(ref inFlight);
            try
            {
                using (HttpResponseMessage response = content == null
                    ? await client.GetAsync(url).ConfigureAwait(false)
                    : await client.PostAsync(url, content).ConfigureAwait(false))
                {
                    _bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode)
                        _error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                _error = e.Message;
            }
            finally
            {
                Interlocked.Decrement(ref inFlight);
            }
        }
    }
}
