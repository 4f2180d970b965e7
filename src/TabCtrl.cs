/*
 * Selects one tab in the list by index and deselects all others.
 */
using UnityEngine;
using System.Collections.Generic;

		/// <summary>
		/// デッキの装備タブを制御.
		/// </summary>
				   public class TabCtrl : MonoBehaviour {
		
		/// <summary>
		/// デッキの装備タブ.
		/// </summary>
		public List<Tab> tabs;


	public void setSelectTab(int num)
	{
		for( int i = 0 ; i < tabs.Count ; i++)
		{
			// An index outside the list leaves every tab deselected.
			tabs[i].setSelected(num == i);
		}
	}
}
