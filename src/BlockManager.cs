/*
 * Keeps a touch-blocking overlay shown while any caller holds a block, using showCount as a
 * reference count. It also holds one block of its own while the on-screen keyboard is visible.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BlockManager : WhSingletonMonoBehaviour<BlockManager> {

	TouchBlock	_TouchBlock;
	
	public int showCount = 0;
	private bool isBlockKeyboard = false;

	void Start(){

	}

	/// <summary>
	/// isBlockKeyboard lets the keyboard hold at most one count, taken when the keyboard appears
	/// and released when it hides.
	/// </summary>
	void Update() {
		if (this.isBlockKeyboard && !TouchScreenKeyboard.visible) {
			this.Hide ();
			this.isBlockKeyboard = false;
		} else if (!this.isBlockKeyboard && TouchScreenKeyboard.visible) {
			this.Show ();
			this.isBlockKeyboard = true;
		}
	}
	
	public void  Show(){
		// The count goes up even if the overlay object is not found. Example: Show, Show, Hide
		// leaves a count of 1, and the overlay stays shown.
		showCount++;
		if( WhCommon.FindObj(ref _TouchBlock) && _TouchBlock.IsShow == false ){

			_TouchBlock.Show();
		}
	}
	public void  Hide(){
		if (showCount > 0) {
			showCount--;
			if (showCount == 0 && WhCommon.FindObj(ref _TouchBlock) && _TouchBlock.IsShow == true) {
				_TouchBlock.Hide();
			}
		}
	}
	/// <summary>
	/// Clears the counts of all holders at once, but only when the overlay is found.
	/// </summary>
	public void HideAll() {
		if (WhCommon.FindObj (ref _TouchBlock)) {
			showCount = 0;
			_TouchBlock.Hide();
		}
	}

	public bool IsBlock{ get{ return _TouchBlock.IsShow; } }
	
	/// <summary>
	/// イベント周りで使用している未使用アセットを解放する関数
	/// [タイトルへ戻る] でロードするため、使われないままメモリ上に乗り続けている画像とかをアンロードする
	/// </summary>
	public void UnloadUnusedAssetsWithBlock()
	{
		StartCoroutine(unloadUnusedAssetsWithBlockImpl());
	}

	/// <summary>
	/// Resources.UnloadUnusedAssetsを呼ぶだけ
	/// ブロックしながら呼ぶために間に挟んだ関数
	/// </summary>
	/// <returns></returns>
	IEnumerator unloadUnusedAssetsWithBlockImpl() {
		// ブロック
		WhSingletonMonoBehaviour<BlockManager>.Instance.Show ();
		
		// 未使用アセットの解放
		yield return Resources.UnloadUnusedAssets ();
		
		// ブロック解除
		WhSingletonMonoBehaviour<BlockManager>.Instance.Hide ();
	}
}
