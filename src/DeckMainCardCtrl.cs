/*
 * Shows a deck's main card or beast with leader styling. Each Init overload stores the change
 * callback and lets the base UpdateUnit build the common view. It then writes the deck slot's four
 * attack and defence values into the layout labels, switches those labels to the leader text
 * setting, and enlarges the frame. Last, UpdateMainParams sets fixed label colours.
 */
using System;
using UnityEngine;

public class DeckMainCardCtrl : BaseCardItemCtrl
{
    [SerializeField] private GameObject selectedObject;
    [SerializeField] private GameObject unSelectedObject;
    [SerializeField] private UILabel leaderIncreaseRateLabel;
    [SerializeField] private UILabel leaderIncreaseRateUnitLabel;

    private Action OnChange;

    /// <summary>
    /// The stats come from the UserDeckCard rather than the raw UserCard, and the footer defaults
    /// to change only.
    /// </summary>
    public void Init(UserDeckCard userDeckCard, Action onChange, CardItemLayoutCtrl.FOOTER_TYPE footerType = CardItemLayoutCtrl.FOOTER_TYPE.Change)
    {
        OnChange = onChange;

        UpdateUnit(userDeckCard.UserCard, footerType, onChange);

        UpdateLeaderCardParams(userDeckCard);
        UpdateMainParams(userDeckCard.UserCard);
    }

    public void Init(UserDeckBeast userDeckBeast, Action onChange, CardItemLayoutCtrl.FOOTER_TYPE footerType = CardItemLayoutCtrl.FOOTER_TYPE.Change)
    {
        OnChange = onChange;

        UpdateUnit(userDeckBeast.UserBeast, footerType, onChange);

        UpdateLeaderBeastParams(userDeckBeast);
        UpdateMainParams(userDeckBeast.UserBeast);
    }

    /// <summary>
    /// Copies the deck slot's four stats into the layout labels as text through ToString.
    /// </summary>
    private void UpdateLeaderCardParams(UserDeckCard userDeckCard)
    {
        layoutCtrl.assaultAtkLabel.text = userDeckCard.AssaultAtk.ToString();
        layoutCtrl.assaultDfnLabel.text = userDeckCard.AssaultDfn.ToString();
        layoutCtrl.magicAtkLabel.text = userDeckCard.MagicAtk.ToString();
        layoutCtrl.magicDfnLabel.text = userDeckCard.MagicDfn.ToString();

        GradientLeaderLabel();
        ChangeLeaderSprite(false);
    }

    private void UpdateLeaderBeastParams(UserDeckBeast userDeckBeast)
    {
        layoutCtrl.assaultAtkLabel.text = userDeckBeast.AssaultAtk.ToString();
        layoutCtrl.assaultDfnLabel.text = userDeckBeast.AssaultDfn.ToString();
        layoutCtrl.magicAtkLabel.text = userDeckBeast.MagicAtk.ToString();
        layoutCtrl.magicDfnLabel.text = userDeckBeast.MagicDfn.ToString();

        GradientLeaderLabel();
        ChangeLeaderSprite(true);
    }

    private void GradientLeaderLabel()
    {
        // Each of the four labels must carry a CustomLabel component, or GetComponent gives null
        // and the assignment throws.
        layoutCtrl.assaultAtkLabel.GetComponent<CustomLabel>().mSetting = CustomLabelManager.SETTING_TYPE.LeaderCharStatus;
        layoutCtrl.assaultDfnLabel.GetComponent<CustomLabel>().mSetting = CustomLabelManager.SETTING_TYPE.LeaderCharStatus;
        layoutCtrl.magicAtkLabel.GetComponent<CustomLabel>().mSetting = CustomLabelManager.SETTING_TYPE.LeaderCharStatus;
        layoutCtrl.magicDfnLabel.GetComponent<CustomLabel>().mSetting = CustomLabelManager.SETTING_TYPE.LeaderCharStatus;
    }

    private void ChangeLeaderSprite(bool isBeast)
    {
        /// リーダーカードは枠を大きくする
        const int CHANGE_SIZE = 39;

        // 枠の拡張分だけ位置を調整
        layoutCtrl.bgSprite.transform.SetLocalY(layoutCtrl.bgSprite.transform.localPosition.y + CHANGE_SIZE);
        // The frame moves up 39 units and grows 39 taller, so height 200 at y 0 becomes 239 at y
        // 39. The change is relative, so a second call on the same card would add another 39 to
        // both.
        layoutCtrl.bgSprite.height += CHANGE_SIZE;

        // The rate comes from the global setting. The unit label then shifts right by the rate
        // label's width, so a 30-wide label moves it from x 10 to x 40, just after the number.
        // This shift also adds up across calls.
        leaderIncreaseRateLabel.text = GlobalSetting.instance.LeaderIncreaseRate.ToString();
        // 補正数値の終端にあわせて倍率表示位置の変更
        leaderIncreaseRateUnitLabel.transform.SetLocalX(leaderIncreaseRateUnitLabel.transform.localPosition.x + leaderIncreaseRateLabel.width);
    }

    /// <summary>
    /// Sets fixed tints on the four stat labels. Defence, magic attack and magic defence get (1,
    /// 0.5, 0.7), and the attack label ends with the last colour given to it, (1, 0.2, 0.9).
    /// </summary>
    private void UpdateMainParams(IUserUnit userUnit)
    {
        // 攻撃力
        layoutCtrl.assaultAtkLabel.color = new UnityEngine.Color(1.0f, 0.5f, 0.7f, 1.0f);

        // 守備力
        layoutCtrl.assaultAtkLabel.color = new UnityEngine.Color(1.0f, 0.2f, 0.9f, 1.0f);
        layoutCtrl.assaultDfnLabel.color = new UnityEngine.Color(1.0f, 0.5f, 0.7f, 1.0f);

        // 魔法攻撃力
        layoutCtrl.magicAtkLabel.color = new UnityEngine.Color(1.0f, 0.5f, 0.7f, 1.0f);

        // 魔法防御力
        layoutCtrl.magicDfnLabel.color = new UnityEngine.Color(1.0f, 0.5f, 0.7f, 1.0f);
    }
}
