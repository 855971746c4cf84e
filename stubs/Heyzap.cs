// Stand-in for the Heyzap ad network: a fetched ad is available after 2 s of game time; showing one prints it and uses it up.
using System;
using UnityEngine;

namespace Heyzap {

public static class HeyzapAds {
	public static string publisherId;

	public static void Start (string publisherId, int options) {
		HeyzapAds.publisherId = publisherId;
		Console.WriteLine ("Heyzap: started");
	}
}

public class AdSlot {
	string kind;
	float readyAt = float.MaxValue;
	public int shown;

	public AdSlot (string kind) {
		this.kind = kind;
	}

	public void Fetch () {
		readyAt = Math.Min (readyAt, Time.time + 2);
	}

	public bool IsAvailable () => Time.time >= readyAt;

	public void Show () {
		if (!IsAvailable ())
			return;
		readyAt = float.MaxValue;
		shown++;
		Console.WriteLine ("Heyzap: " + kind + " ad shown");
	}
}

public static class HZInterstitialAd {
	public static AdSlot slot = new AdSlot ("interstitial");

	public static void Fetch () => slot.Fetch ();
	public static bool IsAvailable () => slot.IsAvailable ();
	public static void Show () => slot.Show ();
}

public static class HZVideoAd {
	public static AdSlot slot = new AdSlot ("video");

	public static void Fetch () => slot.Fetch ();
	public static bool IsAvailable () => slot.IsAvailable ();
	public static void Show () => slot.Show ();
}

}
