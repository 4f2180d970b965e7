/*
 * Builds dummy Card and Beast objects from a rarity alone. Each call creates a new custom subclass
 * whose Set fills in the fixed image number, the rarity, and an empty name and text.
 */
using UnityEngine;

namespace Check{
	 /// <summary>
	 /// カード・ドラゴンのデバッグ用ダミーデータ生成メソッド実装用の静的クラス
	/// イメージ番号：1～ カード、10001～ドラゴンまでは存在するので、
	/// 引数でレアリティを指定する形にしています。
	/// pngファイル名に依存した画像から持ってくるので
	/// 存在しないものをSetすると、黒背景などになります。
	/// </summary>
	public static class Check_MakeDummyGachaData{
		
		public static Card MakeCardData(int rarlity)
		{
			Check_CustomCard card = new Check_CustomCard();
			card.Set(rarlity);
			return card;
		}
		
		public static Beast MakeBeastData(int rarlity)
		{
			Check_CustomBeast beast = new Check_CustomBeast();
			beast.Set(rarlity);
			return beast;
		}
		
	}
}
