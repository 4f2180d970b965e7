/*
 * Empty virtual Init, AlwaysUpdate and SyncUpdate hooks shared by the guild battle controllers.
 */
using UnityEngine;

public class GuildBattleCtrlBase : MonoBehaviour
{
	public virtual void Init() {}
	public virtual void AlwaysUpdate() {}
	public virtual void SyncUpdate() {}
}
