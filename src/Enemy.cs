/*
 * Stores enemies, each an id and a name, in a replaceable static store that Reload fills through
 * Creator. Each enemy links to its area entries on demand.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class Enemy : IModel
{
	private static Models<Enemy> _models = new Models<Enemy>(
		new object[,]{
			{"id"},
		},
		Creator()
	);
	
	
	
	public int Id { get; protected set; }

	public string Name { get; protected set; }

	public System.Collections.Generic.List<AreaEnemy> AreaEnemies { get {
		// When no list was assigned, asks the AreaEnemy store for the entries whose EnemyId equals
		// this Id, and repeats that query on each read.
		return this._AreaEnemies ?? AreaEnemy.Models._Many(AreaEnemy._ByEnemyId, this.Id);
	} protected set {
		this._AreaEnemies = value;
	} }
	private System.Collections.Generic.List<AreaEnemy> _AreaEnemies;

	
	
	
	public static IEnumerable<Enemy> Where(Func<Enemy, bool> func) {
		return Models.Where(func);
	}
	
	public static Enemy Find(int? id) {
		return Models.Find(id);
	}
	
	public static Enemy First() {
		return Models.FirstOrDefault();
	}
	
	public static Enemy Last() {
		return Models.LastOrDefault();
	}
	
	
	public static Models<Enemy> Models {
		get {
			return _models;
		}
	}
	
	
	public static void Reload(object[,] data) {
		_models = new Models<Enemy>(data, Creator());
	}
	
	/// <summary>
	/// Only "id" and "name" are read; other columns are skipped, and a null name cell leaves Name
	/// null.
	/// </summary>
	public static Models<Enemy>.Creator Creator() {
		int id   = "id".GetHashCode();
		int name = "name".GetHashCode();
		
		return (columns, record) => {
			Enemy model = new Enemy();
			for (int i=0; i < columns.Length; ++i) { int column = columns[i];
				if (column == id) {
					if (record[i] != null) model.Id = System.Convert.ToInt32(record[i]);
				}
				else if (column == name) {
					if (record[i] != null) model.Name = System.Convert.ToString(record[i]);
				}
			}
			return model;
		};
	}

	public override bool Equals(object obj)
	{
		if (base.Equals(obj)) return true;
		// Equal when it is the same reference, or the same runtime type with the same Id.
		return (obj != null && obj.GetType() == this.GetType() && ((Enemy)obj).Id == this.Id);
	}

	public override int GetHashCode()
	{
		// Type hash times Id hash, so objects that are equal under Equals share a hash.
		return this.GetType().GetHashCode() * this.Id.GetHashCode();
	}

	public override string ToString()
	{
		return string.Format("[Enemy: Id={0}, Name={1}]", this.Id, this.Name);
	}
}
