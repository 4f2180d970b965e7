/*
 * Wraps the base parameter's CardId, BeastId, ItemId and Rarity in read-write properties, declared
 * new to hide same-named base members.
 */
using UnityEngine;

public class WonderGachaTestParam : GachaEffectPage.Param.ParamWonderGacha
{
	new public int? CardID
	{
		get{ return CardId;}
		set{ CardId = value;}
	}
	new public int? BeastID
	{
		get{ return BeastId;}
		set{ BeastId = value;}
	}
	new public int? ItemID
	{
		get{ return ItemId;}
		set{ ItemId = value;}
	}
	new public int RarityID
	{
		get{ return Rarity;}
		set{ Rarity = value;}
	}
}
