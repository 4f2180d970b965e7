/*
 * Base for one row in a user list. Subclasses call Init with a User, which stores it and fills the
 * name, level, last-login, attack/defence sum, guild and leader-card rarity widgets. Tapping the
 * row opens that user's profile in the home scene.
 */
using UnityEngine;
using System.Collections;

public abstract class BaseUserListItemCtrl : MonoBehaviour
{
	public void OnShowDetail()
    {
		Hashtable param = new Hashtable();
		param.Add("user_id", user.Id);
        WhSingletonMonoBehaviour<PageManager>.Instance.GoScene("01_Home", "Prefab/Page/ProfilePage", param);
	}

    protected void Init(User user, Hashtable param = null)
	{
		// A null user leaves every label as it was.
		if (user == null) return;

		this.user = user;

		// テキストを更新
		userNameLabel.text = user.Label;
		// A Unity object converts to false when it is missing, so a row with no level label skips
		// this step.
		if (levelLabel)
		{
			levelLabel.text = "Lv." + user.Level.ToString();
		}
		System.DateTime? lastDate = user.LoginAt;
		if(lastDate != null)
		{
			playDateCountLabel.text = user.LoginAt.Value.ToAccessTimeString(Times.Now);
		}else{
			playDateCountLabel.gameObject.SetActive(false);
		}
		atkDfnSumLabel.text = user.AtkDfnSum.ToString();
        GuildUser guildUser = user.GuildUser;
		if (guildUser != null)
		{
			guildNameLabel.text = guildUser.Guild.Label;
		}
		// A leader card at evolution step 2 and rarity 4 yields the sprite "guild_evol_2_r4".
		RarityImage.spriteName = string.Format("guild_evol_{0}_r{1}", user.LeaderCard.EvolStep, user.LeaderCard.Rarity);
	}
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public UILabel userNameLabel;
	public UILabel guildNameLabel;
	public UILabel levelLabel;
	public UILabel playDateCountLabel;
	public UILabel atkDfnSumLabel;

    [SerializeField]
    private UISprite RarityImage;

	protected User user;
	private BaseUserListPage baseUserListPage;
}
