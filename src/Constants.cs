/*
 * Static values the scripts share: the store package name, the promotion server URL and the loaded
 * banner sprites, the pause, game-over and parking-complete flags, the selected level and scene,
 * and one description per level.
 */
using UnityEngine;

public class Constants {

	public static string PakageName = "com.example.bikeracing";
	public static string PromoServerUrl = "https://promo-server.example/ads.php";
	public static string CrossPromotionGameUrl;
	public static Sprite MenuAdsSprite, SubmenuSprite, QuitAdsSprite;

	public static bool isGamePause, isGameOver, isParkingComplete;
	public static int selectedLevel, scenetoload;

	/// <summary>
	/// Indexed by level minus one, so CurrentLevel 2 shows the second entry; the 18 entries match
	/// the 18 level buttons the example program builds.
	/// </summary>
	public static string[] DescriptionPerLevel = {
		"Park the bike in the marked spot.",
		"Ride round the cones and park.",
		"Park between the two cars.",
		"Follow the arrows to your spot.",
		"Reverse into the narrow bay.",
		"Cross the square and park by the fountain.",
		"Park on the upper deck of the car park.",
		"Mind the traffic and park at the kerb.",
		"Squeeze through the gate and park.",
		"Park before the time runs out.",
		"Climb the ramp and park at the top.",
		"Weave through the market stalls.",
		"Park in the tight corner spot.",
		"Ride the long way round the block.",
		"Park beside the moving bus.",
		"Find the only free spot in the lot.",
		"Park on the rooftop without falling.",
		"The last spot: park with no mistakes."
	};
}
