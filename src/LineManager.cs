using UnityEngine;

public class LineManager : WhSingletonMonoBehaviour<LineManager>
{
    public static void SendLineMessage(string message)
    {
        // The message is URL-escaped so spaces, ampersands and non-ASCII text survive as a single
        // query value.
        string url = "http://line.me/R/msg/text/?" + WWW.EscapeURL(message);
        Application.OpenURL(url);
    }
}
