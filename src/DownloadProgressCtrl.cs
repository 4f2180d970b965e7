/*
 * Counts the resources still to download across audio, texture atlases, background images, movies
 * and several asset bundles, then downloads them in a fixed order while a "done/total" label and
 * bar show progress. DownloadResources is a coroutine that adds each source's pending count into
 * totalCount. Each manager gets UpdateDownloadProgress as a callback, so every finished item
 * advances the shared progressCount. If a step fails, the panel and loading overlay are hidden, an
 * alert is awaited where one is shown, and false is yielded. Otherwise, including when nothing is
 * pending, the last yielded value is true.
 */
using System;
using System.Collections;
using UnityEngine;

public class DownloadProgressCtrl : MonoBehaviour
{
	/// <summary>
	/// Result reported by the download coroutines. None is 0, so the "Value != 0" checks in
	/// DownloadResources treat every other member as a failure.
	/// </summary>
	public enum DOWNLOAD_ERROR
	{
		None,
		ConnectinonError,
		IOError
	}

	[SerializeField]
	private GameObject downloadProgressRoot;

	[SerializeField]
	private UILabel progressLabel;

	[SerializeField]
	private UIProgressBar progressBar;

	/// <summary>
	/// Items finished in the current run. Only DownloadResources resets it; ResetDownloadProgress
	/// leaves it alone.
	/// </summary>
	private int progressCount;

	/// <summary>
	/// Divisor for the bar fraction. It starts at 1, so an update before DownloadResources sets the
	/// real total does not divide by zero.
	/// </summary>
	private int totalCount = 1;

	/// <summary>
	/// Checks the cache for version 1 of the scratch bundle, the same version DownloadResources
	/// requests. The million check below works the same way with version 3.
	/// </summary>
	private bool isScratchGachaAssetCached()
	{
		return Caching.IsVersionCached("gacha_scratch.unity3d", 1);
	}

	private bool isMillionGachaAssetCached()
	{
		return Caching.IsVersionCached("gacha_million.unity3d", 3);
	}

	/// <summary>
	/// The darts and stamp checks share one body that reads the name and version from the given
	/// UnityAsset, so the caller must pass a non-null asset.
	/// </summary>
	private bool isDartsGachaAssetCached(UnityAsset unityAsset)
	{
		return Caching.IsVersionCached(unityAsset.FileNameWithExtension, unityAsset.Version);
	}

	private bool isStampGachaAssetCached(UnityAsset unityAsset)
	{
		return Caching.IsVersionCached(unityAsset.FileNameWithExtension, unityAsset.Version);
	}

	/// <summary>
	/// Returns true when no scout event is in its term, so outside an event the scout bundle is
	/// neither counted as pending nor downloaded.
	/// </summary>
	private bool isScoutAssetCached()
	{
		if (ScoutEvent.InTerm())
		{
			ScoutEvent scoutEvent = ScoutEvent.CurrentEvent();
			UnityAsset unityAsset = scoutEvent.GetUnityAsset();
			return Caching.IsVersionCached(unityAsset.FileNameWithExtension, unityAsset.Version);
		}
		return true;
	}

