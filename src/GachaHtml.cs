/*
 * Keeps GachaHtml rows, each an Id plus a TopPage string, in a static store that Reload rebuilds
 * from a raw table. Creator matches column-name hashes to fill the two properties. The finders and
 * the Equals/GetHashCode pair follow the same rules as in Gacha.
 */
using System;
using System.Linq;
using System.Collections.Generic;

public class GachaHtml : IModel
{
	private static Models<GachaHtml> _models = new Models<GachaHtml>(new object[,] { { "id" } }, Creator());

	public int Id { get; protected set; }
	public string TopPage { get; protected set; }

	#region Model Find methods
	public static IEnumerable<GachaHtml> Where(Func<GachaHtml, bool> func)
	{
		return Models.Where(func);
	}

	public static GachaHtml Find(int? id)
	{
		return Models.Find(id);
	}

	public static GachaHtml First()
	{
		return Models.FirstOrDefault();
	}

	public static GachaHtml Last()
	{
		return Models.LastOrDefault();
	}

	public static Models<GachaHtml> Models { get { return _models; } }
	#endregion
	#region Model Creator methods
	public static void Reload(object[,] data)
	{
		_models = new Models<GachaHtml>(data, Creator());
	}

	public static Models<GachaHtml>.Creator Creator()
	{
		int id = ("id").GetHashCode();
		int top_page = ("top_page").GetHashCode();

		return (columns, record) => {
			GachaHtml obj = new GachaHtml();
			for (int i=0; i < columns.Length; i++) {
				int column = columns[i];
				if (column == id) {
					if (record[i] != null) obj.Id = Convert.ToInt32(record[i]);
				} else if (column == top_page) {
					// TopPage is stored exactly as Convert.ToString gives it, and a null cell
					// leaves it null.
					if (record[i] != null) obj.TopPage = Convert.ToString(record[i]);
				}
			}
			return obj;
		};
	}
	#endregion
	#region Object override Methods

	public override bool Equals(object obj)
	{
		if (base.Equals(obj))
		{
			return true;
		}

		// Two instances with the same Id compare equal even when their TopPage differs.
		return obj != null && obj.GetType() == GetType() && ((GachaHtml)obj).Id == this.Id;
	}

	public override int GetHashCode()
	{
		return GetType().GetHashCode() * Id.GetHashCode();
	}

	public override string ToString()
	{
		return string.Format("[GachaHtml: Id={0}, TopPage={1}]", Id, TopPage);
	}
	#endregion
}
