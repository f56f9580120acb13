// Stand-in for UnityEngine: WWW. file:// URLs are read at once; there is no network, so other URLs finish at once with an error.
using System;
using System.Collections;
using System.IO;

namespace UnityEngine {
    public class WWW : IEnumerator {
        string failure;

        public WWW(string url) {
            try {
                Uri uri = new Uri(url);
                if (uri.IsFile) File.ReadAllBytes(uri.LocalPath);
                else failure = "Cannot connect to destination host";
            } catch (Exception e) {
                failure = e.Message;
            }
        }

        public bool isDone { get { return true; } }
        public string error { get { return failure; } }

        // A coroutine waits on it as on a nested routine, until it is done.
        object IEnumerator.Current { get { return null; } }
        bool IEnumerator.MoveNext() { return !isDone; }
        void IEnumerator.Reset() { }
    }
}