	/// <summary>
	/// Each gated bundle download runs its cache check again instead of reusing the count. The
	/// count and the downloads agree only if the cache does not change in between.
	/// </summary>
	public IEnumerator DownloadResources(bool onlyInitialResource = false)
	{
		// Any of these lookups may return null. A null darts or stamp entry drops that bundle from
		// both counting and downloading.
		UnityAsset unityAssetDartsGacha = UnityAsset.FindUnityAssetByAssetBundleType("gacha/gacha_darts");
		UnityAsset unityAssetScout = UnityAsset.FindUnityAssetByAssetBundleType("event/event_scout");
		UnityAsset unityAssetStamp = UnityAsset.FindUnityAssetByAssetBundleType("gacha/gacha_stamp");
		progressCount = 0;
		int scoutAssetBundleCount = 0;
		int gachaAssetBundleCount = 0;
		// Each bundle missing from the cache adds 1. Example: scratch missing, million cached,
		// darts missing and the stamp lookup null gives 2.
		gachaAssetBundleCount += (isScratchGachaAssetCached() ? 0 : 1);
		gachaAssetBundleCount += (isMillionGachaAssetCached() ? 0 : 1);
		if (unityAssetDartsGacha != null)
		{
			gachaAssetBundleCount += (isDartsGachaAssetCached(unityAssetDartsGacha) ? 0 : 1);
		}
		if (unityAssetStamp != null)
		{
			gachaAssetBundleCount += (isStampGachaAssetCached(unityAssetStamp) ? 0 : 1);
		}
		if (unityAssetScout != null)
		{
			scoutAssetBundleCount += (isScoutAssetCached() ? 0 : 1);
		}
		// Example: audio 5, atlas 0, background images 3, movies 0, gacha 2 and scout 0 give
		// totalCount 10. The bar fills completely only if every source fires the callback once for
		// each item it counted.
		totalCount = WhSingletonMonoBehaviour<AudioManager>.Instance.GetTotalDownloadCount(onlyInitialResource) + WhSingletonMonoBehaviour<AtlasManager>.Instance.GetTotalDownloadCount() + WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.GetTotalBackgroundImageDownloadCount() + MovieUtil.GetTotalDownloadCount() + gachaAssetBundleCount + scoutAssetBundleCount;
		// When nothing is pending, no UI is shown and the coroutine goes straight to yielding
		// true.
		if (totalCount > 0)
		{
			WhSingletonMonoBehaviour<WhLoadingManager>.Instance.Show(WhLoading.LoadingType.LoadingSmall, true);
			downloadProgressRoot.SetActive(true);
			ResetDownloadProgress();
			// Keeps the freshly reset panel on screen for two seconds before the first download
			// begins.
			yield return new WaitForSeconds(2f);
			Coroutine<DOWNLOAD_ERROR> coroutine = null;
			// Downloads run strictly in sequence: atlases, sounds, background images, movies, then
			// the scratch, million, scout, darts and stamp bundles. A failure ends the run, so no
			// later step starts.
			coroutine = WhSingletonMonoBehaviour<AtlasManager>.Instance.DownloadAllTextures(UpdateDownloadProgress);
			yield return coroutine.Wait;
			if (coroutine.Value != 0)
			{
				downloadProgressRoot.SetActive(false);
				WhSingletonMonoBehaviour<WhLoadingManager>.Instance.Hide();
				yield return WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog(errorMessage(coroutine.Value));
				// Tells the caller the run failed, as the last value yielded before the coroutine
				// ends.
				yield return false;
				yield break;
			}
			coroutine = WhSingletonMonoBehaviour<AudioManager>.Instance.DownloadSounds(onlyInitialResource, true, UpdateDownloadProgress);
			yield return coroutine.Wait;
			if (coroutine.Value != 0)
			{
				downloadProgressRoot.SetActive(false);
				WhSingletonMonoBehaviour<WhLoadingManager>.Instance.Hide();
				yield return WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog(errorMessage(coroutine.Value));
				yield return false;
				yield break;
			}
			coroutine = WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.DownloadAllBackgroundImages(UpdateDownloadProgress);
			yield return coroutine.Wait;
			if (coroutine.Value != 0)
			{
				downloadProgressRoot.SetActive(false);
				WhSingletonMonoBehaviour<WhLoadingManager>.Instance.Hide();
				// Unlike the other steps, an IOError from background images ends the run with
				// false and no alert. Only a connection error shows a dialog here.
				if (coroutine.Value == DOWNLOAD_ERROR.ConnectinonError)
				{
					yield return WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog(errorMessage(coroutine.Value));
				}
				yield return false;
				yield break;
			}
			coroutine = MovieUtil.DownloadAllMovies(UpdateDownloadProgress);
			yield return coroutine.Wait;
			if (coroutine.Value != 0)
			{
				downloadProgressRoot.SetActive(false);
				WhSingletonMonoBehaviour<WhLoadingManager>.Instance.Hide();
				yield return WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog(errorMessage(coroutine.Value));
				yield return false;
				yield break;
			}
			if (!isScratchGachaAssetCached())
			{
				// The version requested here, 1, matches the one isScratchGachaAssetCached checks.
				// The million request below pairs with its check in the same way using 3.
				Coroutine<AssetBundleOrError> coroutineAb = WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.RequestAssetBundle("gacha_scratch", 1, WhLoading.LoadingType.None);
				yield return coroutineAb.Wait;
				AssetBundleOrError ab = coroutineAb.Value;
				if (ab.Error != null)
				{
					downloadProgressRoot.SetActive(false);
					WhSingletonMonoBehaviour<WhLoadingManager>.Instance.Hide();
					yield return WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog(ab.Error);
					yield return false;
					yield break;
				}
				// The bundle is fetched only to fill the cache. Unload(false) releases it but
				// keeps any objects already loaded from it, and the step then counts as one
				// finished item.
				ab.AssetBundle.Unload(false);
				UpdateDownloadProgress();
			}
			if (!isMillionGachaAssetCached())
			{
				Coroutine<AssetBundleOrError> coroutineMillionAb = WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.RequestAssetBundle("gacha_million", 3, WhLoading.LoadingType.None);
				yield return coroutineMillionAb.Wait;
				AssetBundleOrError millionAb = coroutineMillionAb.Value;
				if (millionAb.Error != null)
				{
					downloadProgressRoot.SetActive(false);
					WhSingletonMonoBehaviour<WhLoadingManager>.Instance.Hide();
					yield return WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog(millionAb.Error);
					yield return false;
					yield break;
				}
				millionAb.AssetBundle.Unload(false);
				UpdateDownloadProgress();
			}
			// A scout event is in its term inside this branch, because isScoutAssetCached returned
			// false only in that case, so CurrentEvent is called again to get the asset.
			if (!isScoutAssetCached())
			{
				Debug.Log((object)"ScoutEvent AssetBundle Download start.");
				ScoutEvent scoutEvent = ScoutEvent.CurrentEvent();
				UnityAsset scoutAsset = scoutEvent.GetUnityAsset();
				Coroutine<AssetBundleOrError> coroutineScoutAb = WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.RequestAssetBundle(scoutAsset.FileName, scoutAsset.Version, WhLoading.LoadingType.None);
				yield return coroutineScoutAb.Wait;
				AssetBundleOrError scoutAb = coroutineScoutAb.Value;
				if (scoutAb.Error != null)
				{
					Debug.Log((object)"ScoutEvent AssetBundle Download error.");
					// In this branch and in the darts and stamp branches below, the progress panel
					// and the loading overlay are hidden, and the alert is awaited before
					// false is yielded.
					downloadProgressRoot.SetActive(false);
					WhSingletonMonoBehaviour<WhLoadingManager>.Instance.Hide();
					yield return WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog(scoutAb.Error);
					yield return false;
					yield break;
				}
				Debug.Log((object)"ScoutEvent AssetBundle Download end. correct.");
				scoutAb.AssetBundle.Unload(false);
				UpdateDownloadProgress();
			}
			if (unityAssetDartsGacha != null && !isDartsGachaAssetCached(unityAssetDartsGacha))
			{
				Coroutine<AssetBundleOrError> coroutineDartsAb = WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.RequestAssetBundle(unityAssetDartsGacha.FileName, unityAssetDartsGacha.Version, WhLoading.LoadingType.None);
				yield return coroutineDartsAb.Wait;
				AssetBundleOrError dartsAb = coroutineDartsAb.Value;
				if (dartsAb.Error != null)
				{
					Debug.Log((object)"DartsGacha AssetBundle Download error.");
					downloadProgressRoot.SetActive(false);
					WhSingletonMonoBehaviour<WhLoadingManager>.Instance.Hide();
					yield return WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog(dartsAb.Error);
					yield return false;
					yield break;
				}
				Debug.Log((object)"DartsGacha AssetBundle Download end. correct.");
				dartsAb.AssetBundle.Unload(false);
				UpdateDownloadProgress();
			}
			if (unityAssetStamp != null && !isStampGachaAssetCached(unityAssetStamp))
			{
				Coroutine<AssetBundleOrError> coroutineStampAb = WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.RequestAssetBundle(unityAssetStamp.FileName, unityAssetStamp.Version, WhLoading.LoadingType.None);
				yield return coroutineStampAb.Wait;
				AssetBundleOrError stampAb = coroutineStampAb.Value;
				if (stampAb.Error != null)
				{
					Debug.Log((object)"StampGacha Asset Bundle Download Error");
					downloadProgressRoot.SetActive(false);
					WhSingletonMonoBehaviour<WhLoadingManager>.Instance.Hide();
					yield return WhSingletonMonoBehaviour<WhDialogManager>.Instance.ShowAlertDialog(stampAb.Error);
					yield return false;
					yield break;
				}
				Debug.Log((object)"StampGacha Asset Bundle Download Success!!");
				stampAb.AssetBundle.Unload(false);
				UpdateDownloadProgress();
			}
			// Keeps the finished panel visible for two more seconds before hiding it and the
			// loading overlay.
			yield return new WaitForSeconds(2f);
			downloadProgressRoot.SetActive(false);
			WhSingletonMonoBehaviour<WhLoadingManager>.Instance.Hide();
		}
		yield return true;
	}

	/// <summary>
	/// Maps an error to the fixed alert text, a connection-failure message or a storage-failure
	/// message. None maps to an empty string, but callers only reach this with a value other than
	/// None.
	/// </summary>
	private string errorMessage(DOWNLOAD_ERROR error)
	{
		switch (error)
		{
		case DOWNLOAD_ERROR.ConnectinonError:
			return "通信中にエラーが発生しました。\n時間をおいてから再度お試しください。";
		case DOWNLOAD_ERROR.IOError:
			return "ファイルの保存に失敗しました。\n端末の空き容量を増やしてから再度お試しください。";
		default:
			return string.Empty;
		}
	}

	private void UpdateDownloadProgress()
	{
		progressCount++;
		progressLabel.text = string.Format("{0}/{1}", progressCount, totalCount);
		// Both counts are cast to float so the ratio keeps its fraction. For example, 4 done out
		// of 10 sets the label to "4/10" and the bar to 0.4.
		progressBar.value = (float)progressCount / (float)totalCount;
	}

	/// <summary>
	/// Shows 0 over the new total and empties the bar.
	/// </summary>
	private void ResetDownloadProgress()
	{
		progressLabel.text = string.Format("{0}/{1}", 0, totalCount);
		progressBar.value = 0f;
	}
}
