/*
 * Holds sound master data, one Sound per row, in a static collection that Reload replaces
 * wholesale. Creator's delegate copies record cells into properties by matching column name hashes
 * and skips null cells. Kind is stored as a raw int and read through IsBgm, IsSe, GetKindName and
 * KindEnum. Equals and GetHashCode compare runtime type and Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class Sound : IModel {
	public Sound() {}

	private static Models<Sound> _models =
		new Models<Sound>(
			new object[,] { {  "id" } },
			Sound.Creator());

	/// <summary>
	/// Any Kind other than 0 or 1 gives "unknown".
	/// </summary>
	public string GetKindName() {
		return IsBgm ? "bgm" : (IsSe ? "se" : "unknown");
	}

	public bool IsBgm {
		get { return this.Kind == (int)Sound.KIND.Bgm; }
	}

	public bool IsSe {
		get { return this.Kind == (int)Sound.KIND.Se; }
	}
	
	public int Id { get; protected set; }
	protected int Kind { get; set; }

	public enum KIND {
		Bgm = 0,
		Se = 1,
	}
	
	/// <summary>
	/// Unlike GetKindName, an unrecognized Kind falls back to Bgm here, so Kind 5 gives Bgm.
	/// </summary>
	public KIND KindEnum {
		get {
			switch ( this.Kind ) {
				case (int)KIND.Bgm: return Sound.KIND.Bgm;
				case (int)KIND.Se:  return Sound.KIND.Se;
				default:            return Sound.KIND.Bgm;
			}
		}
	}	
	public string FileName { get; protected set; }
	public bool InitResource { get; protected set; }
	public int Version { get; protected set; }

	// FIND METHODS

	public static IEnumerable<Sound> Where(Func<Sound,bool> func) {
		return Sound.Models.Where(func);
	}
	
	public static Sound Find(int? id) {
		return Sound.Models.Find(id);
	}

	public static Sound First() {
		return Sound.Models.FirstOrDefault();
	}

	public static Sound Last() {
		return Sound.Models.LastOrDefault();
	}
	
	public static Models<Sound> Models {
		get {
			return _models;
		}
	}

	public static void Reload(object[,] data) {
		_models = new Models<Sound>(data, Sound.Creator());
	}

    public static Models<Sound>.Creator Creator() {
        int id_column = "id".GetHashCode();
		int kind_column = "kind".GetHashCode();
		int file_name_column = "file_name".GetHashCode();
		int init_resource_column = "init_resource".GetHashCode();
		int version_column = "version".GetHashCode();

        return new Models<Sound>.Creator(delegate(int[] columns, object[] record) {
            Sound instance = new Sound();

            for (int index = 0; index < columns.Length; index++) {
                int column = columns[index];
                
                if (column == id_column) {
                    if(record[index] != null) instance.Id = System.Convert.ToInt32(record[index]);
                } else if (column == kind_column) {
                    if(record[index] != null) instance.Kind = System.Convert.ToInt32(record[index]);
                } else if (column == file_name_column) {
                    if(record[index] != null) instance.FileName = System.Convert.ToString(record[index]);
                } else if (column == init_resource_column) {
                    // Convert.ToBoolean accepts "True" and "False" strings and treats any nonzero
                    // number as true; other strings throw FormatException.
                    if(record[index] != null) instance.InitResource = System.Convert.ToBoolean(record[index]);
                } else if (column == version_column) {
                    // nullであることが正常のカラムは分岐でチェックを行う
                    if(record[index] != null) instance.Version = System.Convert.ToInt32(record[index]);
                }
            }

            return instance;
        });
    }


    // OVERRIDE METHODS

	public override bool Equals(object obj) {
		if (base.Equals (obj)) return true;			
		// base is object, so the first test is reference equality; otherwise equality needs the
		// exact same runtime type and the same Id.
		return obj != null && obj.GetType() == base.GetType() && ((Sound)obj).Id == this.Id;
	}
	
	public override int GetHashCode() {
		// An int hashes to itself, so every Sound with Id 0 hashes to 0 and any other to the type
		// hash times the Id.
		return base.GetType().GetHashCode() * this.Id.GetHashCode();
	}

	public override string ToString() {
		// Shows Kind as its raw int, not as the enum name.
		return "[Sound: Id={0}, Kind={1}, FileName={2}, InitResource={3}, Version={4}]".F(Id,Kind,FileName,InitResource,Version);
	}
}
