using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// アイコン画像のマスタ (icons).
/// </summary>
public class Icon : IModel
{
	private static Models<Icon> _models = new Models<Icon>(new object[,] { { "id" } }, Creator());
	public static Models<Icon> Models { get { return _models; } }
	public static Icon Find(int? id) { return Models.Find(id); }
	public static void Reload(object[,] data) { _models = new Models<Icon>(data, Creator()); }

	public static Icon GetItemIcon(Item item) { return item == null ? null : item.Icon; }
	public static Icon GetSkillIcon(Skill skill) { return skill == null ? null : Find(skill.IconId); }
	public static Icon GetHeartIcon(Position position) { return position == null ? null : position.Icon; }

	public int Id { get; protected set; }
	public int ImageNumber { get; protected set; }
	public int VersionNumber { get; protected set; }

	public static Models<Icon>.Creator Creator()
	{
		int ID = "id".GetHashCode(), IMAGE_NUMBER = "image_number".GetHashCode(), VERSION_NUMBER = "version_number".GetHashCode();
		return (int[] columns, object[] record) => {
			var mdl = new Icon();
			for (int i = 0; i < columns.Length; i++) {
				if (record[i] == null) continue;
				if (columns[i] == ID) mdl.Id = Convert.ToInt32(record[i]);
				else if (columns[i] == IMAGE_NUMBER) mdl.ImageNumber = Convert.ToInt32(record[i]);
				else if (columns[i] == VERSION_NUMBER) mdl.VersionNumber = Convert.ToInt32(record[i]);
			}
			return mdl;
		};
	}
}
