using System;

/// <summary>
/// ギルドの内装マスタ. サーバーからの再読み込みは無い.
/// </summary>
public class Interior : IModel
{
	private static Models<Interior> _models = new Models<Interior>(new object[,] { { "id" } }, (columns, record) => new Interior());
	public static Models<Interior> Models { get { return _models; } }
	public int Id { get; protected set; }
}
