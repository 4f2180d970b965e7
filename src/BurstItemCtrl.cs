/*
 * Shows how many R, SR and SSR burst items the player holds, as "☓" followed by the count.
 */
using UnityEngine;
using System.Collections.Generic;

public class BurstItemCtrl : MonoBehaviour {

	public UILabel burstItemRNumLabel;
	public UILabel burstItemSRNumLabel;
	public UILabel burstItemSSRNumLabel;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void UpdateBurstItemCount(Dictionary<int, UserItem> burstItems) {
		// "2":"バースト強化薬（R）", "3":"バースト強化薬（SR）", "4":"バースト強化薬（SSR）"

		displayItemCount(burstItems[2], burstItemRNumLabel);
		displayItemCount(burstItems[3], burstItemSRNumLabel);
		displayItemCount(burstItems[4], burstItemSSRNumLabel);
	}

	void displayItemCount(UserItem burstItem, UILabel label) {
		if (burstItem != null) {
			string str = "☓" + burstItem.Amount.ToString();
			label.text = str;
		} else {
			label.text = "☓0";
		}
	}
}
