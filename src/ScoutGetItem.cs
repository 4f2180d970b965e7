/*
 * Exposes the pickup icon's Inspector-assigned animator and texture; the controller loads the icon
 * into the texture and plays the named state.
 */
using UnityEngine;

public class ScoutGetItem : MonoBehaviour {

	public static readonly string ANIME_ITEM_START = "ScoutGetItem";

	[SerializeField] private Animator m_ItemAnimator;
	public Animator ItemAnimator{ get{ return m_ItemAnimator; } }
	[SerializeField] private UITexture m_Texture;
	public UITexture IconUITexture{ get{ return m_Texture; } }
}
