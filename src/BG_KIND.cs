/// <summary>
/// Kinds of BG: None is first with value 0, and the Home_Blur and Home_Header_Blur entries each run
/// from 0 to 3 as consecutive values.
/// </summary>
public enum BG_KIND
{
	None,
	Guild,
	Guild_Trophy,
	Guild_Battle_Prepare_1,
	Guild_Battle_Prepare_2,
	Guild_Battle_Prepare_3,
	Profile_Blur,
	Web_Gacha,
	Web_Shop,
	Home_Blur_0,
	Home_Blur_1,
	Home_Blur_2,
	Home_Blur_3,
	Home_Header_Blur_0,
	Home_Header_Blur_1,
	Home_Header_Blur_2,
	Home_Header_Blur_3,
	Unit_Detail,
	Tutorial_Colosseum_1,
	Tutorial_Colosseum_2,
	Web_Guild_Battle_Event_king,
	Web_Guild_Ranking_Battle_With_Event_King,
}
