// Stand-in for UnityEngine: coroutines and yield instructions (YieldInstruction, WaitForSeconds, WaitForEndOfFrame, Coroutine, AsyncOperation, ResourceRequest).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    public class YieldInstruction {
    }

    public sealed class WaitForSeconds : YieldInstruction {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction {
    }

    public sealed class Coroutine : YieldInstruction {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingFor;
        internal int yieldFrame;
        internal int yieldEndOfFramePass;
        internal float resumeTime;
        internal bool done;

        internal Coroutine() {
        }
    }

    public class AsyncOperation : YieldInstruction {
        public bool isDone { get; internal set; } = true;
        public float progress { get; internal set; } = 1f;
    }

    public class ResourceRequest : AsyncOperation {
        internal Object loaded;

        public Object asset {
            get { return loaded; }
        }
    }

    internal static class Coroutines {
        static readonly List<Coroutine> running = new List<Coroutine>();
        static int endOfFramePass;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine) {
            Coroutine c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            running.Add(c);
            Advance(c);
            return c;
        }

        // Runs the coroutine until its next yield (entering nested enumerators) and records what it waits for.
        static void Advance(Coroutine c) {
            while (!c.done) {
                IEnumerator top = c.stack.Peek();
                bool moved;
                try {
                    moved = top.MoveNext();
                } catch (Exception e) {
                    Debug.LogException(e);
                    Finish(c);
                    return;
                }
                if (c.done) return;
                if (!moved) {
                    c.stack.Pop();
                    if (c.stack.Count == 0) Finish(c);
                    continue;
                }
                object current = top.Current;
                IEnumerator nested = current as IEnumerator;
                if (nested != null) {
                    c.stack.Push(nested);
                    continue;
                }
                c.waitingFor = current;
                c.yieldFrame = Time.frameCount;
                c.yieldEndOfFramePass = endOfFramePass;
                WaitForSeconds wait = current as WaitForSeconds;
                if (wait != null) c.resumeTime = Time.time + wait.seconds;
                return;
            }
        }

        static void Finish(Coroutine c) {
            c.done = true;
            c.stack.Clear();
            running.Remove(c);
        }

        static bool OwnerAlive(Coroutine c) {
            return !c.owner.destroyed && c.owner.owner.activeInHierarchy;
        }

        static bool Ready(Coroutine c) {
            object w = c.waitingFor;
            if (w is WaitForEndOfFrame) return false;
            if (c.yieldFrame >= Time.frameCount) return false;
            if (w is WaitForSeconds) return Time.time >= c.resumeTime;
            if (w is Coroutine) return ((Coroutine)w).done;
            if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
            return true;
        }

        internal static void ResumeAfterUpdate() {
            foreach (Coroutine c in running.ToArray()) {
                if (c.done) continue;
                if (!OwnerAlive(c)) {
                    Finish(c);
                    continue;
                }
                if (Ready(c)) Advance(c);
            }
        }

        internal static void ResumeEndOfFrame() {
            int pass = ++endOfFramePass;
            foreach (Coroutine c in running.ToArray()) {
                if (c.done || !(c.waitingFor is WaitForEndOfFrame) || c.yieldEndOfFramePass >= pass) continue;
                if (!OwnerAlive(c)) {
                    Finish(c);
                    continue;
                }
                Advance(c);
            }
        }

        internal static void Stop(MonoBehaviour owner, Coroutine coroutine) {
            if (coroutine != null && ReferenceEquals(coroutine.owner, owner)) Finish(coroutine);
        }

        internal static void StopAll(MonoBehaviour owner) {
            foreach (Coroutine c in running.ToArray()) {
                if (ReferenceEquals(c.owner, owner)) Finish(c);
            }
        }

        internal static void Clear() {
            foreach (Coroutine c in running.ToArray()) Finish(c);
            endOfFramePass = 0;
        }
    }
}
