// Stand-in for UnityEngine: WWW. file:// URLs are read at once; there is no network, so other URLs finish at once with an error.
using System;
using System.Collections;
using System.IO;
using System.Text;

namespace UnityEngine {
    public class WWW : IEnumerator, IDisposable {
        readonly string address;
        byte[] data = new byte[0];
        string failure;

        public WWW(string url) {
            address = url;
            try {
                Uri uri = new Uri(url);
                if (uri.IsFile) data = File.ReadAllBytes(uri.LocalPath);
                else failure = "Cannot connect to destination host";
            } catch (Exception e) {
                failure = e.Message;
            }
        }

        public string url { get { return address; } }
        public bool isDone { get { return true; } }
        public float progress { get { return 1f; } }
        public string error { get { return failure; } }
        public byte[] bytes { get { return data; } }
        public int bytesDownloaded { get { return data.Length; } }
        public string text { get { return Encoding.UTF8.GetString(data); } }
        public Texture2D texture { get { return new Texture2D(2, 2); } }
        public AudioClip audioClip { get { return new AudioClip(); } }

        public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
        public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s); }

        public void Dispose() { }

        // A coroutine waits on it as on a nested routine, until it is done.
        object IEnumerator.Current { get { return null; } }
        bool IEnumerator.MoveNext() { return !isDone; }
        void IEnumerator.Reset() { }
    }
}
