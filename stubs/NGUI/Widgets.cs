// Stand-in for NGUI's widgets (UIRect, UIWidget, UILabel, UISprite, UITexture, UIAtlas, UIPanel, NGUIText...): they keep their values and draw nothing.
using System.Collections.Generic;
using UnityEngine;

public class UIRect : MonoBehaviour
{
	protected float mAlpha = 1f;
	bool mStarted;

	public virtual float alpha { get { return mAlpha; } set { mAlpha = value; } }

	protected virtual void OnInit() { }
	protected void Start() { mStarted = true; OnInit(); }
	protected void OnEnable() { if (mStarted) OnInit(); }
}

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	protected Color mColor = Color.white;
	public UIDrawCall drawCall;

	public Color color { get { return mColor; } set { mColor = value; } }
	public override float alpha { get { return mColor.a; } set { mColor.a = value; } }
	public int width { get; set; } = 100;
	public int height { get; set; } = 100;
	public int depth { get; set; }
	public Pivot pivot { get; set; } = Pivot.Center;
	public virtual Texture mainTexture { get; set; }
	public virtual Material material { get; set; }

	public Vector3 localCenter
	{
		get { int p = (int)pivot; return new Vector3((0.5f - (p % 3) * 0.5f) * width, ((p / 3) * 0.5f - 0.5f) * height, 0f); }
	}
}

public class UILabel : UIWidget
{
	string mText = "";

	public string text { get { return mText; } set { mText = value ?? ""; } }
	public int fontSize { get; set; } = 16;
	public bool applyGradient { get; set; }
	public Color gradientTop { get; set; } = Color.white;
	public Color gradientBottom { get; set; } = Color.white;
	public Font trueTypeFont { get; set; }
	public int maxLineCount { get; set; }
	public int spacingY { get; set; }

	public void UpdateNGUIText()
	{
		NGUIText.fontSize = fontSize;
		NGUIText.spacingY = spacingY;
		NGUIText.rectWidth = width;
		NGUIText.maxLines = maxLineCount;
		NGUIText.Update();
	}
}

// 文字幅は半角 fontSize/2、全角 fontSize とみなす
public static class NGUIText
{
	public static int fontSize = 16, spacingY, rectWidth = 1000000, maxLines;
	static float lineHeight = 16f;

	public static void Update() { lineHeight = fontSize + spacingY; }

	public static Vector2 CalculatePrintedSize(string text)
	{
		if (string.IsNullOrEmpty(text)) return Vector2.zero;
		int lines = 1;
		float x = 0f, maxX = 0f;
		foreach (char c in text)
		{
			if (c == '\n') { lines++; x = 0f; continue; }
			float w = c < 0x100 ? fontSize * 0.5f : fontSize;
			if (x > 0f && x + w > rectWidth) { lines++; x = 0f; }
			x += w;
			if (x > maxX) maxX = x;
		}
		if (maxLines > 0 && lines > maxLines) lines = maxLines;
		return new Vector2(maxX, lines * lineHeight - spacingY);
	}
}

public class UIBasicSprite : UIWidget
{
	float mFill = 1f;

	public float fillAmount { get { return mFill; } set { mFill = value < 0f ? 0f : value > 1f ? 1f : value; } }
}

public class UISprite : UIBasicSprite
{
	public string spriteName { get; set; }
	public UIAtlas atlas { get; set; }

	public UISpriteData GetAtlasSprite() { return atlas != null ? atlas.GetSprite(spriteName) : null; }
}

public class UITexture : UIBasicSprite
{
	public Rect uvRect { get; set; } = new Rect(0f, 0f, 1f, 1f);
}

public class UISpriteData
{
	public string name = "Sprite";
	public int x, y, width, height;

	public void SetRect(int x, int y, int width, int height) { this.x = x; this.y = y; this.width = width; this.height = height; }
}

public class UIAtlas : MonoBehaviour
{
	public List<UISpriteData> spriteList { get; set; } = new List<UISpriteData>();
	public Material spriteMaterial { get; set; }

	public UISpriteData GetSprite(string name) { return spriteList.Find(s => s.name == name); }
	public List<string> GetListOfSprites() { return spriteList.ConvertAll(s => s.name); }
}

public class UIPanel : UIRect
{
	public int depth { get; set; }
	public Vector2 clipOffset { get; set; }
	/// <summary>
	/// Zero until SetRect here; NGUI's reports the clip size, or the screen size for an unclipped
	/// panel.
	/// </summary>
	public float width { get; private set; }
	public float height { get; private set; }

	/// <summary>
	/// Does nothing in this stub; NGUI marks the panel's draw calls for rebuilding.
	/// </summary>
	public void SetDirty() { }
	/// <summary>
	/// x and y are ignored here; NGUI's also places the clip region by them.
	/// </summary>
	public void SetRect(float x, float y, float width, float height) { this.width = width; this.height = height; }
}

public class UIDrawCall : MonoBehaviour
{
	public Material dynamicMaterial { get; set; }
}

public class UIRoot : MonoBehaviour { }
