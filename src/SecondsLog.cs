using UnityEngine;

/// <summary>
/// 処理に時間がかかっていそうな部分はこれを仕込んで時間を見る
/// </summary>
public class SecondsLog{

	private string tag;
	private long startTime;
	private int count;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="tag">Tag.</param>
	public SecondsLog(string tag)
	{
		this.tag = tag;
		Start();
	}

	/// <summary>
	/// 計測開始する.
	/// </summary>
	public void Start()
	{
		startTime = System.DateTime.Now.Ticks;
		count = 1;
	}

	/// <summary>
	/// 何秒経過したかをDebug.Log.
	/// </summary>
	public void PrintSeconds()
	{
		// Ticks are 100 ns, so dividing by 10,000,000 gives seconds; count numbers prints and
		// restarts at 1 on Start.
		Debug.Log(tag + ":" + (System.DateTime.Now.Ticks - startTime) / 10000000f + "秒" + count++);
	}
}
