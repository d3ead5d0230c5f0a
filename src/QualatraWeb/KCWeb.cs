using System.Collections;
using UnityEngine;

namespace QualatraWeb
{
    /// <summary>
    /// Shared web requester on an object of its own. retrieveText starts a request; status turns true once it
    /// has finished, with textResult and error (null on success) set.
    /// </summary>
    public class KCWeb : MonoBehaviour
    {
        private static KCWeb _instance;
        public static KCWeb Instance
        {
            get
            {
                if (!_instance)
                {
                    _instance = new GameObject("KCWeb").AddComponent<KCWeb>();
                }
                return _instance;
            }
        }

        public bool status = false;
        public string textResult = string.Empty;
        public string error = null;

        /// <summary>
        /// Fetches url, posting form when sendForm is set. A first try is given timeOut seconds; when it has
        /// not answered by then, a second try runs until maxTime seconds have passed in all.
        /// </summary>
        public void retrieveText(string url, WWWForm form, float timeOut, float maxTime, bool sendForm)
        {
            status = false;
            textResult = string.Empty;
            error = null;
            StartCoroutine(retrieve(url, form, timeOut, maxTime, sendForm));
        }

        private IEnumerator retrieve(string url, WWWForm form, float timeOut, float maxTime, bool sendForm)
        {
            float start = Time.realtimeSinceStartup;
            WWW www = sendForm ? new WWW(url, form) : new WWW(url);
            while (!www.isDone && Time.realtimeSinceStartup < start + timeOut)
            {
                yield return null;
            }
            if (!www.isDone)
            {
                www.Dispose();
                www = sendForm ? new WWW(url, form) : new WWW(url);
                while (!www.isDone && Time.realtimeSinceStartup < start + maxTime)
                {
                    yield return null;
                }
            }
            if (www.isDone)
            {
                error = www.error;
                textResult = www.text;
            }
            else
            {
                error = "timeout";
            }
            www.Dispose();
            status = true;
        }

        /// <summary>
        /// Removes the shared instance; the next Instance is a new one.
        /// </summary>
        public void destroyInstance()
        {
            if (_instance == this)
            {
                _instance = null;
            }
            Destroy(gameObject);
        }
    }
}
