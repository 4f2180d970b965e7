/*
 * Shows a string as a row of atlas sprites under Table. The text setter turns each character into
 * the sprite name "<FontType>_<name>" via getSpriteName, sizes each child to its atlas sprite, and
 * hides unused children after renaming them "xxx". RePosition then lays out Table and shifts it
 * for Align and Scale. Only existing children are filled, so at most Table.Children.Count
 * characters show; longer text shows its first characters in either mode.
 */
using UnityEngine;

public class SpriteLabel : MonoBehaviour
{
    public enum FontType
    {
        font_time,
        font_bp,
        font_damage,
        font_time_s,
        font_combo,
        font_mini_combo,
        font_p_dam,
        font_cutin,
        font_exp,
        font_ap,
        font_expap,
        font_bossdamage,
        font_bossnum1,
        font_bossnum2,
		font_combo_factor,
		font_combo_big,
		font_guild_battle_event_king,
		font_guild_battle_event_king_small,
		font_guild_battle_event_king_for_damage,
		font_hero_bonus,
    }
    public enum Align
    {
        Left,
        Center,
        Right
    }
    public SpriteAlign Table;
    public UIAtlas Atlas;
    public GameObject LabelElementPrefab;
    public FontType _FontType;
    public Align _Align;
    public bool IsSortAsc;
    public int MaxDigit;
    public float Scale = 1;

    string _text;
    public string text
    {
        get {
            return _text;
        }
        set {
            // Every assignment rewrites all children of Table; a null value throws at
            // value.Length.
            _text = value;
            if (IsSortAsc) {//左詰
                // Child i shows character i and is named by its index, so "12" with four children
                // fills children 0 and 1 and hides 2 and 3.
                for (int i = 0; i < Table.Children.Count; ++i) {
                    if (i < value.Length) {
                        string str = value.Substring(i, 1);
                        Table.Children[i].GetComponent<UISprite>().spriteName = getSpriteName(str);
                        UISpriteData data = Table.Children[i].GetComponent<UISprite>().GetAtlasSprite();
                        Table.Children[i].name = i.ToString();
                        // Width and height come from the atlas entry, so each glyph keeps its own
                        // size.
                        Table.Children[i].GetComponent<UISprite>().width = data.width;
                        Table.Children[i].GetComponent<UISprite>().height = data.height;
                        Table.Children[i].gameObject.SetActive(true);
                    }
                    else {
                        Table.Children[i].gameObject.name = "xxx";
                        Table.Children[i].gameObject.SetActive(false);
                    }
                }
            }
            else {
                // This mode fills from the last child backward while reading the text from the
                // front. With five children and "123", child 4 gets '1', child 3 '2', child 2 '3',
                // and children 1 and 0 are hidden.
                int digcnt = 0;
                for (int i = Table.Children.Count - 1; i >= 0; --i) {
                    if (Table.Children.Count - value.Length <= i) {
                        string str = value.Substring(digcnt++, 1);
                        Table.Children[i].GetComponent<UISprite>().spriteName = getSpriteName(str);
                        UISpriteData data = Table.Children[i].GetComponent<UISprite>().GetAtlasSprite();
                        // Names count from the end of the text, so in that example '1', '2' and
                        // '3' are named "02", "01" and "00".
                        Table.Children[i].name = string.Format("{0:D2}", value.Length - digcnt);
                        Table.Children[i].GetComponent<UISprite>().width = data.width;
                        Table.Children[i].GetComponent<UISprite>().height = data.height;
                        Table.Children[i].gameObject.SetActive(true);
                    }
                    else {
                        Table.Children[i].gameObject.name = "xxx";
                        Table.Children[i].gameObject.SetActive(false);
                    }
                }

            }

            // Layout runs after every assignment, even when the text is unchanged.
            RePosition();
        }
    }

    void Start()
    {
    }

    /// <summary>
    /// ContextMenu adds an "Execute" entry to the component's Inspector menu so RePosition can be
    /// run by hand.
    /// </summary>
    [ContextMenu ("Execute")]
    public void RePosition()
    {
        Table.Reposition(IsSortAsc);

        // Left places the table at x 0, while Center and Right shift it left by half or all of
        // Table.CurrentX times Scale; CurrentX 60 and Scale 1 give -30 and -60.
        if (_Align == Align.Left) {
            Table.transform.SetLocalX(0);
        }
        else if (_Align == Align.Center) {
            Table.transform.SetLocalX(-Table.CurrentX * Scale / 2);
        }
        else if (_Align == Align.Right) {
            Table.transform.SetLocalX(-Table.CurrentX * Scale);
        }
        
    }

    public string getSpriteName(string str)
    {
        // Symbols and 万/億 map to word suffixes and any other character is used as is, so with
        // font_time ":" becomes "font_time_colon" and "5" becomes "font_time_5".
        switch (str) {
            case ":":
                str = "colon";
                break;
            case ",":
                str = "comma";
                break;
            case "/":
                str = "slash";
                break;
            case ".":
                str = "dot";
                break;
            case "%":
                str = "percent";
                break;
            case "万":
                str = "man";
                break;
            case "億":
                str = "oku";
                break;
            case "#":
                str = "combo";
                break;
            case "+":
                str = "plus";
                break;
            case "$":
                str = "medalp";
                break;
			case "'":
				str = "seconds";
				break;
			case "(":
				str = "extension_front";
				break;
			case ")":
				str = "extension_back";
				break;
			case "[":
				str = "prefix";
				break;
			case "]":
				str = "suffix";
				break;
        }

        return _FontType.ToString() + "_" + str;
    }

    void Update()
    {
    }
}
