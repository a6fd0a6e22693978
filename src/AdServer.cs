/// <summary>
/// Requests a bottom Flurry ad in the launch space; once the space's receive-ad event has fired,
/// later calls return at once.
/// </summary>
public class AdServer {
	
	private static bool adAlreadyShown = false;

	public static void ShowAd_() {
		if (adAlreadyShown) return;
		FlurryAndroidManager.spaceDidReceiveAdEvent += HandleFlurryAndroidManagerspaceDidReceiveAdEvent;
		FlurryAndroid.displayAd("Snood Launch", FlurryAdSize.Bottom, 1000L);
	}

	private static void HandleFlurryAndroidManagerspaceDidReceiveAdEvent(string obj) {
		adAlreadyShown = true;
	}
}
