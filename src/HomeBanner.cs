using System.Collections.Generic;
using System.Linq;

/// <summary>
/// ホーム画面のバナー: home/init で届くユーザー別バナーとマスタの HomeRotation から重み付きで選ぶ.
/// </summary>
public static class HomeBanner
{
	static List<Banner> userBanners = new List<Banner>();

	public static void ReplaceUserBanners(List<Banner> banners)
	{
		userBanners = banners ?? new List<Banner>();
	}

	public static Banner SamplePublished()
	{
		return userBanners.Concat(Banner.Models.Where(b => b.KindEnum == Banner.KIND.HomeRotation))
			.Where(b => b.InPublishToCurentUser()).WeightedSample();
	}
}
