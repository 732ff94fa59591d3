// Stand-in for Unity's engine (UnityEngine.WWW, UnityEngine.WWWForm): a real HTTP request (GET, or POST with a form), polled by the coroutine that yields it.
using System.Collections.Generic;
using System.Net.Http;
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
    }

    public class WWW : CustomYieldInstruction
    {
        static readonly HttpClient client = new HttpClient();
        readonly Task task;
        string m_Error;
        string m_Text = "";

        public WWW(string url)
        {
            task = Send(new HttpRequestMessage(HttpMethod.Get, url));
        }

        public WWW(string url, WWWForm form)
        {
            task = Send(new HttpRequestMessage(HttpMethod.Post, url) { Content = new FormUrlEncodedContent(form.fields) });
        }

        async Task Send(HttpRequestMessage request)
        {
            try
            {
                HttpResponseMessage response = await client.SendAsync(request).ConfigureAwait(false);
                m_Text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                if (!response.IsSuccessStatusCode)
                    m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (System.Exception e)
            {
                m_Error = e.Message;
            }
        }

        public bool isDone
        {
            get { return task.IsCompleted; }
        }

        public string error
        {
            get { return isDone ? m_Error : null; }
        }

        public string text
        {
            get { return isDone ? m_Text : ""; }
        }

        // Pictures are blank art.
        public Texture2D texture
        {
            get { return new Texture2D(2, 2); }
        }

        public override bool keepWaiting
        {
            get { return !isDone; }
        }
    }
}
