/*
 * Shows the local player's HP and AP as "value/max" text and bar fill, tweened through
 * AsyncChanger over UpdateDuration. Init must run before SyncUpdate or ManualUpdateForTutorial,
 * because it fetches the changers those methods write to.
 */
using UnityEngine;

public class PlayerInfoCtrl : GuildBattleCtrlBase
{
    public SpriteLabel HpValue;
    private AsyncChanger hpAsyncChanger;

    public SpriteLabel ApValue;
    private AsyncChanger apAsyncChanger;

    public SpriteLabel LpValue;
    private AsyncChanger lpAsyncChanger;

    public UIProgressBar HpBar;
    public UIProgressBar ApBar;
    public UIProgressBar LpBar;

    public float UpdateDuration = 1.0f;

    void Start()
    {
    }

    void Update()
    {
    }

    public void ManualUpdateForTutorial(int ap)
    {
        // The tutorial shows HP as a fixed 30000.
        hpAsyncChanger.ValueInt = 30000;
        apAsyncChanger.ValueInt = ap;
    }

    /// <summary> 初期化処理 </summary>
    public override void Init()
    {
        hpAsyncChanger = HpValue.GetComponent<AsyncChanger>();
        // The callback reads the maximum on every step. A value of 15000 against a maximum of
        // 30000 shows "15000/30000" and fills the bar halfway.
        hpAsyncChanger.InitInt(UpdateDuration, (_self, value) => { HpValue.text = string.Format("{0}/{1}", value, GuildDataManager.Instance.MaxHitPoint); HpBar.value = (float)value / (float)GuildDataManager.Instance.MaxHitPoint; });
		
		hpAsyncChanger.ValueInt = GuildDataManager.Instance.HitPoint;

        apAsyncChanger = ApValue.GetComponent<AsyncChanger>();
        apAsyncChanger.InitInt(UpdateDuration, (_self, value) => { ApValue.text = string.Format("{0}/{1}", value, GuildDataManager.Instance.MaxActionPoint); ApBar.value = (float)value / (float)GuildDataManager.Instance.MaxActionPoint; });
        apAsyncChanger.ValueInt = GuildDataManager.Instance.ActionPoint;
    }

    /// <summary> 更新後に呼ばれる </summary>
    public override void SyncUpdate()
    {
        hpAsyncChanger.ValueInt = GuildDataManager.Instance.HitPoint;
        // The sound plays only when AP rises. The comparison uses the old target, so it must
        // happen before the assignment below.
        if (apAsyncChanger.ValueInt < GuildDataManager.Instance.ActionPoint) {
            AudioManager.Instance.PlayGuildBattleSE(AudioManager.GUILD_BATTLE_SE.Common, 18);
        }
        apAsyncChanger.ValueInt = GuildDataManager.Instance.ActionPoint;
    }
}
