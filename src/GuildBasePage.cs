/*
 * Base for guild pages that selects the guild background and plays the guild top BGM.
 */
using UnityEngine;

public abstract class GuildBasePage : BasePage
{
    protected override BG_KIND GetBgKind()
    {
        return BG_KIND.Guild;
    }

    protected override AudioManager.BGM bgm
    {
        get
        {
            return AudioManager.BGM.GuildTop;
        }
    }
}
