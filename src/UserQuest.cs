/*
 * Holds quest progress, drop items and an optional completion box, settable only within this class
 * or subclasses.
 */
using System.Collections.Generic;

public class UserQuest
{
	public UserQuest ()
	{
	}

	public int Step { get; protected set; }
	public List<QuestFuture> Futures { get; protected set; }
	public List<ItemAmount> DropItems { get; protected set; }
	public QuestBox? CompleteBox { get; protected set; }

	/// <summary>
	/// True when the first two futures share an EnemyId; Futures must hold at least two entries.
	/// </summary>
	public bool Reach ()
	{
		return Futures[0].EnemyId == Futures[1].EnemyId;
	}
}
