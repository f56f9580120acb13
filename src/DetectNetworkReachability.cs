/*
 * Singleton that reports connectivity in two ways. From Awake, a coroutine polls
 * Application.internetReachability each frame and sends a NetworkReachabilityEvent, created
 * through ObjectPoolManager, whenever it changes. ExecuteAfterPing checks the reachability type
 * first and, when allowed, sends an asynchronous ping. InternetAvailable holds the outcome, and
 * IsPending stays true while a ping object exists, so callers can wait on it.
 */
using System;
using System.Collections;
using System.Text;
using System.Threading;
using System.Net.NetworkInformation;
using UnityEngine;
using Ping = System.Net.NetworkInformation.Ping;

/// <summary>
/// Detect network reachability.
/// NetworkReachabilityEventを利用する場合、EventSystem初期化タイミングを担保する必要があり、
/// SystemSetting.cs等のデフォルト順序調整可能でないタイミングは他の利用スクリプトにて実行順序遅延させること
/// </summary>
[AddComponentMenu("ELBERO/General/DetectNetworkReachability")]
public class DetectNetworkReachability : MonoBehaviourSingleton<DetectNetworkReachability>
{
    public bool InternetAvailable { get; private set; }
    /// <summary>
    /// True from the moment a ping is created until PingCompletedCallback clears it.
    /// </summary>
    public bool IsPending { get{ return ping != null;} }

    [SerializeField]
    string pingAddress = "8.8.8.8";
    /// <summary>
    /// Milliseconds handed to Ping.SendAsync as its timeout.
    /// </summary>
    [SerializeField]
    int timeOut = 5000;
    [SerializeField]
    bool allowCarrierDataNetwork;

    /// <summary>
    /// Starts at the enum's default (NotReachable), so no event is sent on the first frame while
    /// the device is offline.
    /// </summary>
    NetworkReachability lastReachability;
    Coroutine detectCoroutine = null;

    Ping ping;
    float pingStartTime;
    
    protected override void OnAwake()
    {
        base.OnAwake();

        InternetAvailable = false;
        detectCoroutine = Coroutine.Create(DetectReachability(), true);
    }

    protected override void OnDestroy()
    {
        if (detectCoroutine != null)
        {
            detectCoroutine.KillCoroutine();
            detectCoroutine = null;
        }
        
        base.OnDestroy();
    }
    
    /// <summary>
    /// ネットワーク接続チェックにより接続可能であるかを検査し
    /// その後ping結果取得迄待機
    /// </summary>
    public IEnumerator ExecuteAfterPing(string pingAddress = null, Action<bool> onComplete = null)
    {
        // A caller-supplied address abandons any ping in flight by dropping the reference; the
        // callback then disposes and ignores that ping's late completion.
        if (pingAddress != null)
        {
            ping = null;
            InternetAvailable = false;
            PingReachability(pingAddress);
        }
        else
        {
            PingReachability();
        }

        while(IsPending)
        {
            yield return null;
        }

        if(onComplete != null)
            onComplete(InternetAvailable);
    }

    void PingReachability(string pingAddress = null)
    {
        if(IsPending)
        {
            return;
        }

        var isInternetEnabled = Application.internetReachability switch
        {
            NetworkReachability.ReachableViaLocalAreaNetwork => true,
            NetworkReachability.ReachableViaCarrierDataNetwork => allowCarrierDataNetwork,
            _ => false
        };
            
        // Without a permitted connection type no ping is sent, so IsPending is already false and
        // ExecuteAfterPing completes at once with false.
        if(!isInternetEnabled)
        {
            InternetAvailable = false;
            return;
        }

        var pingDone = new AutoResetEvent(false);
        ping = new Ping();
        ping.PingCompleted += PingCompletedCallback;
        
        var data = Encoding.ASCII.GetBytes("aaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaa");
        // Time-to-live of 64 with the don't-fragment flag set, sending the 32-byte ASCII payload
        // built above.
        var options = new PingOptions(64, true);
        ping.SendAsync(pingAddress ?? this.pingAddress, timeOut, data, options, pingDone);
    }

    void PingCompletedCallback(object sender, PingCompletedEventArgs e)
    {
        // A completion from a ping that has been replaced is only disposed, so it cannot overwrite
        // the result of the current one.
        if (!ReferenceEquals(sender, ping))
        {
            ((Ping)sender).Dispose();
            return;
        }
        if (e.Cancelled || e.Error != null)
        {
            Debug.LogError(e.Error != null ? "Ping failed: " + e.Error.ToString() : "ping cancelled");
            InternetAvailable = false;
        }
        // A reply, when present, decides the result; only IPStatus.Success counts as available.
        PingReply reply = e.Reply;
        if (reply != null)
            InternetAvailable = reply.Status == IPStatus.Success;

        ping.Dispose();
        ping = null;
    }

    IEnumerator DetectReachability()
    {
        while(true)
        {
            if(lastReachability != Application.internetReachability)
            {
                lastReachability = Application.internetReachability;

                EventSystem.Instance.SendEvent(
                    ObjectPoolManager.CreateObject<NetworkReachabilityEvent>(e => e.Reachability = lastReachability)
                    );
            }

            yield return null;
        }
    }
}
