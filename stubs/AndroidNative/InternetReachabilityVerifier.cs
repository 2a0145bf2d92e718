// Stand-in for the Internet Reachability Verifier plug-in: on each engine frame its status is
// verified against the stand-in device (Headless.Device.Online), so a status set to
// PendingVerification is answered on the next frame with NetVerified or Offline.
using UnityEngine;

public class InternetReachabilityVerifier : MonoBehaviour
{
	public enum Status
	{
		Offline,
		PendingVerification,
		NetVerified
	}

	private static InternetReachabilityVerifier s_instance;

	public static InternetReachabilityVerifier Instance
	{
		get
		{
			if (s_instance == null)
			{
				GameObject holder = new GameObject("InternetReachabilityVerifier");
				DontDestroyOnLoad(holder);
				s_instance = holder.AddComponent<InternetReachabilityVerifier>();
			}
			return s_instance;
		}
	}

	public Status status { get; set; } = Status.PendingVerification;

	private void Update()
	{
		status = Headless.Device.Online ? Status.NetVerified : Status.Offline;
	}
}
