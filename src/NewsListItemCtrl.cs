/*
 * List row that shows a letter label or custom text and forwards a click to the callbacks set by
 * Init or InitCustom.
 */
using System;
using UnityEngine;

public class NewsListItemCtrl : MonoBehaviour
{
	[SerializeField] private UILabel label;
	private ILetter userLetter;
	
	private Action<ILetter> onClickLetter;
	private Action onClickLetterCustom;

	void Start()
	{
	
	}
	
	void Update()
	{
	
	}

	public void Init(ILetter userLetter, Action<ILetter> onClickLetter)
	{
		label.text = userLetter.Label;
		this.userLetter = userLetter;
		this.onClickLetter = onClickLetter;
	}

	public void InitCustom(string text, Action onClickLetterCustom)
	{
		label.text = text;
		this.onClickLetterCustom = onClickLetterCustom;
	}

	/// <summary>
	/// If both Init and InitCustom were called, both callbacks fire; the letter passed is the one
	/// Init stored.
	/// </summary>
	public void OnClickLetter()
	{
		if (onClickLetter != null)
		{
			onClickLetter(userLetter);
		}
		if (onClickLetterCustom != null)
		{
			onClickLetterCustom();
		}
	}
}
