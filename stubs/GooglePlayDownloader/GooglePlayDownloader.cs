// Stand-in for the Google Play OBB downloader plug-in: this is not Android, so there are no expansion files.
public class GooglePlayDownloader
{
	public static bool RunningOnAndroid() { return false; }

	public static string GetExpansionFilePath() { return null; }

	public static string GetMainOBBPath(string expansionFilePath) { return null; }

	public static string GetPatchOBBPath(string expansionFilePath) { return null; }

	public static void FetchOBB() { UnityEngine.Debug.Log("GooglePlayDownloader.FetchOBB: not available on this device"); }
}
