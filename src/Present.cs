/*
 * Describes a gift held for a user, which is either a card, a beast or an item depending on which
 * nullable id is set. Each related record is resolved from its own Models collection on every read
 * unless a value was assigned. The derived display text, the unit kind and the validity check all
 * test card first, then beast, then item. Equality and hashing are based on Id.
 */
using System;
/// <summary>
/// プレゼント
/// </summary>
public class Present : IModel
{
    /// <summary>
    /// Key selectors that expose each foreign id for grouping or lookup.
    /// </summary>
    public static Func<Present, int?> _ByUserId = a => a.UserId;
    public static Func<Present, int?> _ByCardId = a => a.CardId;
    public static Func<Present, int?> _ByItemId = a => a.ItemId;
    public static Func<Present, int?> _ByBeastId = a => a.BeastId;

	#region モデル定義
	
	#region ゲッター

    /// <summary>カードであるかどうか</summary>
	public bool IsCard
	{
		// Each flag only tests whether the id is set. Several could be true at once, and the card,
		// beast, item order below then decides the result.
		get { return this.CardId != null; }
	}

    /// <summary>アイテムであるかどうか</summary>
	public bool IsItem 
	{
		get { return this.ItemId != null; }
	}

    /// <summary>ビーストであるかどうか</summary>
	public bool IsBeast 
	{
		get { return this.BeastId != null; }
	}

    public enum KIND
    {
        /// <summary>ユニット</summary>
        Unit = 0,
        /// <summary>アイテム</summary>
        Item,
    }

    /// <summary>プレゼント種別</summary>
	public KIND Kind 
    { 
        // A present that has none of the three ids still counts as Item.
        get { return IsCard || IsBeast ? KIND.Unit : KIND.Item; }
    }

    /// <summary>不正なプレゼントであるか</summary>
    public bool IsInvalid
    {
        get 
        { 
            // Invalid means an id is set but its lookup returned null. A present with no ids at
            // all is not invalid.
            return (IsCard && Card == null) || (IsBeast && this.Beast == null) || (IsItem && Item == null); 
        }
    }

    #endregion
    
    #region メソッド

    /// <summary>
    /// 指定したプレゼントに紐づく実際のアイテムを返す
    /// </summary>
    public Item GetItem()
    {
        // Cards and beasts return the shared item for their type, not a per-present record.
        if (IsCard)
            return Item.FindItem(Item.Types.Card);
        else if (IsBeast)
            return Item.FindItem(Item.Types.Beast);
        else
            return this.Item;
    }

    #endregion
	
	#region プロパティ

    /// <summary>アイテム名</summary>
	public string ItemName 
	{
		get 
        {
            // The IsInvalid check runs first so the Label reads below never act on a missing
            // record. A present with no ids falls through to the final message.
            if (IsInvalid)
                return "存在しないアイテムです。";
            else if (IsCard)
                return Card.Label;
            else if (IsBeast)
                return Beast.Label;
            else if (IsItem)
                return Item.Label;
            else
                return "存在しないアイテムです。";
        }
	}

    /// <summary>アイテム所持数</summary>
	public string DispAmountWithUnit
	{
		get 
        {
            var unit = string.Empty;
            // For example, a card with Amount 3 shows as "3体". An invalid item uses "個" because
            // Item is null, and a present with no ids has no unit.
            if (IsCard) unit = "体";
            else if (IsBeast) unit = "体";
            else if (IsItem) unit = IsInvalid ? "個" : Item.Unit;
			return string.Format("{0}{1}", Amount, unit);
        }
	}
    
    /// <summary>理由</summary>
	public string Reason { get; protected set; }
	
    /// <summary>作成日時</summary>
	public DateTime CreatedAt { get; protected set; }
	
    /// <summary>ID</summary>
	public int Id { get; protected set; }
	
    /// <summary>アイテム数</summary>
	public int Amount { get; protected set; }
	
    /// <summary>level</summary>
	public int? Level { get; protected set; }
	
    /// <summary>削除日時</summary>
	public DateTime? DeletedAt { get; protected set; }
	
    /// <summary>プレゼント理由ID</summary>
	public int PresentReasonId { get; protected set; }
	
    /// <summary>ユーザID</summary>
	public int UserId { get; protected set; }
	
    /// <summary>ユニットID</summary>
	public int? CardId { get; protected set; }
	
    /// <summary>ビーストID</summary>
	public int? BeastId { get; protected set; }
	
    /// <summary>アイテムID</summary>
	public int? ItemId { get; protected set; }
	
	/// <summary>ユーザ</summary>
	public User User 
	{
		// Each of these getters runs the lookup again on every read until a value is assigned
		// through the protected setter.
		get { return _User ?? global::User.Models.Find(this.UserId); }
		protected set { _User = value; }
	}
    private User _User;

	/// <summary>カード</summary>
	public Card Card 
	{
		get { return _Card ?? global::Card.Models.Find(this.CardId); }
		protected set { _Card = value; }
	}
    private Card _Card;

	/// <summary>アイテム</summary>
	public Item Item 
	{
		get { return _Item ?? global::Item.Models.Find(this.ItemId); }
		protected set { _Item = value; }
	}
    private Item _Item;

	/// <summary>ビースト</summary>
	public Beast Beast 
	{
		get { return _Beast ?? global::Beast.Models.Find(this.BeastId); }
		protected set { _Beast = value; }
	}
    private Beast _Beast;

    #endregion   
	
	public override bool Equals(object obj)
	{
		// && binds before ||, so equality means the same reference, or the same runtime type with
		// an equal Id.
		return base.Equals(obj) || (obj != null && this.GetType() == obj.GetType()) && ((Present)obj).Id == this.Id;
	}
	
	public override int GetHashCode()
	{
		// An Id of 0 gives a hash of 0.
		return this.GetType().GetHashCode() * Id.GetHashCode();
	}

	#endregion

	public override string ToString()
	{
		return string.Format("[Present: Reason={0}, Id={1}, Amount={2}, Level={3}, DeletedAt={4}, PresentReasonId={5}, UserId={6}, CardId={7}, BeastId={8}, ItemId={9}]", Reason, Id, Amount, Level, DeletedAt, PresentReasonId, UserId, CardId, BeastId, ItemId);
	}
}
