/*
 * Grid item that names itself after the card's id and loads the card's face-up image. Two
 * overloads store the card and start the download into texture as a coroutine on this object. The
 * atlas overload loads into sprite through the manager's own call and leaves the card field unset.
 */
using UnityEngine;

/// <summary>
/// カードグリッドリストアイテムを制御するスクリプト
/// </summary>
public class CardGridItemCtrl : MonoBehaviour {

    public UITexture texture;
    public UISprite sprite;

    private UserCard userCard;
    private Card card;

    public Coroutine InitWithUserCard( UserCard userCard ) {
        this.userCard = userCard;
        this.card = userCard.Card;
        return SetupCard();
    }
    public Coroutine InitWithCard( Card card ) {
        this.card = card;
        return SetupCard();
    }
    public Coroutine InitWithCard( Card card , UIAtlas atlas) {
        gameObject.name = "Card_" + card.Id;
        return WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture( card, CARD_PING_TYPE.FaceUp, sprite ,atlas);
    }

    private Coroutine SetupCard() {
        gameObject.name = "Card_" + card.Id;
        return StartCoroutine( WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture( card, CARD_PING_TYPE.FaceUp, texture, -1, -1 ) );
    }
}
