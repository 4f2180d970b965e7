/*
 * Represents one row of a guild grade border table, kept in a static Models collection built from
 * a two-dimensional object array. Reload replaces that collection, using Creator to turn each
 * record into an instance by matching column-name hash codes. The static Where, Find, First and
 * Last query whichever collection is current. Border values are integers that the Rate properties
 * divide by 100, e.g. a DemotionBorder of 30 gives 0.3.
 */
using System.Linq;

public class GuildGradeBorder : IModel
{
	/// <summary>
	/// Set only through the protected Grade setter; while it is null, the getter looks the grade up
	/// by GradeId on every read without storing the result.
	/// </summary>
	private Grade _Grade;
	
	public float DemotionBorderRate {
		get {
			return DemotionBorder / 100.0f;
		}
	}
	
	public float PromotionBorderRate {
		get {
			return PromotionBorder / 100.0f;
		}
	}
	
	public int Id { get; protected set; }
	public int GradeId { get; protected set; }
	public int DemotionBorder { get; protected set; }
	public int PromotionBorder { get; protected set; }
	public int MaxCapacity { get; protected set; }
	public bool Open { get; protected set; }

	public Grade Grade
	{
		get
		{
			return _Grade ?? Grade.Models.Find(GradeId);
		}
		protected set
		{
			_Grade = value;
		}
	}
	
        public static System.Collections.Generic.IEnumerable<GuildGradeBorder> Where(System.Func<GuildGradeBorder, bool> func)
        {
            return Models.Where(func);
        }
        
        public static GuildGradeBorder Find(int? id)
        {
            return Models.Find(id);
        }
        
        public static GuildGradeBorder First()
        {
            return Models.FirstOrDefault();
        }
        
        /// <summary>
        /// LastOrDefault returns null when the collection has no models, as FirstOrDefault does in
        /// First.
        /// </summary>
        public static GuildGradeBorder Last()
        {
            return Models.LastOrDefault();
        }
        
        public static Models<GuildGradeBorder> Models {
            get {
                return _models;
            }
        }

        /// <summary>
        /// Swaps in a new collection built from data; a caller that kept the previous Models
        /// reference keeps the old records.
        /// </summary>
        public static void Reload(object[,] data)
        {
            _models = new Models<GuildGradeBorder>(data, Creator());
        }
        
        /// <summary>
        /// Selector that returns a model's GradeId widened to int?.
        /// </summary>
        public static System.Func<GuildGradeBorder, int?> _ByGradeId = (model) => model.GradeId;

        /// <summary>
        /// Starting collection, built from a table whose only cell is the header id, until Reload
        /// supplies real data.
        /// </summary>
        private static Models<GuildGradeBorder> _models = new Models<GuildGradeBorder>(new object[,] { { "id" } }, Creator());
        
        /// <summary>
        /// Hashes each column name once when the creator is built; the returned delegate compares
        /// those ints with columns, so columns must hold codes from string.GetHashCode in the same
        /// process. A null cell leaves its property at the default (0 or false), and unrecognised
        /// columns are skipped.
        /// </summary>
        static public Models<GuildGradeBorder>.Creator Creator()
        {
            var id = "id".GetHashCode();
            var grade_id = "grade_id".GetHashCode();
            var demotion_border = "demotion_border".GetHashCode();
            var promotion_border = "promotion_border".GetHashCode();
            var max_capacity = "max_capacity".GetHashCode();
            var open = "open".GetHashCode();
        
            return (columns, record) => {
                var instance = new GuildGradeBorder();
                for (var i = 0; i < columns.Length; ++i) {
                    var column = columns[i];
                    if (column == id) {
                        if (record[i] != null) {
                            instance.Id = System.Convert.ToInt32(record[i]);
                        }
                    }
                    else if (column == grade_id) {
                        if (record[i] != null) {
                            instance.GradeId = System.Convert.ToInt32(record[i]);
                        }
                    }
                    else if (column == demotion_border) {
                        if (record[i] != null) {
                            instance.DemotionBorder = System.Convert.ToInt32(record[i]);
                        }
                    }
                    else if (column == promotion_border) {
                        if (record[i] != null) {
                            instance.PromotionBorder = System.Convert.ToInt32(record[i]);
                        }
                    }
                    else if (column == max_capacity) {
                        if (record[i] != null) {
                            instance.MaxCapacity = System.Convert.ToInt32(record[i]);
                        }
                    }
                    else if (column == open) {
                        if (record[i] != null) {
                            instance.Open = System.Convert.ToBoolean(record[i]);
                        }
                    }
                }
                return instance;
            };
        }
        
        /// <summary>
        /// Equal when both are the same object, or share the exact runtime type and Id; an instance
        /// of a derived type never equals a base instance.
        /// </summary>
        public override bool Equals(object obj) {
        		if (base.Equals(obj)) {
        			return true;
        		}
        		return obj != null && obj.GetType() == GetType() ? ((GuildGradeBorder)obj).Id == this.Id : false;
		}
		
		/// <summary>
		/// Agrees with Equals, since equal objects share type and Id; every instance with Id 0
		/// hashes to 0.
		/// </summary>
		public override int GetHashCode() {
			return GetType().GetHashCode() * this.Id.GetHashCode();
		}

        public override string ToString() {
		        return string.Format("[GuildGradeBorder: Id={0}, GradeId={1}, DemotionBorder={2}, PromotionBorder={3}, MaxCapacity={4}, Open={5}]", Id, GradeId, DemotionBorder, PromotionBorder, MaxCapacity, Open);
		}
}
