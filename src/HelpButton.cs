/*
 * NGUI button that opens a web view popup when clicked. The popup shows a help page whose path is
 * chosen by the serialized mType and appended to BASE_URL. After that, the button's normal click
 * handling runs.
 */
using UnityEngine;
using System.Collections;


/// <summary>
/// NGUIのボタンに対してヘルプのコントロールを付与するクラス.
/// 押されたら各ヘルプのURLへ遷移する.
/// </summary>
public class HelpButton : UIButton { 
    //遷移先URL
    private const string BASE_URL = "http://help.example";
    private const string CARD_POWERUP_URL = "/news-release";
    private const string CARD_EVOL_URL = "/service-information";
    private const string CARD_BURST_URL = "/about-us";
    private const string CARD_INHERIT_URL = "/recruit";

    private const string MISSION_LIST_URL = "/recruit";
    private const string MISSION_GET_URL = "/recruit";

    private const string CARD_DICTIONARY_URL = "/recruit";
    private const string SKILL_DICTIONARY_URL = "/recruit";

	[HideInInspector]
	[SerializeField]
    private HELP_TYPE mType = HELP_TYPE.CARD_INHERIT;  //遷移先種別

    
    void Start() {
    }

    void Update() {
    }

    /// <summary>
    /// 自分が管理しているボタンが押されたら、管理している種別によりヘルプページに遷移する.
    /// </summary>
    protected override void OnClick() {

        // The popup prefab receives the address through the "UrlString" key of this table.
        Hashtable param = new Hashtable();
        param["UrlString"] = CreateURLString();
		WhSingletonMonoBehaviour<PopupManager>.Instance.CreatePopup("Prefab/WebView/WebViewPopup", param, null);
        // Base handling runs after the popup is requested, so the button's onClick handlers still
        // fire as they would for a plain button.
        base.OnClick();
    }

    /// <summary>
    /// 種別からヘルプ遷移先のURLを生成する.
    /// </summary>
    /// <returns>URLを返す.</returns>
    private string CreateURLString() {

        string url;

        switch (mType) {

            case HELP_TYPE.CARD_POWERUP:
                url = CARD_POWERUP_URL; break;

            case HELP_TYPE.CARD_EVOL:
                url = CARD_EVOL_URL; break;

            case HELP_TYPE.CARD_BURST:
                url = CARD_BURST_URL; break;

            case HELP_TYPE.CARD_INHERIT:
                url = CARD_INHERIT_URL; break;

            case HELP_TYPE.MISSION_LIST:
                url = MISSION_LIST_URL; break;

            case HELP_TYPE.MISSION_GET:
                url = MISSION_GET_URL; break;

            case HELP_TYPE.CARD_DICTIONARY:
                url = CARD_DICTIONARY_URL; break;

            case HELP_TYPE.SKILL_DICTIONARY:
                url = SKILL_DICTIONARY_URL; break;

            // An unknown type falls back to an empty path, so the result is BASE_URL alone.
            default:
                url = string.Empty; break;
        }

        return BASE_URL + url;
    }


	/// <summary>
	/// Unity saves enum fields by numeric value, so inserting or reordering members changes which
	/// page already-saved buttons open.
	/// </summary>
	public enum HELP_TYPE {
        CARD_POWERUP,       //カード強化
        CARD_EVOL,          //カード進化
        CARD_BURST,         //カードバースト
        CARD_INHERIT,       //カード継承

        MISSION_LIST,       //ミッション一覧

        MISSION_GET,        //ミッション報酬受取

        CARD_DICTIONARY,    //カード図鑑

        SKILL_DICTIONARY,   //スキル図鑑
	}
}
