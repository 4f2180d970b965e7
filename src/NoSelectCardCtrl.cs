/*
 * Forwards a tap on the box to the action given in Init, which must be called first.
 */
using System;

using UnityEngine;

public class NoSelectCardCtrl : MonoBehaviour
{
	//コールバック
	private Action onClickSelect;

	//初期化を行う
	public void Init(CardBaseTabCtrl ctrl, Action onClickSelect)
	{
		this.onClickSelect = onClickSelect;
	}

	//未所持BOXがタップされた場合に呼ばれる
	public void OnClickSlect()
	{
		onClickSelect();
	}
}
