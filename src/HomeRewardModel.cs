/*
 * One reward entry, built from a present, a boss reward, an item amount, a beast or raw values. It
 * stores nullable card, beast and item ids with an amount and level, and resolves the referenced
 * models from their master lists when read.
 */
using System.Collections.Generic;

public class HomeRewardModel : IHomeRewardModel
{
    private Item _Item;
    private Card _Card;
    private Beast _Beast;

    public int? CardId { get; protected set; }

    public int? BeastId { get; set; }

    public int? ItemId { get; protected set; }

    public int Amount { get; protected set; }

    public int? Level { get; protected set; }

    /// <summary>
    /// Returns the object given through the protected setter if there is one; otherwise it looks
    /// the item up by id on every read. Card and Beast work the same way.
    /// </summary>
    public Item Item
    {
        get
        {
            return this._Item ?? Item.Models.Find(this.ItemId);
        }
        protected set
        {
            this._Item = value;
        }
    }

    public Card Card
    {
        get
        {
            return this._Card ?? Card.Models.Find(this.CardId);
        }
        protected set
        {
            this._Card = value;
        }
    }

    public Beast Beast
    {
        get
        {
            return this._Beast ?? Beast.Models.Find(this.BeastId);
        }
        protected set
        {
            this._Beast = value;
        }
    }

    public HomeRewardModel(int? cardId, int? beastId, int? itemId, int amount, int? level)
    {
        this.CardId = cardId;
        this.BeastId = beastId;
        this.ItemId = itemId;
        this.Amount = amount;
        this.Level = level;
    }

    /// <summary>
    /// An item amount carries no beast or level, so those stay null and IsBeast is false.
    /// </summary>
    public HomeRewardModel(ItemAmount itemAmount)
    {
        this.ItemId = itemAmount.ItemId;
        this.CardId = itemAmount.CardId;
        this.Amount = itemAmount.Amount;
    }

    /// <summary>
    /// A reward built from a beast object always counts as one beast, with no card or item id.
    /// </summary>
    public HomeRewardModel(Beast beast)
    {
        this.BeastId = new int?(beast.Id);
        this.Amount = 1;
    }

    public HomeRewardModel(Present present)
    {
        this.CardId = present.CardId;
        this.BeastId = present.BeastId;
        this.ItemId = present.ItemId;
        this.Amount = present.Amount;
        this.Level = present.Level;
    }

    public HomeRewardModel(BossReward bossReward)
    {
        this.CardId = bossReward.CardId;
        this.BeastId = bossReward.BeastId;
        this.ItemId = bossReward.ItemId;
        this.Amount = bossReward.Amount;
        this.Level = bossReward.Level;
    }

    public static List<HomeRewardModel> CreateFromPresents(List<Present> presents)
    {
        List<HomeRewardModel> list = new List<HomeRewardModel>();
        for (int i = 0; i < presents.Count; i++)
        {
            list.Add(new HomeRewardModel(presents[i]));
        }
        return list;
    }

    public static List<HomeRewardModel> CreateFromBossRewards(List<BossReward> bossRewards)
    {
        List<HomeRewardModel> list = new List<HomeRewardModel>();
        for (int i = 0; i < bossRewards.Count; i++)
        {
            list.Add(new HomeRewardModel(bossRewards[i]));
        }
        return list;
    }

    /// <summary>
    /// These checks only test whether an id is set. Constructors copy every id they receive, so one
    /// model can answer true to more than one check.
    /// </summary>
    public bool IsItem()
    {
        return this.ItemId.HasValue;
    }

    public bool IsCard()
    {
        return this.CardId.HasValue;
    }

    public bool IsBeast()
    {
        return this.BeastId.HasValue;
    }
}
