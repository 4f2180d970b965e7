/*
 * Popup for card-list filtering and sorting: two toggles (level 1 and in-deck) and a sort order
 * picked from a list. Init copies the current settings from the param table, the buttons change
 * local copies, and OnClickDecide returns all three through onDecideAction before closing. Cancel
 * closes without calling it, so changes are dropped. A caller may limit the orders offered with
 * useCardOrders, and then picker positions are mapped through that list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class CardSelectSettingPopup : BasePopup
{
	/// <summary>
	/// Values run from 0 to 15 in order, so without useCardOrders a picker position equals the enum
	/// value.
	/// </summary>
	public enum CARD_ORDER {
		NONE, 
		NEW,
		HIGH_COST,
		LOW_COST,
		HIGH_RARITY,
		LOW_RARITY,
		HIGH_LVEL,
		LOW_LEVEL,
		HIGH_ASSAULT_ATTACK,
		LOW_ASSAULT_ATTACK,
		HIGH_ASSAULT_DEFENSE,
		LOW_ASSAULT_DEFENSE,
		HIGH_MAGIC_ATTACK,
		LOW_MAGIC_ATTACK,
		HIGH_MAGIC_DEFENSE,
		LOW_MAGIC_DEFENSE
	}

	public UILabel sortLabel;
	public GameObject level1Check;
	public GameObject inDeckCheck;
	public GameObject level1Button;
	public GameObject inDeckButton;

	bool level1;
	bool inDeck;
	CARD_ORDER cardOrder;

	System.Action<bool, bool, CARD_ORDER> onDecideAction;
	List<CARD_ORDER> useCardOrders;

	/// <summary>
	/// Returns the label shown on the sort button and in the picker; a value not listed gives an
	/// empty string.
	/// </summary>
	public string CardOrderDisplayName(CARD_ORDER cardOrder) {
		switch (cardOrder)
		{
			case CARD_ORDER.NONE:
				return "並び替え";
			case CARD_ORDER.NEW:
				return "新着順";
			case CARD_ORDER.HIGH_COST:
				return "コスト高い順";
			case CARD_ORDER.LOW_COST:
				return "コスト低い順";
			case CARD_ORDER.HIGH_RARITY:
				return "レア度高い順";
			case CARD_ORDER.LOW_RARITY:
				return "レア度低い順";
			case CARD_ORDER.HIGH_LVEL:
				return "Lv.高い順";
			case CARD_ORDER.LOW_LEVEL:
				return "Lv.低い順";
			case CARD_ORDER.HIGH_ASSAULT_ATTACK:
				return "物理攻撃高い順";
			case CARD_ORDER.LOW_ASSAULT_ATTACK:
				return "物理攻撃低い順";
			case CARD_ORDER.HIGH_ASSAULT_DEFENSE:
				return "物理防御高い順";
			case CARD_ORDER.LOW_ASSAULT_DEFENSE:
				return "物理防御低い順";
			case CARD_ORDER.HIGH_MAGIC_ATTACK:
				return "魔法攻撃高い順";
			case CARD_ORDER.LOW_MAGIC_ATTACK:
				return "魔法攻撃低い順";
			case CARD_ORDER.HIGH_MAGIC_DEFENSE:
				return "魔法防御高い順";
			case CARD_ORDER.LOW_MAGIC_DEFENSE:
				return "魔法防御低い順";
		default:
				break;
		}
		return string.Empty;
	}

	public override void Init(Hashtable param = null)
	{
		// With a null table nothing is read and the fields keep their defaults.
		if (param != null) {
			if (param.ContainsKey("useCardOrders")) {
				useCardOrders = (List<CARD_ORDER>)param["useCardOrders"];
			}
			// These keys are required and cast directly; only useCardOrders is optional.
			level1 = (bool)param["level1"];
			inDeck = (bool)param["inDeck"];
			// cardOrder is unboxed as int first, so callers store it as an int.
			cardOrder = (CARD_ORDER)(int)param["cardOrder"];
			onDecideAction = (System.Action<bool, bool, CARD_ORDER>)param["onDecideAction"];
			level1Button.SetActive((bool)param["showLevel1"]);
			inDeckButton.SetActive((bool)param["showInDeck"]);
			UpdateCheck();
			UpdateCardOrderLabel();
		}
		base.Init(null);
	}

	void Start()
	{
	}

	void Update()
	{
	}

	public void OnClickOrder() {
		Picker picker = new Picker();
		System.Action<long> callBack = delegate (long idx) {
			Debug.Log ("callback " + idx);
			// The picker returns a position in its list, which is mapped back through useCardOrders
			// when one is given.
			cardOrder = (useCardOrders != null) ? useCardOrders[(int)idx] : (CARD_ORDER)(int)idx;
			UpdateCardOrderLabel();
		};

		List<string> displayTexts = new List<string>();
		// Without useCardOrders, every enum value is offered, NONE included.
		System.Array values = (useCardOrders != null) ? useCardOrders.ToArray() : System.Enum.GetValues(typeof(CARD_ORDER));
		foreach (CARD_ORDER ord in values)
		{
			displayTexts.Add(CardOrderDisplayName(ord));
		}
		// The initial selection is cardOrder's position in the list.
		picker.show(displayTexts.ToArray(), (useCardOrders != null) ? useCardOrders.IndexOf(cardOrder) : (int)cardOrder, callBack, null);
	}

	private void UpdateCardOrderLabel() {
		sortLabel.text = CardOrderDisplayName(cardOrder);
	}

	public void OnClickLevel1()
	{
		level1 = !level1;
		UpdateCheck();
	}

	public void OnClickIndeck()
	{
		inDeck = !inDeck;
		UpdateCheck();
	}

	void UpdateCheck()
	{
		level1Check.SetActive(level1);
		inDeckCheck.SetActive(inDeck);
	}

	/// <summary>
	/// Sends the toggles and order as they stand, then closes the popup.
	/// </summary>
	public void OnClickDecide()
	{
		if (onDecideAction != null) {
			onDecideAction(level1, inDeck, cardOrder);
		}
		WhSingletonMonoBehaviour<PopupManager>.Instance.DestroyPopup(this.gameObject);
	}

	public void OnClickCancel()
	{
		WhSingletonMonoBehaviour<PopupManager>.Instance.DestroyPopup(this.gameObject);
	}
}
