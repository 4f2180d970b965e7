using UnityEngine;

/// <summary>
/// 任意の値をセットするCardクラス
/// </summary>
public class Check_CustomCard : Card
{
	/// <summary>
	/// 引数なしのセットメソッド　生成画像番号は、11固定です(勇者)
	/// </summary>
	private int m_imageNo = 11;

	public void Set(int rarlity)
	{
		Set (m_imageNo,rarlity);
	}
	
	/// <summary>
	/// 生成番号、レアリティを指定するセットメソッド
	/// </summary>
	public void Set(int imageNumber, int rarlity)
	{
		// Text fields are emptied and cost zeroed; rarity is stored as given with no range check.
		Name = string.Empty;
		Label = string.Empty;
		FlavorText = string.Empty;
		Cost = 0;
		TalkAppear = string.Empty;
		ImageNumber = imageNumber;
		Rarity = rarlity;
		ImageEvolStep = 1;			//モンスターの進化時に使用
		VersionNumber = 1;			//バージョンカードでの表示に使用
	}

}
