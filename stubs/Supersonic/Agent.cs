// Stand-in for the Supersonic rewarded-video ads SDK: no video is ever available.
namespace Supersonic
{
	public class Agent
	{
		// The last placement the game asked to show, for tests to read.
		public static string lastPlacementRequested;

		public static bool isRewardedVideoAvailable() { return false; }

		public static void showRewardedVideo(string placementName) { lastPlacementRequested = placementName; }
	}
}
