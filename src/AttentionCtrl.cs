/*
 * Toggles three on/off indicator pairs, for medal, skill up and level max, from a base card and a
 * list of feed cards. Either setter stores its value and recomputes all three flags, so the
 * setters may be called in any order. Until both are set and the list is non-empty, every pair
 * shows its off sprite.
 */
using UnityEngine;
using System.Collections.Generic;

public class AttentionCtrl : MonoBehaviour {

    private IUserUnit baseUserCard;
    private List<IUserUnit> feedUserCardList;

    public UISprite attentionMedalOn;
    public UISprite attentionMedalOff;
    public UISprite attentionSkillUpOn;
    public UISprite attentionSkillUpOff;
    public UISprite attentionLevelMaxOn;
    public UISprite attentionLevelMaxOff;

    public void SetBaseUserCard( IUserUnit baseUserCard ) {
        this.baseUserCard = baseUserCard;
        UpdateAttentions();
    }

    public void SetFeedUserCardList( List<IUserUnit> feedUserCardList ) {
        this.feedUserCardList = feedUserCardList;
        UpdateAttentions();
    }

    private void UpdateAttentions() {
        bool attentionMedal = false;    // メダル
        bool attentionSkillUp = false;  // スキルアップ
        bool attentionLevelMax = false; // レベルMax

        if( baseUserCard != null && feedUserCardList != null && feedUserCardList.Count > 0 ) {
            int expSum = 0;
            foreach( var userCard in feedUserCardList ) {
                // Totals every feed card's PowerupExp for the level-max check below.
                expSum += userCard.PowerupExp;
                // スキルアップ判定
                if( baseUserCard.IsBeast || ((UserCard)baseUserCard).CanSkillup((UserCard)userCard) ) {
                    attentionSkillUp = true;
                }
                // メダル開放
                if( userCard.Unit.IsGetableMedal ) {
                    attentionMedal = true;
                }
            }
            // レベルMax判定
            attentionLevelMax = expSum >= baseUserCard.NeededMaxExp || baseUserCard.Level == baseUserCard.MaxLevel;
        }
        // アテンション表示切替
        attentionMedalOn.gameObject.SetActive( attentionMedal );
        attentionMedalOff.gameObject.SetActive( !attentionMedal );

        attentionSkillUpOn.gameObject.SetActive( attentionSkillUp );
        attentionSkillUpOff.gameObject.SetActive( !attentionSkillUp );

        attentionLevelMaxOn.gameObject.SetActive( attentionLevelMax );
        attentionLevelMaxOff.gameObject.SetActive( !attentionLevelMax );
    }
}
