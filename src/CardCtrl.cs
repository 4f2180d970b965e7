/*
 * Fills one deck card view from a UserDeckCard. InitParams zeroes the card's local x and y, writes
 * the card name, picks the kind colour and text from IsHuman, turns on the leader or normal button
 * set with a matching background alpha, and adds a status page child built from the prefab. The
 * change and remove handlers look up the scene object named UserDeckCtrl by name.
 */
using UnityEngine;

public class CardCtrl : MonoBehaviour {

    [SerializeField]
    public string L_ATTACK; // 物理
    [SerializeField]
    public string L_MAGIC;  // 魔法

    /// <summary>
    /// Set by InitParams and null until it has run.
    /// </summary>
    private UserDeckCard userDeckCard;

    //カード部品群
    [SerializeField]
    public UISprite      _SpriteBg;
    [SerializeField]
    public UISprite      _SpriteKindColor;
    [SerializeField]
    public UILabel       _LabelKind;
    [SerializeField]
    public UILabel       _LabelName;
    [SerializeField]
    public GameObject    _ObjBtnSets;
    [SerializeField]
    public GameObject   _ObjBtnSetsMain;

    //ステータスページ
    [SerializeField]
    public GameObject _PrefabCardStatus;    // CardStatusのプレハブ
    private GameObject _ObjCardStatus;      // CardStatusのインスタンス

    void Awake () {
    }

    void Start () {
    }

    void Update () {
    }

    public void InitParams( UserDeckCard userDeckCard){
        // Only x and y are reset to zero and z is kept, so the card sits at its parent's origin.
        var p = transform.localPosition;  // 設定前の数値直してます。this.transform.position = p; で1280に戻る
        p.x = 0.0f;
        p.y = 0.0f;
        transform.localPosition = p;

        this.userDeckCard = userDeckCard;

        // カード名
        _LabelName.text = userDeckCard.UserCard.Card.Label;

        // 物理/魔法
        if ( userDeckCard.UserCard.Card.IsHuman ) {
            // IsHuman true gives a translucent red strip (alpha 0.3) with the L_ATTACK text, and
            // otherwise a translucent blue strip with L_MAGIC.
            _SpriteKindColor.color = new Color(1,0,0,0.3f);
            _LabelKind.text = L_ATTACK;
        } else {
            _SpriteKindColor.color = new Color(0,0,1,0.3f);
            _LabelKind.text = L_MAGIC;
        }

        // ボタン群
        if( userDeckCard.Leader ) {
            // Leader cards get the main button set and an opaque grey background, and others get
            // the normal set at half alpha. Only one set is activated here, and the other keeps
            // whatever state it already had.
            _ObjBtnSetsMain.SetActive( true );
            _SpriteBg.color = new Color( 0.5f, 0.5f, 0.5f, 1.0f );
        }
        else {
            _ObjBtnSets.SetActive( true );
            _SpriteBg.color = new Color( 0.5f, 0.5f, 0.5f, 0.5f );
        }

        // ステータスページの初期化
        var obj = NGUITools.AddChild( gameObject, _PrefabCardStatus );
        obj.name = "CardStatus";
    }

    //差し替えボタン
    public void OnClickChange() {
        // Needs an active object named UserDeckCtrl in the scene, or Find gives null and
        // GetComponent throws.
        var userDeckCtrl = GameObject.Find("UserDeckCtrl").GetComponent<UserDeckCtrl>();
    }

    //外すボタン
    public void OnClickRemove() {
        var userDeckCtrl = GameObject.Find("UserDeckCtrl").GetComponent<UserDeckCtrl>();
    }
}
