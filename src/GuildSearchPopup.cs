/*
 * Lets the user pick guild search filters and a sort order, then hands them to the scene's
 * GuildSearchPage. Init loads the current ids from param or falls back to defaults, then labels
 * each field through the option tables inherited from BaseSearchPopup. Each OnClick handler opens
 * a Picker over one table and stores the chosen key and label. Executing passes all ids back and
 * closes the popup, while cancelling closes it without sending anything.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class GuildSearchPopup : BaseSearchPopup {

	public UILabel RankLabel;
	public UILabel ApprovalLabel;
	public UILabel RookieLabel;
	public UILabel NeededLevelLabel;
	public UILabel FirstMoodLabel;
	public UILabel SecondMoodLabel;
	public UILabel OrderLabel;
	
	private int guild_rank;
	private int auto_approval;		// 自動承認の利用可能フラグ
	private int rookie;				// ギルド初心者OKフラグ
	private int needed_level_id;	// 必要Lvid
	private int first_mood_id;		// ギルドの雰囲気１ID
	private int second_mood_id;		// ギルドの雰囲気２ID
	private int guild_search_order_id;			// ギルド検索の並び順のID
 
	
	public override void Init(Hashtable param = null) {

		if (param != null)
		{
			// All seven keys must be present and hold boxed ints, because each one is unboxed
			// directly.
			guild_rank = (int)param["guild_rank"];
			auto_approval = (int)param["auto_approval"];
			rookie = (int)param["rookie"];
			needed_level_id = (int)param["needed_level_id"];
			first_mood_id = (int)param["first_mood_id"];
			second_mood_id = (int)param["second_mood_id"];
			guild_search_order_id = (int)param["guild_search_order_id"];
		}
		else
		{
			guild_rank = 0;
			auto_approval = 0;
			rookie = 0;
			needed_level_id = 0;
			first_mood_id = 0;
			second_mood_id = 0;
			// The order table has no key 0, so its default is 1. The other filters default to
			// their key 0 no-filter entry.
			guild_search_order_id = 1;
		}

		base.Init();

		// Each id must be a key of its table, or the indexer throws KeyNotFoundException.
		RankLabel.text = GradeItems[guild_rank];
		ApprovalLabel.text = AutoApprovalItems[auto_approval];
		RookieLabel.text = RookieItems[rookie];
		NeededLevelLabel.text = NeededLevelItems[needed_level_id];
		FirstMoodLabel.text = MoodItems[first_mood_id];
		SecondMoodLabel.text = MoodItems[second_mood_id];
		OrderLabel.text = GuildSearchOrderItems[guild_search_order_id];
	}

	public void OnClickRank()
	{
		var items = GradeItems;
		var picker = new Picker();
		// The picker reports a position, not a key. Keys and Values of one Dictionary enumerate in
		// the same order, so the same index gives a matching label and id. For example, picking
		// index 2 of RookieItems sets the label to NG and rookie to 2.
		picker.show(items.Values.ToArray(),
			delegate(long val) {
				this.RankLabel.text = items.Values.ToList()[(int)val];
				this.guild_rank = items.Keys.ToList()[(int)val];
				},
			null);
	}
	
	public void OnClickApproval()
	{
		var items = AutoApprovalItems;
		var picker = new Picker();
		picker.show(items.Values.ToArray(),
			delegate(long val) {
				this.ApprovalLabel.text = items.Values.ToList()[(int)val];
				this.auto_approval = items.Keys.ToList()[(int)val];
				},
			null);
	}
	
	public void OnClickRookie()
	{
		var items = RookieItems;
		var picker = new Picker();
		picker.show(items.Values.ToArray(),
			delegate(long val) {
				this.RookieLabel.text = items.Values.ToList()[(int)val];
				this.rookie = items.Keys.ToList()[(int)val];
				},
			null);
	}

	
	public void OnClickNeedLevel()
	{
		var items = NeededLevelItems;
		var picker = new Picker();
		picker.show(items.Values.ToArray(),
			delegate(long val) {
				this.NeededLevelLabel.text = items.Values.ToList()[(int)val];
				this.needed_level_id = items.Keys.ToList()[(int)val];
				},
			null);
	}
	
	public void OnClickFirstMood()
	{
		var items = MoodItems;
		var picker = new Picker();
		picker.show(items.Values.ToArray(),
			delegate(long val) {
				this.FirstMoodLabel.text = items.Values.ToList()[(int)val];
				this.first_mood_id = items.Keys.ToList()[(int)val];
				},
			null);
	}
	
	public void OnClickSecondMood()
	{
		// Both mood fields share one MoodItems table, and nothing stops them from holding the same
		// id.
		var items = MoodItems;
		var picker = new Picker();
		picker.show(items.Values.ToArray(),
			delegate(long val) {
				this.SecondMoodLabel.text = items.Values.ToList()[(int)val];
				this.second_mood_id = items.Keys.ToList()[(int)val];
			},
			null);
	}
	
	public void OnClickOrder()
	{
		var items = GuildSearchOrderItems;
		var picker = new Picker();
		picker.show(items.Values.ToArray(),
			delegate(long val) {
				this.OrderLabel.text = items.Values.ToList()[(int)val];
				this.guild_search_order_id = items.Keys.ToList()[(int)val];
				},
			null);
	}

    public void OnClickSearchExecute() {

		var guildSearchController = FindObjectOfType<GuildSearchPage>().GetComponent<GuildSearchPage>();

		// The arguments follow ReturnSettingPopup's parameter order, not the field order here:
		// auto_approval comes second to last and guild_rank comes last.
		guildSearchController.ReturnSettingPopup(1, rookie, needed_level_id, first_mood_id, second_mood_id, guild_search_order_id, auto_approval, guild_rank);
		WhSingletonMonoBehaviour<PopupManager>.Instance.DestroyPopup(this.gameObject);
    }

    public void OnClickSearchCancel() {
		WhSingletonMonoBehaviour<PopupManager>.Instance.DestroyPopup(this.gameObject);
	}
	
	
}
