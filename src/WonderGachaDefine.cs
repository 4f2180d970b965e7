using UnityEngine;

/// <summary>
/// ワンダ抽選 抽選数定義
/// </summary>
public struct WonderGacha_LotteryData
{
	public int special;		// == 11	特別宝箱
	public int first;		// == 10	一等宝箱
	public int second;		// == 20	二等宝箱
	public int other;		// == 30 || 40	その他（３等、４等）
}

/// <summary>
/// ワンダボックス 抽選数管理データ定義
/// </summary>
public struct WonderGacha_BoxData
{
	/// <summary>
	/// The remain fields mirror WonderGacha_LotteryData's four counts, with other covering ranks
	/// three and four.
	/// </summary>
	public int specialRemain;	// 残り特別宝箱数
	public int firstRemain;		// 残り一等宝箱数
	public int secondRemain;	// 残り二等宝箱数
	public int otherRemain;		// 残りその他数

	public int allRemain;		// 全残り数
	public int allMax;			// 全初期数
}
