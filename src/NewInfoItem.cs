/*
 * Displays a caption and runs the callback given to Init when its button is clicked.
 */
using System;
using Object = UnityEngine.Object;
using UnityEngine;

public class NewInfoItem : MonoBehaviour
{
	public UILabel Label;

	private Action onClick;

	public void Init(string buttonLabel, Action onClick)
	{
		Label.text = buttonLabel;
		this.onClick = onClick;
	}

	public void OnClickButton()
	{
		this.onClick();
	}
}
