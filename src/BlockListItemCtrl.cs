/*
 * Block-list row. Init stores the removal callback, starts loading the leader card's face image
 * into IconTexture, and then fills the shared row fields through the base Init; the remove button
 * passes the row's user to that callback.
 */
using UnityEngine;
using System.Collections;

public class BlockListItemCtrl : BaseUserListItemCtrl
{
	public void Init(User user, System.Action<User> OnRemove, System.Collections.Hashtable param = null)
	{
		RemoveAction = OnRemove;

        StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(user.LeaderCard, CARD_PING_TYPE.Face256, IconTexture));

		// BaseUserListItemCtrl
		Init(user, param);
	}

	public void OnRemoveBlock()
	{
		RemoveAction(user);
	}

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public UITexture IconTexture;

	private System.Action<User> RemoveAction;
}
