using UnityEngine;

public class MailManager : WhSingletonMonoBehaviour<MailManager>
{
	public static void SendMailMessage(string title , string message)
	{
		// Subject and body are percent-encoded, so any '&', '#', '%' or newline inside them
		// stays within its own field of the mailto URI.
		string url = "mailto:?subject=" + System.Uri.EscapeDataString(title) + "&body=" + System.Uri.EscapeDataString(message);
		Application.OpenURL(url);
	}
}
