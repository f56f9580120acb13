// Stand-in for Steamworks.NET's SteamManager (global namespace): a hidden component, created on first use, that
// starts the Steam API.
using Steamworks;
using UnityEngine;

public class SteamManager : MonoBehaviour {
    static SteamManager instance;
    bool initialized;

    static SteamManager Instance {
        get {
            if (instance == null) {
                GameObject go = new GameObject("SteamManager");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<SteamManager>();
            }
            return instance;
        }
    }

    public static bool Initialized {
        get { return Instance.initialized; }
    }

    void Awake() {
        instance = this;
        initialized = SteamAPI.Init();
    }

    void OnDestroy() {
        if (instance == this) {
            instance = null;
            SteamAPI.Shutdown();
        }
    }
}
