/*
 * Groups the data for one scout enemy into a single value. Every field is readonly and is set once
 * by the constructor, so a copy can be passed around without its contents changing.
 */
using UnityEngine;

public struct ScoutEnemy{
	public readonly Card card;
	/// <summary>
	/// A second card, kept apart from card; the constructor takes both, so the two may differ.
	/// </summary>
	public readonly Card textureCard;
	public readonly string Label;
    public readonly int level;
    public readonly int hp;
    public readonly int maxHp;
    public readonly System.DateTime escapeTime;
    public readonly int scoutCount;
	public readonly Vector3 localPosition;
    public readonly string serif;
	public readonly int stalkPenny;

	/// <summary>
	/// Copies each argument straight into its field without checks, so null cards or an hp above
	/// maxHp pass through unchanged.
	/// </summary>
	public ScoutEnemy(Card card, Card textureCard, string label, int level,  int hp, int maxHp, System.DateTime escapeTime, int scoutCount, Vector3 localPosition, string serif, int stalkPenny) {
		this.card = card;
		this.textureCard = textureCard;
        this.Label = label;
        this.level = level;
        this.hp = hp;
        this.maxHp = maxHp;
        this.escapeTime = escapeTime;
        this.scoutCount = scoutCount;
		this.localPosition = localPosition;
        this.serif = serif;
        this.stalkPenny = stalkPenny;
	}
}
