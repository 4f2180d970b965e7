/*
 * Holds shop purchase products as master data, loaded and queried through a static
 * Models<Purchase> collection in the same way as the other models. ByPlatform keeps products whose
 * Type starts with "Play", ordered by Jewel. ByOS keeps products whose Os equals OS.And. Os is a
 * nullable int mapped onto the OS enum and its flags. Equality and hashing are based on Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
/// <summary>
/// ショップ
/// </summary>
public class Purchase : IModel
{
	
	#region モデル定義
	
	private static Models<Purchase> _models = new Models<Purchase>(
		new object[,] { { "id" } },
		Creator());

	/// <summary>
	/// Builds a new list on every call from the current collection.
	/// </summary>
	public static List<Purchase> ByPlatform() 
	{
		var type = "?";
		// The prefix in use is "Play", since this assignment replaces the earlier value.
		type = "Play";

        // Matching products are ordered by Jewel through SortBy, so jewel counts of 120, 30 and 60
        // come out as 30, 60, 120.
        var iosList = Where(p => p.Type.StartsWith(type)).ToList().SortBy(p => p.Jewel).ToList();

        return iosList;
	}

	public static List<Purchase> ByOS() 
	{
		// Only rows with Os equal to 2 are kept. Rows with a null Os are dropped.
		return Where(x => x.IsAnd).ToList();
	}
	
	public enum OS
	{
        Ios = 1,
        And = 2,
        AuMarket = 3,
	}

	#region ゲッター
	
	/// <summary>os == OS.Ios</summary>
	public bool IsIos 
	{
		// Os is nullable, so a null value makes every OS flag false.
		get { return Os == (int)OS.Ios; }
	}

	/// <summary>os == OS.And</summary>
	public bool IsAnd 
	{
		get { return Os == (int)OS.And; }
	}

	/// <summary>os == OS.AuMarket</summary>
	public bool IsAuMarket 
	{
		get { return Os == (int)OS.AuMarket; }
	}

	#endregion

	#region プロパティ
	
	/// <summary>オファーID</summary>
	public int Id { get; protected set; }
	/// <summary>種類</summary>
	public string Type { get; protected set; }
	/// <summary>プロダクトID</summary>
	public string ProductId { get; protected set; }
	/// <summary>入手ジェム数</summary>
	public int Jewel { get; protected set; }
	/// <summary>os</summary>
	protected int? Os { get; set; }
	/// <summary>
	/// Both a null Os and unknown codes give default(OS), which is 0 and is not a declared member.
	/// </summary>
	public OS OsEnum
	{
		get
		{
			switch (Os)
			{
			case (int)OS.Ios: return OS.Ios;
			case (int)OS.And: return OS.And;
			case (int)OS.AuMarket: return OS.AuMarket;
			default: return default(OS);
			}
		}
	}
	/// <summary>通貨</summary>
	public int? Currency { get; protected set; }
	/// <summary>シール</summary>
	public string Seal { get; protected set; }

	#endregion

	#region アクセサ
	
	public static IEnumerable<Purchase> Where(Func<Purchase, bool> func) 
	{
		return Models.Where(func);
	}
	
	public static Purchase Find(int? id)
	{
		return Models.Find(id);
	}
	
	public static Purchase First()
	{
		return Models.FirstOrDefault();
	}
	
	public static Purchase Last()
	{
		return Models.LastOrDefault();
	}
	
	public static Models<Purchase> Models {
		get {
			return _models;
		}
	}
	
	/// <summary>
	/// Replaces the collection, so ByPlatform and ByOS see the new rows on their next call.
	/// </summary>
	public static void Reload(object[,] data)
	{
		_models = new Models<Purchase>(data, Creator());
	}
	
	/// <summary>
	/// The delegate only fills a field when its incoming column key equals that name's
	/// string.GetHashCode.
	/// </summary>
	public static Models<Purchase>.Creator Creator()
	{
		int id = "id".GetHashCode();
		int type = "type".GetHashCode();
		int product_id = "product_id".GetHashCode();
		int jewel = "jewel".GetHashCode();
		int os = "os".GetHashCode();
		int currency = "currency".GetHashCode();
		int seal = "seal".GetHashCode();
		
		return delegate(int[] columns, object[] record)
		{
			var _model = new Purchase();

			// Unknown columns are skipped. A null cell keeps the default, which for Os and
			// Currency is null.
			for (int i = 0; i < columns.Length; ++i)
			{
				var column = columns[i];
			
				if (column == id)
				{
					// Convert.ToInt32 throws on text that is not numeric.
					if (record[i] != null)
						_model.Id = Convert.ToInt32(record[i]); 
				}
				else if (column == type)
				{
					if (record[i] != null)
						_model.Type = Convert.ToString(record[i]); 
				}
				else if (column == product_id)
				{
					if (record[i] != null)
						_model.ProductId = Convert.ToString(record[i]); 
				}
				else if (column == jewel)
				{
					if (record[i] != null)
						_model.Jewel = Convert.ToInt32(record[i]); 
				}
				else if (column == os)
				{
					if (record[i] != null)
						_model.Os = Convert.ToInt32(record[i]); 
				}
				else if (column == currency)
				{
					if (record[i] != null)
						_model.Currency = Convert.ToInt32(record[i]); 
				}
				else if (column == seal)
				{
					if (record[i] != null)
						_model.Seal = Convert.ToString(record[i]); 
				}
			}
			
			return _model;
		};
	}
	
	public override bool Equals(object obj)
	{
		// && binds before ||, so equality means the same reference, or the same runtime type with
		// an equal Id.
		return base.Equals(obj) || (obj != null && this.GetType() == obj.GetType()) && ((Purchase)obj).Id == this.Id;
	}
	
	public override int GetHashCode()
	{
		// An Id of 0 gives a hash of 0.
		return this.GetType().GetHashCode() * Id.GetHashCode();
	}
	#endregion
	#endregion

	public override string ToString()
	{
		// Os is printed as its raw nullable int.
		return string.Format("[Purchase: Id={0}, Type={1}, ProductId={2}, Jewel={3}, Os={4}, Currency={5}, Seal={6}]", Id, Type, ProductId, Jewel, Os, Currency, Seal);
	}
}
