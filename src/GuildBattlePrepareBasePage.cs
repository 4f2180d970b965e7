/*
 * Base for guild battle preparation pages; it changes only the background kind, taken from
 * BackGroundUtil.
 */
using UnityEngine;

public abstract class GuildBattlePrepareBasePage : BasePage
{
	protected override BG_KIND GetBgKind()
    {
        return BackGroundUtil.GuildBattlePrepareBgKind;
    }
}
