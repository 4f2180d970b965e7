/*
 * Holds two inspector-assigned labels for a chat stamp item and has no behaviour of its own.
 */
using UnityEngine;


public class ChatStampItemCtrl : MonoBehaviour
{

	[SerializeField]
	private UILabel nameLabel;

	[SerializeField]
	private UILabel dateLabel;
}
