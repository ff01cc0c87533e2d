// Stand-in for the engine's WWW: an HTTP GET on a background task.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        private static HttpClient mClient = new HttpClient();
        private Task mTask;

        public string url { get; private set; }
        public string error { get; private set; }
        public byte[] bytes { get; private set; }

        public WWW(string url)
        {
            this.url = url;
            mTask = Task.Run(async () =>
            {
                try
                {
                    HttpResponseMessage response = await mClient.GetAsync(url);
                    bytes = await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode)
                        error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
                catch (Exception e)
                {
                    error = e.Message;
                }
            });
        }

        public bool isDone
        {
            get { return mTask.IsCompleted; }
        }

        public void LoadImageIntoTexture(Texture2D tex)
        {
            tex.LoadImage(bytes);
        }

        /// <summary>
        /// Does nothing here; the engine's Dispose can stop a download still in progress.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
