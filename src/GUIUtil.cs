/*
 * Builds Unity colors from 0-255 channel values and wraps text in "[rrggbb]text[-]" color tags.
 */
using UnityEngine;

public class GUIUtil
{
    public GUIUtil() {}

    public static Color CreateColor(int r, int g, int b, int a = 255)
    {
        return new Color(r / 255.0f, g / 255.0f, b / 255.0f, a / 255.0f);
    }

    public static string AddColorTag(int r, int g, int b, string str)
    {
        // Each channel prints as two lowercase hex digits, so 255, 0, 0 gives "[ff0000]".
        return "[" + r.ToString("x2") + g.ToString("x2") + b.ToString("x2") + "]" + str + "[-]";
    }

	public static string AddColorTag(float r, float g, float b, string str) {
		return AddColorTag((int)(r * 255), (int)(g * 255), (int)(b * 255), str);
	}
}
