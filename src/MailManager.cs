using UnityEngine;

public class MailManager : WhSingletonMonoBehaviour<MailManager>
{
	public static void SendMailMessage(string title , string message)
	{
		// Subject and body are appended unescaped, so any '&' or '#' inside them splits or
		// truncates the mailto URI.
		string url = "mailto:?subject=" + title + "&body=" + message;
		Application.OpenURL(url);
	}
}
