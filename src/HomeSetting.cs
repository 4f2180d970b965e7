using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// ホーム画面の設定 (home_settings). 先頭行だけを使う.
/// </summary>
public class HomeSetting : IModel
{
	private static Models<HomeSetting> _models = new Models<HomeSetting>(new object[,] { { "id" } }, Creator());
	public static void Reload(object[,] data) { _models = new Models<HomeSetting>(data, Creator()); }
	public static HomeSetting instance { get { return _models.FirstOrDefault(); } }

	public int Id { get; protected set; }
	public int MaxSlimeCount { get; protected set; }
	public int MaxSlimeCountArea { get; protected set; }
	public int MaxApSlimeCount { get; protected set; }
	public int RecoverInterval { get; protected set; }
	public int SlimeCountByLevelup { get; protected set; }
	public int SlimeCountByPowder { get; protected set; }
	public int SlimeGroup1Weight { get; protected set; }
	public int SlimeGroup2Weight { get; protected set; }
	public int SlimeGroup3Weight { get; protected set; }
	public float MinSlimeBornSeconds { get; protected set; }
	public float MaxSlimeBornSeconds { get; protected set; }

	/// <summary>次のスライムが出るまでの秒数 (min〜max の乱数).</summary>
	public float MakeSlimeBornTime()
	{
		return UnityEngine.Random.Range(MinSlimeBornSeconds, Math.Max(MinSlimeBornSeconds, MaxSlimeBornSeconds));
	}

	public static Models<HomeSetting>.Creator Creator()
	{
		var names = new[] { "id", "max_slime_count", "max_slime_count_area", "max_ap_slime_count", "recover_interval", "slime_count_by_levelup",
			"slime_count_by_powder", "slime_group1_weight", "slime_group2_weight", "slime_group3_weight", "min_slime_born_seconds", "max_slime_born_seconds" };
		var hashes = names.Select(a => a.GetHashCode()).ToList();
		return (int[] columns, object[] record) => {
			var m = new HomeSetting();
			for (int i = 0; i < columns.Length; i++) {
				if (record[i] == null) continue;
				switch (hashes.IndexOf(columns[i])) {
				case 0: m.Id = Convert.ToInt32(record[i]); break;
				case 1: m.MaxSlimeCount = Convert.ToInt32(record[i]); break;
				case 2: m.MaxSlimeCountArea = Convert.ToInt32(record[i]); break;
				case 3: m.MaxApSlimeCount = Convert.ToInt32(record[i]); break;
				case 4: m.RecoverInterval = Convert.ToInt32(record[i]); break;
				case 5: m.SlimeCountByLevelup = Convert.ToInt32(record[i]); break;
				case 6: m.SlimeCountByPowder = Convert.ToInt32(record[i]); break;
				case 7: m.SlimeGroup1Weight = Convert.ToInt32(record[i]); break;
				case 8: m.SlimeGroup2Weight = Convert.ToInt32(record[i]); break;
				case 9: m.SlimeGroup3Weight = Convert.ToInt32(record[i]); break;
				case 10: m.MinSlimeBornSeconds = Convert.ToSingle(record[i]); break;
				case 11: m.MaxSlimeBornSeconds = Convert.ToSingle(record[i]); break;
				}
			}
			return m;
		};
	}
}
