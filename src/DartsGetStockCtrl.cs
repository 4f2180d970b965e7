/*
 * Holds two UITexture arrays for the stock display: textures for the item won this run, indexed by
 * CurrentStep-1, and textures for items held from earlier steps. DartsGachaMain picks the 4-step
 * or 5-step instance by MaxStep and fills both.
 */
using UnityEngine;

/*======================================================================================
* DartsGetStockCtrl.cs
*
* ダーツガチャで受け取ったアイテムをコレクションします
=======================================================================================*/
public class DartsGetStockCtrl : MonoBehaviour {
	/*======================================================================================
	* [SerializeField] 変数
	=======================================================================================*/
	[SerializeField]
	private UITexture[] m_StockGetItemTexture;
	
	/// <summary>
	/// Index jj shows the item won at step jj+1; DartsGachaMain fills and shows entries below
	/// CurrentStep-1.
	/// </summary>
	[SerializeField]
	private UITexture[] m_StockHoldItemTeture;
	
	/*======================================================================================
	* public 変数
	=======================================================================================*/
	public UITexture[] StockGetItemTextures { get{ return m_StockGetItemTexture; } }
	public UITexture[] StockHoldItemTextures{ get{ return m_StockHoldItemTeture; } }
}
