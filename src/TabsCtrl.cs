using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// デッキの大文字タブを制御.
/// </summary>
public class TabsCtrl : MonoBehaviour
{
	public enum TAB_NO
	{
		Tab1 = 0,
		Tab2 = 1,
		Tab3 = 2,
		/// <summary>
		/// Starting at Unknown makes the first setTabs call always apply.
		/// </summary>
		Unknown = 3,
	}
	/// <summary>
	/// タブテーブル.
	/// </summary>
	public UITable table;
	/// <summary>
	/// タブリスト.
	/// </summary>
	public List<Tabs> tabs;
	
	/// <summary>
	/// 装備中のタブID.
	/// </summary>
	private TAB_NO tabNo = TAB_NO.Unknown;

	public void ChangeTabDeck1()
	{
		setTabs(TAB_NO.Tab1);
	}
	public void ChangeTabDeck2()
	{
		setTabs(TAB_NO.Tab2);
	}
	public void ChangeTabDeck3()
	{
		setTabs(TAB_NO.Tab3);
	}

	/// <summary>
	/// タブを設定する.
	/// </summary>
	/// <param name='no'>
	/// 設定するタブID.
	/// </param>
	public void setTabs(TAB_NO no)
	{
		// Selecting the current tab again does nothing.
		if (tabNo == no) {
			return;
		}
		for (int i = 0; i < this.tabs.Count; i++) {
			// The tab order in the list must match the TAB_NO values.
			bool isOn = (i == (int)no);
			Tabs tabsComponent = this.tabs[i];
			tabsComponent.setONOff(isOn);
		}
		if (table != null)
		{
			StartCoroutine (reposition () );
		}
	}
	
	/// <summary>
	/// Reposition.
	/// </summary>
	private IEnumerator reposition()
	{
		// Waits one frame so the contents switched on above are laid out before the table
		// repositions.
		yield return null;
		this.table.Reposition ();
	}
}
