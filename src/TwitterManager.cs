/*
 * Posts a message to Twitter through the Android Twitter plugin singleton. Start registers the
 * event listeners and initialises the plugin. SendTwitterMessage stores the message, then opens
 * the post popup at once if the user is authenticated; otherwise it starts authentication, and
 * OnAuth opens the same popup once that succeeds. The popup receives the stored message as its
 * default text, along with a length limit and a callback that takes the edited text.
 */
using System;
using UnityEngine;
using System.Collections;

public class TwitterManager : WhSingletonMonoBehaviour<TwitterManager> {
	/// <summary>
	/// Passed to the popup as its maximum message length.
	/// </summary>
	private static int MAX_TWITTER_MESSAGE_LENGH = 140;

	private static string TWITTER_CONSUMER_KEY = "YOUR_TWITTER_CONSUMER_KEY";
	private static string TWITTER_CONSUMER_SECRET = "YOUR_TWITTER_CONSUMER_SECRET";

	private string message;

	void Start () {
		Singleton<AndroidTwitterManager>.instance.addEventListener("twitter_inited", new EventHandlerFunction(OnInit));
		Singleton<AndroidTwitterManager>.instance.addEventListener("authentication_succeeded", new EventHandlerFunction(OnAuth));
		
		// add event handlers
		Singleton<AndroidTwitterManager>.instance.addEventListener("post_succeeded", new EventHandlerFunction(OnPost));
		Singleton<AndroidTwitterManager>.instance.addEventListener("post_failed", new EventHandlerFunction(OnPostFailed));

		// Init your app with twitter credentials
		Singleton<AndroidTwitterManager>.instance.Init(TWITTER_CONSUMER_KEY, TWITTER_CONSUMER_SECRET);
	}

	public static void SendTwitterMessage( string message ) {
		// Stored before the authentication check so that the popup opened later from OnAuth still
		// has the message.
		WhSingletonMonoBehaviour<TwitterManager>.Instance.message = message;
		if( !Singleton<AndroidTwitterManager>.instance.IsAuthed ) {
			Singleton<AndroidTwitterManager>.instance.AuthenticateUser();
			return;
		} else {
			WhSingletonMonoBehaviour<TwitterManager>.Instance.ShowPostTwitterPopup();
		}
	}

	void OnPost() {
		Debug.Log("Congrats, you just postet something to twitter");
	}

	void OnPostFailed() {
		Debug.Log("Opps, post failed, something was wrong twitter");
	}
	void OnInit() {
		Debug.Log("On Init twitter");
	}

	void OnAuth() {
		// user was authenticated
		ShowPostTwitterPopup();
	}

	private void ShowPostTwitterPopup() {
		// Handed to the popup as postAction, and forwards the text it receives to
		// OnTwitterMessageEdited.
		Action<string> action = delegate( string msg ) {
			OnTwitterMessageEdited( msg );
		};

		Hashtable data = new Hashtable();
		data["maxMessageLength"] = MAX_TWITTER_MESSAGE_LENGH;
		data["defaultMessage"] = message;
		data["postAction"] = action;
		data["title"] = "Twitterに投稿しよう！";
		PopupManager.Instance.CreatePopup( "Prefab/SNS/SNSPostPopup", data );
	}

	private void OnTwitterMessageEdited( string message ) {
	}
}
