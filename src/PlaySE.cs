/*
 * Public one-argument methods pass a sound-effect request to the AudioManager singleton, giving
 * 1.0 as the extra argument for each enum-based category.
 */
using UnityEngine;

public class PlaySE : MonoBehaviour {

    /// <summary>
    /// Battle sounds are picked by numeric id inside the Common guild battle group rather than by
    /// an enum value.
    /// </summary>
    public void PlayBattleSE(int id)
    {
        WhSingletonMonoBehaviour<AudioManager>.Instance.PlayGuildBattleSE(AudioManager.GUILD_BATTLE_SE.Common,id);
    }

    public void PlayIntroSE(AudioManager.INTRO_SE se)
    {
        WhSingletonMonoBehaviour<AudioManager>.Instance.PlayIntroSE(se, 1.0f);
    }

    public void PlayHomeSE(AudioManager.HOME_SE se)
    {
        WhSingletonMonoBehaviour<AudioManager>.Instance.PlayHomeSE(se, 1.0f);
    }

    public void PlayGachaSE(AudioManager.GACHA_SE se)
    {
        WhSingletonMonoBehaviour<AudioManager>.Instance.PlayGachaSE(se, 1.0f);
    }

    public void PlayPowerupSE(AudioManager.POWERUP_SE se)
    {
        WhSingletonMonoBehaviour<AudioManager>.Instance.PlayPowerupSE(se, 1.0f);
    }

    public void PlayUiSE(AudioManager.UI_SE se)
    {
        WhSingletonMonoBehaviour<AudioManager>.Instance.PlayUiSE(se, 1.0f);
    }
}
