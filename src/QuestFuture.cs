/// <summary>
/// Publicly read-only quest state; NeedApiCall is true when Ap or Stamina is positive or Step is 3,
/// and Enemy resolves EnemyId on every read.
/// </summary>
public class QuestFuture
{
    public int Step { get; protected set; }
    public int EnemyId { get; protected set; }
    public int Ap { get; protected set; }
    public int Stamina { get; protected set; }
    public QuestBox Box { get; protected set; }

    public bool NeedApiCall()
    {
        return Ap > 0 || Stamina > 0 || Step == 3;
    }

    public Enemy Enemy { get { return Enemy.Find(EnemyId); } }
}
