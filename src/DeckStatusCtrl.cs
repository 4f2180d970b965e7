/*
 * Shows a deck's stat totals. Init writes the four attack and defence sums and the combined sum
 * from UserDeck into their labels, and it must be called again to refresh them.
 */
using UnityEngine;

public class DeckStatusCtrl : MonoBehaviour {
    [SerializeField] public UILabel     atkDfnSumLabel;
    [SerializeField] public UILabel     atkSumLabel;
    [SerializeField] public UILabel     dfnSumLabel;
    [SerializeField] public UILabel     atkMagicSumLabel;
    [SerializeField] public UILabel     dfnMagicSumLabel;

    // Use this for initialization
    void Start () {
    }
	
    // Update is called once per frame
    void Update () {
    }

    public void Init(UserDeck userDeck) {
        // 各ステータス表示
        atkSumLabel.text         = userDeck.AssaultAtkSum().ToString();
        dfnSumLabel.text         = userDeck.AssaultDfnSum().ToString();
        atkMagicSumLabel.text    = userDeck.MagicAtkSum().ToString();
        dfnMagicSumLabel.text    = userDeck.MagicDfnSum().ToString();

        // The combined figure comes from UserDeck's own AtkDfnSum, not from adding up the four
        // labels here.
        atkDfnSumLabel.text      = userDeck.AtkDfnSum().ToString();
    }
}
