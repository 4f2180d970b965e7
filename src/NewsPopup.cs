/*
 * Shows the news popup. Init starts a background texture download, adds one row per letter of the
 * current user to a table, repositions it, plays the fade-in tweener and refreshes the banner.
 * Clicking a row marks the letter read and opens its link. FadeOut plays the fade-out tweener, and
 * EndFadeOut closes the popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NewsPopup : BasePopup
{
	private int VISIBLE = 0;
	private int INVISIBLE = 1;
	
	[SerializeField] private UITexture bg;
	
	[SerializeField] UITable table;
	[SerializeField] private BannerCtrl bannerCtrl;
	
	private UITweener[] fadeTweeners;
	
	/// <summary>
	/// Cached on first use; VISIBLE (0) and INVISIBLE (1) index the UITweener components in their
	/// order on this object, so at least two are needed.
	/// </summary>
	private UITweener[] FadeTweeners {
		get {
			if (this.fadeTweeners == null) {
				this.fadeTweeners = base.GetComponents<UITweener>();
			}
			return this.fadeTweeners;
		}
	}

	void Awake()
	{

	}
	
	void Start()
	{

	}
	
	void Update()
	{

	}

	public override void Init(Hashtable param)
	{
		ImageDownloadManager.Instance.StartCoroutine(
			ImageDownloadManager.Instance.LoadTexture(
				BackGroundUtil.HomeHeaderBgKind,
				bg)
		); 
		
		List<ILetter> letters = User.Me.MyLetters();
		foreach (ILetter letter in letters)
		{
			GameObject item = WhCommon.AddChild(table.gameObject, ResourceUtil.LoadPrefab("Prefab/HomeQuest/Popup/NewsListItemCtrl"));
			item.GetComponent<NewsListItemCtrl>().Init(letter, OnClickLetter);
		}

		// Called after all rows are added, so the table lays them out once.
		table.Reposition();
		
		FadeTweeners[VISIBLE].ResetToBeginning();
		FadeTweeners[VISIBLE].PlayForward();

		bannerCtrl.UpdateBanner();
	}

	public void OnClickLetter(ILetter letter)
	{
		Letter.Read(letter);
		PageLinkUtil.Open(letter);
	}

	public void FadeOut()
	{
		FadeTweeners[INVISIBLE].ResetToBeginning();
		FadeTweeners[INVISIBLE].PlayForward();
	}

	public void EndFadeOut()
	{
		OnClickClose();
	}
}
