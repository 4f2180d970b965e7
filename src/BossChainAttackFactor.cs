/*
 * Stores per-chain attack rates for boss battles in a static store that Reload replaces, each
 * record filled by the Creator delegate from hashed column keys. AttackRateByChain reads that
 * store: it caps the requested chain at the number of rows, finds the row with that Chain value
 * and returns its rate, or 0 when none matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class BossChainAttackFactor : IModel
{
    /// <summary>
    /// Starts from a table holding only an "id" cell until Reload supplies the rate rows.
    /// </summary>
    private static Models<BossChainAttackFactor> _models = new Models<BossChainAttackFactor>(new object[,] {
                { "id" }
            }, Creator());
    
    public static float AttackRateByChain(int chain)
    {
        // Caps the chain at the row count, so rows are expected to use Chain values up to that
        // count; with 5 rows, chain 8 becomes 5 and chain 3 stays 3, while 0 or negative chains
        // are not raised.
        chain = chain <= Models.Count ? chain : Models.Count;
        // When several rows share the Chain value, only the first one found supplies the rate.
        var item = Models.Where(a => a.Chain == chain).FirstOrDefaultSafe();
        if (item != null) {
            return item.AttackRate;
        }
        // No matching row, as with chain 0 or an empty store, yields a rate of 0.
        return 0f;
    }

    #region Keys

    public int Id {
        get;
        protected set;
    }

    public int Chain {
        get;
        protected set;
    }

    public float AttackRate {
        get;
        protected set;
    }

    #endregion

    #region Finders

    public static IEnumerable<BossChainAttackFactor> Where(Func<BossChainAttackFactor, bool> func)
    {
        return Models.Where(func);
    }

    public static BossChainAttackFactor Find(int? id)
    {
        return Models.Find(id);
    }

    public static BossChainAttackFactor First()
    {
        return Models.FirstOrDefault();
    }

    public static BossChainAttackFactor Last()
    {
        return Models.LastOrDefault();
    }
    #endregion

    #region Model
    public static Models<BossChainAttackFactor> Models {
        get {
            return _models;
        }
    }

    public static void Reload(object[,] data)
    {
        _models = new Models<BossChainAttackFactor>(data, Creator());
    }

    public static Models<BossChainAttackFactor>.Creator Creator()
    {
        int id = "id".GetHashCode();
        int chain = "chain".GetHashCode();
        // Keys are string hash codes that must match how the columns array was hashed; other
        // columns are ignored.
        int attack_rate = "attack_rate".GetHashCode();

        return (int[] columns, object[] record) => {
            var m = new BossChainAttackFactor();
            for (int i = 0; i < columns.Length; i++) {
                var column = columns[i];
                if (column == id) {
                    if (record[i] != null) {
                        m.Id = Convert.ToInt32(record[i]);
                    }
                } else if (column == chain) {
                    if (record[i] != null) {
                        m.Chain = Convert.ToInt32(record[i]);
                    }
                } else if (column == attack_rate) {
                    if (record[i] != null) {
                        // Convert.ToSingle accepts numbers and numeric strings; a null cell leaves
                        // AttackRate at 0.
                        m.AttackRate = Convert.ToSingle(record[i]);
                    }
                }
            }
            return m;
        };
    }

    #endregion

    #region Equals Object

    public override bool Equals(object obj)
    {
        if (base.Equals(obj)) {
            return true;
        } else {
            // Distinct instances are equal when runtime type and Id match.
            return (obj != null && obj.GetType() == this.GetType() && ((BossChainAttackFactor)obj).Id == this.Id);
        }
    }

    public override int GetHashCode()
    {
        // Equal instances hash alike because both use type and Id; every Id of 0 hashes to 0.
        return this.GetType().GetHashCode() * Id.GetHashCode();
    }

    public override string ToString()
    {
        return string.Format("[BossChainAttackFactor: Id={0}, Chain={1}, AttackRate={2}]", Id, Chain, AttackRate);
    }
    #endregion
}
