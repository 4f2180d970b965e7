/*
 * Controls one stamp group tab. Init stores the group and the click callback and starts loading
 * the tab's on and off thumbnails. SetSelected shows exactly one of the two images, depending on
 * whether the given group is this tab's group.
 */
using System;
using UnityEngine;


public class StampGroupCtrl : MonoBehaviour
{
	[SerializeField]
	private UITexture selectedImage;

	[SerializeField]
	private UITexture notSelectedImage;



	private StampGroup stampGroup;

	private Action onClickStampGroup;



	public void Init(StampGroup stampGroup, Action onClickStampGroup)
	{
		this.stampGroup = stampGroup;
		this.onClickStampGroup = onClickStampGroup;

		// The loads run as coroutines on ImageDownloadManager, so they follow that manager's
		// lifetime rather than this tab's.
		ImageDownloadManager.Instance.StartCoroutine(
			ImageDownloadManager.Instance.LoadTexture(stampGroup, STAMP_PING_TYPE.ThumbOn, selectedImage));
		ImageDownloadManager.Instance.StartCoroutine(
			ImageDownloadManager.Instance.LoadTexture(stampGroup, STAMP_PING_TYPE.ThumbOff, notSelectedImage));
	}

	public void OnClickStampGroup()
	{
		if (onClickStampGroup != null)
		{
			onClickStampGroup();
		}
	}

	public void SetSelected(StampGroup stampGroup)
	{
		bool flag = this.stampGroup == stampGroup;

		selectedImage.gameObject.SetActive(flag);
		notSelectedImage.gameObject.SetActive(!flag);
	}
}
