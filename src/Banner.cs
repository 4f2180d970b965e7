/*
 * Banner records are built from a column-keyed table and kept in one static Models<Banner>
 * collection, and static queries pick banners of a given kind that pass the InPublishToCurentUser
 * filter. Creator returns the delegate that turns each record into a Banner by matching column
 * hashes to properties, and Reload swaps the whole collection by running the same delegate over a
 * new table. The queries read the collection current at call time, so they see new data only after
 * Reload. Kind is kept as a nullable int and mapped to KIND when read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
public class Banner : IBanner, IModel, IPublishTerm, IWeight, IPageLink
{
	/// <summary>
	/// The initial table is a single cell holding "id"; Reload replaces it with the real rows.
	/// </summary>
	private static Models<Banner> _models = new Models<Banner>(new object[,] {
					{ "id" },
					
				}, Banner.Creator());

	public static Banner SamplePublished(Banner.KIND kind)
	{
		// Narrows to published banners of one kind, then lets WeightedSample choose among them,
		// unlike FindByKindRandom, which picks uniformly.
		return Models
			.Where((Banner banner) => banner.InPublishToCurentUser() && banner.KindEnum == kind)
			.WeightedSample();
	}

	public static Banner DragonBattle()
	{
		// Takes the first published DragonBattleTop banner in collection order.
		return Models.Where((Banner banner) => banner.InPublishToCurentUser() && banner.KindEnum == Banner.KIND.DragonBattleTop).FirstOrDefaultSafe();
	}

	public static List<Banner> FindByKind(Banner.KIND kind)
	{
		return Models
			.Where((Banner banner) => banner.InPublishToCurentUser() && banner.KindEnum == kind)
			.ToList();
	}

	public static Banner FindByKindRandom(Banner.KIND kind)
	{
		var list = FindByKind(kind);

		if (list.Count > 0)
		{
			// The int overload of Random.Range excludes its maximum, so with Count 3 the index is
			// 0, 1 or 2. An empty list returns null instead.
			return list[UnityEngine.Random.Range(0, list.Count)];
		}

		return null;
	}

	public bool IsNoLink
	{
		// A null PageName compares unequal here, so it yields false.
		get { return PageName == "no_link"; }
	}

	public string ComplementedImageUrl
	{
		get
		{
			var url = ImageUrl;

			if (url.StartsWith("/"))
			{
				url = url.TrimStart(new char[] { '/' });
			}

			if (url.StartsWith("http"))
			{
				return url;
			}

			return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.UrlBase() + url;
		}
	}



	#region Properties


	public bool IsNone { get { return Kind == (int)KIND.None; } }

	public bool IsHomeRotation { get { return Kind == (int)KIND.HomeRotation; } }
	public bool IsHomeNews { get { return Kind == (int)KIND.HomeNews; } }

	public bool IsDragonBattleTop { get { return Kind == (int)KIND.DragonBattleTop; } }
	public bool IsDragonBattleLesson { get { return Kind == (int)KIND.DragonBattleLesson; } }

	public bool IsBattlePrepareRotation { get { return Kind == (int)KIND.BattlePrepareRotation; } }
	public bool IsBattlePrepareReward { get { return Kind == (int)KIND.BattlePrepareReward; } }

	public bool IsGuildTopRotation { get { return Kind == (int)KIND.GuildTopRotation; } }

	public bool IsMenu { get { return Kind == (int)KIND.Menu; } }
	public bool IsNews { get { return Kind == (int)KIND.News; } }

	public bool IsMissionList { get { return Kind == (int)KIND.MissionList; } }
	public bool IsMissionRookie { get { return Kind == (int)KIND.MissionRookie; } }


	public string PageName { get; protected set; }

	public int Id { get; protected set; }

	protected int? Kind { get; set; }

	/// <summary>
	/// Unmapped values and a null Kind fall to the default case and report None. The Is* properties
	/// compare the raw Kind instead, so for Kind 12 KindEnum is None but IsNone is false.
	/// </summary>
	public KIND KindEnum
	{
		get
		{
			switch (Kind)
			{
				case 0:
					return KIND.None;
				case 10:
					return KIND.HomeRotation;
				case 11:
					return KIND.HomeNews;
				case 20:
					return KIND.DragonBattleTop;
				case 21:
					return KIND.DragonBattleLesson;
				case 30:
					return KIND.BattlePrepareRotation;
				case 31:
					return KIND.BattlePrepareReward;
				case 40:
					return KIND.GuildTopRotation;
				case 50:
					return KIND.Menu;
				case 60:
					return KIND.News;
				case 70:
					return KIND.MissionList;
				case 71:
					return KIND.MissionRookie;

				default:
					return KIND.None;
			}
		}
	}

	public string ImageUrl { get; protected set; }

	public string LinkUrl { get; protected set; }

	public int? Weight { get; protected set; }

	public DateTime? PublishFrom { get; protected set; }

	public DateTime? PublishTo { get; protected set; }

	public DateTime? UserCreatedFrom { get; protected set; }

	public DateTime? UserCreatedTo { get; protected set; }



	#endregion

	public static IEnumerable<Banner> Where(Func<Banner , bool> func)
	{
		return Models.Where(func);
	}


	public static Banner Find(int? id)
	{
		return Models.Find(id);
	}

	public static Banner First()
	{
		return Models.FirstOrDefault();
	}

	public static Banner Last()
	{
		return Models.LastOrDefault();
	}

	public static Models<Banner> Models
	{
		get { return _models; }
	}

	/// <summary>
	/// Only the static reference is replaced. A caller that kept the old Models object still holds
	/// the old records.
	/// </summary>
	public static void Reload(object[,] data)
	{
		_models = new Models<Banner>(data, Banner.Creator());
	}

	public static Models<Banner>.Creator Creator()
	{
		// Columns are matched by the hash of their name, so the columns array must carry hashes
		// made by string.GetHashCode in this same process.
		var page_name = "page_name".GetHashCode();
		var id = "id".GetHashCode();
		var kind = "kind".GetHashCode();
		var image_url = "image_url".GetHashCode();
		var link_url = "link_url".GetHashCode();
		var weight = "weight".GetHashCode();
		var publish_from = "publish_from".GetHashCode();
		var publish_to = "publish_to".GetHashCode();
		var user_created_from = "user_created_from".GetHashCode();
		var user_created_to = "user_created_to".GetHashCode();

		// Unknown columns are skipped, and null cells leave a property at its default: null for
		// the nullable fields, 0 for Id.
		return delegate(int[] columns, object[] record)
		{
			Banner n = new Banner();

			for (var i = 0; i < columns.Length; ++i)
			{
				var column = columns[i];

				if (column == page_name)
				{
					if (record[i] != null)
					{
						n.PageName = Convert.ToString(record[i]);
					}
				}
				else if (column == id)
				{
					if (record[i] != null)
					{
						n.Id = Convert.ToInt32(record[i]);
					}
				}
				else if (column == kind)
				{
					if (record[i] != null)
					{
						n.Kind = Convert.ToInt32(record[i]);
					}
				}
				else if (column == image_url)
				{
					if (record[i] != null)
					{
						n.ImageUrl = Convert.ToString(record[i]);
					}
				}
				else if (column == link_url)
				{
					if (record[i] != null)
					{
						n.LinkUrl = Convert.ToString(record[i]);
					}
				}
				else if (column == weight)
				{
					if (record[i] != null)
					{
						n.Weight = Convert.ToInt32(record[i]);
					}
				}
				else if (column == publish_from)
				{
					if (record[i] != null)
					{
						n.PublishFrom = Data.ToDateTime(record[i]);
					}
				}
				else if (column == publish_to)
				{
					if (record[i] != null)
					{
						n.PublishTo = Data.ToDateTime(record[i]);
					}
				}
				else if (column == user_created_from)
				{
					if (record[i] != null)
					{
						n.UserCreatedFrom = Data.ToDateTime(record[i]);
					}
				}
				else if (column == user_created_to)
				{
					if (record[i] != null)
					{
						n.UserCreatedTo = Data.ToDateTime(record[i]);
					}
				}
			}

			return n;
		};
	}

	/// <summary>
	/// Reference equality is checked first. Otherwise two banners are equal when they have the same
	/// runtime type and the same Id, whatever their other fields.
	/// </summary>
	public override bool Equals(object obj)
	{
		if (base.Equals(obj))
		{
			return true;
		}
		else if (obj != null && obj.GetType() == this.GetType() && ((Banner)obj).Id == Id)
		{
			return true;
		}

		return false;
	}

	public override int GetHashCode()
	{
		// Depends only on type and Id, which keeps it consistent with Equals. Every banner with Id
		// 0 hashes to 0.
		return this.GetType().GetHashCode() * Id.GetHashCode();
	}

	public override string ToString()
	{
		return string.Format("[Banner: PageName={0}, Id={1}, Kind={2}, ImageUrl={3}, LinkUrl={4}, Weight={5}, PublishFrom={6}, PublishTo={7}, UserCreatedFrom={8}, UserCreatedTo={9}]", PageName, Id, Kind, ImageUrl, LinkUrl, Weight, PublishFrom, PublishTo, UserCreatedFrom, UserCreatedTo);
	}


	/// <summary>
	/// The values are grouped by screen in steps of ten. A new member also needs a case in
	/// KindEnum, or it reads back as None.
	/// </summary>
	public enum KIND
	{
		None = 0,
		HomeRotation = 10,
		HomeNews = 11,
		DragonBattleTop = 20,
		DragonBattleLesson = 21,
		BattlePrepareRotation = 30,
		BattlePrepareReward = 31,
		GuildTopRotation = 40,
		Menu = 50,
		News = 60,
		MissionList = 70,
		MissionRookie = 71,

	}
}
