/// <summary>
/// アイテムと個数 (報酬など).
/// </summary>
public class ItemAmount
{
	public int ItemId { get; set; }
	public int Amount { get; set; }
	public int? CardId { get; set; }
	public Item Item { get { return Item.Find(ItemId); } }
}
