/*
 * Drives the story dialogue view. Show activates the root and runs init, which loads the story
 * atlas once and gives it to the portraits, text frames and tap arrows. SetChara then picks the
 * left or right side, builds sprite names from the character and face, and applies font size and
 * offsets from the story's options, while SetText writes to both labels. Clear drops the atlases,
 * hides every part and resets the init flag, so the next Show loads the atlas again. The mini
 * tutorial methods call Clear and reuse the view to show an image loaded by ImageDownloadManager.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// StoryViewer
/// 画像共通エリア
/// </summary>
public class StoryViewer : MonoBehaviour
{
	public GameObject Root; // Viewer全体.
	public GameObject DialogRoot; // ダイアログ設定用.
	public GameObject TouchBlock; // BG独立.
	public GameObject BG; // BGエリア.
	public UISprite CharaL; // キャラ立ち絵.
	public UISprite CharaR;
	public UISprite TextFrameL; // テキストエリア.
	public UILabel TextLabelL;
	public GameObject TapAlertL; // タップアニメ.
	public UISprite TextFrameR;
	public UILabel TextLabelR;
	public GameObject TapAlertR;

	public GameObject MiniTutorialInfo;	// ミニチュートリアルの置き換え
	public GameObject InfoTexture;

	public GameObject CloseButton;	// ミニチュートリアル終了ボタン

	/// <summary>
	/// Set by init and reset by Clear, so the atlas prefab is loaded at most once between two Clear
	/// calls.
	/// </summary>
	private bool inited = false;
	/// <summary>
	/// Base local Y for both text labels; SetChara adds TextOffsetY to it, so an offset of -20 puts
	/// the labels at 135.
	/// </summary>
	private int baseTextY = 155;
	
	/// <summary>
	/// init
	/// </summary>
	public void init()
	{
		// Repeated Show calls land here and skip reloading the prefab.
		if (this.inited) {
			return;
		}
		// Prefabをロード.
		GameObject t = ResourceUtil.LoadPrefab("Atlas/Story/AtlasStory");
		UIAtlas atlas = t.GetComponent<UIAtlas>();
		// アトラス生成.
		this.TapAlertL.GetComponent<UISprite>().atlas = atlas;
		// Both tap arrows start as "arrow_small" until SetChara renames the one on the active
		// side.
		this.TapAlertL.GetComponent<UISprite>().spriteName = "arrow_small";
		this.TapAlertR.GetComponent<UISprite>().atlas = atlas;
		this.TapAlertR.GetComponent<UISprite>().spriteName = "arrow_small";
		TextFrameL.atlas = atlas;
		TextFrameR.atlas = atlas;
		CharaL.atlas = atlas;
		CharaR.atlas = atlas;

		this.inited = true;
	}


	/// <summary>
	/// Clear
	/// atlas削除.
	/// </summary>
	public void Clear()
	{
		// The flag is cleared with the atlases, because sprites without an atlas cannot draw until
		// init assigns them again.
		this.inited = false;
		this.TapAlertL.GetComponent<UISprite>().atlas = null;
		this.TapAlertR.GetComponent<UISprite>().atlas = null;
		this.TextFrameL.atlas = null;
		this.TextFrameR.atlas = null;
		this.CharaL.atlas = null;
		this.CharaR.atlas = null;

		this.TapAlertL.SetActive(false);
		this.TapAlertR.SetActive(false);
		this.TextFrameL.gameObject.SetActive(false);
		this.TextFrameR.gameObject.SetActive(false);
		this.CharaL.gameObject.SetActive(false);
		this.CharaR.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Unlike HideMiniTutorialInfo, this also drops the info texture reference.
	/// </summary>
	public void MiniTutorialInfoClear () {
		this.MiniTutorialInfo.SetActive(false);

		this.InfoTexture.GetComponent<UITexture>().mainTexture = null;
	}


	/// <summary>
	/// Taps on the view are passed on to the StoryManager singleton.
	/// </summary>
	public void Tap() {
		StoryManager.Instance.Tap();
	}

	/// <summary>
	/// SetChara
	/// </summary>
	public void SetChara(Story story)
	{
		// Hero keeps the empty name, so its sprites become "_" plus the face, "hukidashi_" and
		// "arrow_".
		string name = string.Empty;
		switch( story._Chara ) {
		case Story.CHARA.Hero: name = string.Empty; break; // 主人公
		case Story.CHARA.Arena: name = "arena"; break; // アリーナ
		case Story.CHARA.Limina: name = "limina"; break; // リミナ
		case Story.CHARA.Devil: name = "maou"; break; // 魔王
		}
		if (name != null) {
			// Any position other than Left or Right leaves portraits and frames as they were.
			switch(story._CharaPos) {
			case Story.CHARA_POS.Left:
				// テキストを左に.
				this.CharaL.GetComponent<UISprite>().spriteName = 
					name + "_" + story._Face.ToString().ToLower(); // 表情を文字変換で.
				this.TextFrameL.gameObject.SetActive( true ); 
				this.TextFrameL.GetComponent<UISprite>().spriteName = "hukidashi_" + name;
				this.TextFrameR.gameObject.SetActive( false );
				this.TapAlertL.GetComponent<UISprite>().spriteName = "arrow_" + name; // タップアニメ.
				this.CharaL.gameObject.SetActive( true );
				this.CharaR.gameObject.SetActive( false );
				break;
			case Story.CHARA_POS.Right:
				// テキストを右に.
				this.CharaR.GetComponent<UISprite>().spriteName = 
					name + "_" + story._Face.ToString().ToLower(); // 表情を文字変換で.
				this.TextFrameR.gameObject.SetActive( true ); 
				this.TextFrameR.GetComponent<UISprite>().spriteName = "hukidashi_" + name;
				this.TextFrameL.gameObject.SetActive( false );
				this.TapAlertR.GetComponent<UISprite>().spriteName = "arrow_" + name; // タップアニメ.
				this.CharaL.gameObject.SetActive( false );
				this.CharaR.gameObject.SetActive( true );
				break;
			}
		}

		// 黒シートのヒデ消し.
		this.BG.SetActive( story._HideBlackSheet == false ); // パネル表示は逆になるので反転でさせる.

		this.TextLabelL.fontSize = story._Options.FontSize ;
		this.TextLabelR.fontSize = story._Options.FontSize ;
		// The text offset is relative to baseTextY.
		this.TextLabelL.transform.SetLocalY(this.baseTextY + story._Options.TextOffsetY);
		this.TextLabelR.transform.SetLocalY(this.baseTextY + story._Options.TextOffsetY);

		// The dialog offset is applied as an absolute local Y, with no base added.
		this.DialogRoot.transform.SetLocalY(story._Options.DialogOffsetY);

	}

	/// <summary>
	/// SetText
	/// </summary>
	public void SetText(string text)
	{
		// Both labels get the same text; only the frame SetChara left active is seen.
		this.TextLabelL.text = text;
		this.TextLabelR.text = text;
	}

	/// <summary>
	/// Show
	/// </summary>
	public void Show() {
		Root.SetActive( true );
		// Root is activated before init, and init returns at once when the atlas is already set.
		this.init ();
	}

	/// <summary>
	/// Hide
	/// </summary>
	public void Hide() {
		Root.SetActive( false );
	}

	/// <summary>
	/// BGHide.
	/// </summary>
	public void BgHide() {
		// Only the background goes away; the next SetChara sets it again from _HideBlackSheet.
		BG.SetActive( false );
	}

	/// <summary>
	/// EnableBGTouch.
	/// </summary>
	public void EnableBGTouch() {
		// With its collider enabled, TouchBlock catches taps on the background area.
		this.TouchBlock.GetComponent<BoxCollider>().enabled = true;
	}

	/// <summary>
	/// DisableBGTouch.
	/// </summary>
	public void DisableBGTouch() {
		this.TouchBlock.GetComponent<BoxCollider>().enabled = false;
	}
	public IEnumerator ShowMiniTutorialInfo(string baseDirName, string fileName, int version)
	{
		// Clear hides the portraits and frames and drops their atlases, so story display needs
		// Show again afterwards.
		Clear ();

		MiniTutorialInfo.SetActive(true);
		// Yields until the download coroutine has put the image into InfoTexture.
		yield return StartCoroutine(ImageDownloadManager.Instance.LoadTexture(baseDirName, fileName, version, InfoTexture.GetComponent<UITexture>()));
	}

	public IEnumerator ShowMiniTutorialInfo(Setting.User.MiniTutorialType miniTutorialType)
	{
		Clear ();
		MiniTutorialInfo.SetActive(true);
		// This overload selects the image by tutorial type and always passes version 1.
		yield return StartCoroutine(ImageDownloadManager.Instance.LoadTexture(miniTutorialType, 1, InfoTexture.GetComponent<UITexture>()));
	}

	public void HideMiniTutorialInfo()
	{
		// The loaded texture stays on InfoTexture here; MiniTutorialInfoClear is the method that
		// releases it.
		Clear ();
		MiniTutorialInfo.SetActive(false);
	}
}
