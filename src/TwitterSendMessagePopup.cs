/*
 * Popup that takes no parameters and closes through BasePopup's behaviour.
 */
using System.Collections;
using UnityEngine;
using JsonFx.Json;


public class TwitterSendMessagePopup : BasePopup
{
	public override void Init(System.Collections.Hashtable param){}
	
	public override void OnClickClose()
	{
		base.OnClickClose();
	}
}
