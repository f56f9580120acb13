using UnityEngine;

/// <summary>
/// Sent by <see cref="DetectNetworkReachability"/> when the internet reachability changes.
/// </summary>
public class NetworkReachabilityEvent : GameEvent
{
	/// <summary>
	/// The new reachability.
	/// </summary>
	public NetworkReachability Reachability { get; set; }

	public override void OnReturnedToPool()
	{
		Reachability = NetworkReachability.NotReachable;

		base.OnReturnedToPool();
	}
}
