/*
 * A tag badge whose background widens by font size times character count; GetWidth reports that
 * width so the next tag can be placed after it.
 */
using UnityEngine;

public class ListItemSkillTagCtrl : MonoBehaviour {

	[SerializeField]
	UILabel tagLabel;

	[SerializeField]
	UISprite bgSprite;

	public void Init(string tag)
	{
		this.tagLabel.text = tag;
		this.bgSprite.width += this.tagLabel.fontSize * tag.Length;
	}

	public int GetWidth()
	{
		return this.bgSprite.width;
	}
}
