using UnityEngine;

namespace Check{
	public class Check_CustomBeast : Beast {
		
		/// <summary>
		/// 引数なしのセットメソッド　生成画像番号は、10001固定です(フェアリー)
		/// </summary>
		private int m_imageNo = 10001;
		
		public void Set(int rarlity)
		{
			Set (m_imageNo,rarlity);
		}
		
		/// <summary>
		/// 生成番号、レアリティを指定するセットメソッド
		/// </summary>
		public void Set(int imageNumber, int rarlity)
		{
			// Every call overwrites these fields; rarity is stored as given with no range check.
			ImageNumber = imageNumber;
			ImageEvolStep = 1;
			
			VersionNumber = 1;//モンスターカード増減で増える数
			EvolStep = 1;    //ドラゴン進化状態 0:ベイビー,1:子供,2大人
			Rarity = rarlity;   //レアリティ
			Name = string.Empty;  //モンスター名前
			Cost      = 0;            //コスト
			FlavorText = string.Empty; //フレイバー図鑑
		}
	}
}
