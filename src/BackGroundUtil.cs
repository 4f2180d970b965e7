/*
 * Maps background kinds to image versions and chooses a background kind from the current home
 * partition id or from the current hour.
 */
using System;


//　背景用Utilクラス
public static class BackGroundUtil
{   
    /// <summary>
    /// GetVersion説明
    /// 背景画像差し替え時にバージョンを変更してください。
    /// </summary>
    //　BG_KIND(背景種類)より背景の前面のバージョンを取得する
	public static int GetVersion(BG_KIND kind)
	{ 
		// Every listed kind and the default branch return 1, so at present every BG_KIND gives
		// version 1.
		switch(kind)
		{
			case BG_KIND.None:							return 1;
			case BG_KIND.Guild:							return 1;
			case BG_KIND.Guild_Trophy:					return 1;
			case BG_KIND.Guild_Battle_Prepare_1:		return 1;
			case BG_KIND.Guild_Battle_Prepare_2:		return 1;
			case BG_KIND.Guild_Battle_Prepare_3:		return 1;
			case BG_KIND.Profile_Blur:					return 1;
			case BG_KIND.Web_Gacha:						return 1;
			case BG_KIND.Web_Shop:						return 1;
			case BG_KIND.Home_Blur_0:					return 1;
			case BG_KIND.Home_Blur_1:					return 1;
			case BG_KIND.Home_Blur_2:					return 1;
			case BG_KIND.Home_Blur_3:					return 1;
			case BG_KIND.Home_Header_Blur_0:			return 1;
			case BG_KIND.Home_Header_Blur_1:			return 1;
			case BG_KIND.Home_Header_Blur_2:			return 1;
			case BG_KIND.Home_Header_Blur_3:			return 1;
			case BG_KIND.Unit_Detail:					return 1;
			case BG_KIND.Tutorial_Colosseum_1:			return 1;
			case BG_KIND.Tutorial_Colosseum_2:			return 1;
			case BG_KIND.Web_Guild_Battle_Event_king:	return 1;
            case BG_KIND.Web_Guild_Ranking_Battle_With_Event_King: return 1;
			default:									return 1;
		}
	}

	// ホーム画面の拠点ＩＤより背景種類を取得
	public static BG_KIND HomeBgKind
	{
		get 
		{
			// Builds the member name from the partition id, so id 2 parses to Home_Blur_2; an id
			// with no matching member makes Enum.Parse throw ArgumentException.
			return (BG_KIND)Enum.Parse(typeof(BG_KIND), 
							string.Format("Home_Blur_{0}",Setting.Home.CurrentPartitionId));
		}
	}
	
	// ホーム画面の拠点ＩＤより背景種類を取得
	public static BG_KIND HomeHeaderBgKind
	{
		get 
		{
			// Works the same as HomeBgKind, but for the Home_Header_Blur_ members.
			return (BG_KIND)Enum.Parse(typeof(BG_KIND), 
							string.Format("Home_Header_Blur_{0}",Setting.Home.CurrentPartitionId));
		}
	}
	
	// ギルドバトル準備画面の時間より背景種類を取得
	public static BG_KIND GuildBattlePrepareBgKind
	{
		get
		{
			// The branches are tested in order and the first start hour the current hour is below
			// decides the result. With start hours 6, 12 and 18, hour 3 gives Prepare_3, 8 gives
			// Prepare_1, 14 gives Prepare_2 and 20 gives Prepare_3.
			int hour = Times.Now.Hour;
			if(hour < GlobalSetting.instance.GuildBattleBackground1StartHour)
			{
				return BG_KIND.Guild_Battle_Prepare_3;
			}
			else if(hour < GlobalSetting.instance.GuildBattleBackground2StartHour)
			{
				return BG_KIND.Guild_Battle_Prepare_1;
			}
			else if(hour < GlobalSetting.instance.GuildBattleBackground3StartHour)
			{
				return BG_KIND.Guild_Battle_Prepare_2;
			}
			else
			{
				return BG_KIND.Guild_Battle_Prepare_3;
			}
		}
	}


}
