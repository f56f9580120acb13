// Stand-in for NGUI: EventDelegate, a callback in a list that NGUI components execute (onChange, ...).
using System.Collections.Generic;

public class EventDelegate {
    public delegate void Callback();

    Callback mCallback;

    public bool oneShot = false;

    public EventDelegate(Callback call) {
        mCallback = call;
    }

    public bool Execute() {
        if (mCallback == null) return false;
        mCallback();
        return true;
    }

    /// <summary>Adds the callback to the list unless it is there already.</summary>
    public static EventDelegate Add(List<EventDelegate> list, Callback callback) {
        return Add(list, callback, false);
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot) {
        if (list == null) return null;
        foreach (EventDelegate existing in list) {
            if (existing != null && existing.mCallback == callback) return existing;
        }
        EventDelegate ed = new EventDelegate(callback);
        ed.oneShot = oneShot;
        list.Add(ed);
        return ed;
    }

    /// <summary>Calls every delegate of the list in order; one-shot delegates are removed after their call.</summary>
    public static void Execute(List<EventDelegate> list) {
        if (list == null) return;
        for (int i = 0; i < list.Count; ) {
            EventDelegate del = list[i];
            if (del != null) {
                del.Execute();
                if (i >= list.Count) break;
                if (list[i] != del) continue;
                if (del.oneShot) {
                    list.RemoveAt(i);
                    continue;
                }
            }
            ++i;
        }
    }
}
