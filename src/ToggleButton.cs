/*
 * NGUI button that flips between on and off on each click, shows the matching sprite and runs the
 * on or off handler list before the usual onClick list.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// トグルボタン.
/// 大文字タブの、追加カテゴリが0以外ならOnに、0ならOffになる.
/// </summary>
public class ToggleButton : UIButton
{
	
	public List<EventDelegate> onStatusOn = new List<EventDelegate> ();
	public List<EventDelegate> onStatusOff = new List<EventDelegate> ();
	
	public UISprite onSprite;
	public UISprite offSprite;
	
	private bool isOn = false;
	
	// Use this for initialization
	void Start ()
	{
		updateSprite ();
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	
	public void switchStatus ()
	{
		isOn = !isOn;
		updateSprite ();
	}
	
	/// <summary>
	/// Sets the state and sprites without running any handler lists.
	/// </summary>
	public void setStatus (bool isOn)
	{
		this.isOn = isOn;
		updateSprite ();
	}

	public bool getStatus()
	{
		return this.isOn;
	}
	
	protected override void OnClick ()
	{
		if (isEnabled) {
			switchStatus ();
			// current is set around the handler lists so handlers can read the clicked button.
			current = this;
			if (isOn) {
				EventDelegate.Execute (this.onStatusOn);
			} else {
				EventDelegate.Execute (this.onStatusOff);
			}
			EventDelegate.Execute (onClick);
			current = null;
		}
	}
	
	private void updateSprite ()
	{
		// Exactly one of the two sprites is visible at a time.
		this.onSprite.enabled = isOn;
		this.offSprite.enabled = !isOn;
	}
}
