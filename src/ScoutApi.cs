/*
 * Declares the scout choices and two result shapes, and wraps scout endpoints as static posts
 * through the WhNetworkApiManager singleton. Encounter is the one call here that passes a header
 * table and a numeric argument; the others forward cb and onError with either an empty payload or
 * the card id and kind.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class ScoutApi {
	// Scoutの選択肢
	public enum ScoutKind {
		Normal = 1,
		Best = 2,
	};

	/// <summary>
	/// Setters are protected, so outside code can read these properties but only this type or a
	/// subclass can assign them.
	/// </summary>
	public class EncounterResult {
		public UserScoutCard UserScoutCard { get; protected set; }
		public bool DoBest { get; protected set; }
		public int ExpectedDamage { get; protected set; }
	}
	/// <summary>
	/// Presents, ScoutWordIds and UserScoutCard are reference-typed and stay null until a subclass
	/// assigns them, since nothing in this type sets them.
	/// </summary>
	public class ScoutResult {
		public bool Continuous { get; protected set; }
		public bool Strike { get; protected set; }
        public int BeforeHp { get; protected set; }
        public int Damage { get; protected set; }
        public bool Critical { get; protected set; }
        public bool CriticalFevered { get; protected set; }
        public List<Present> Presents { get; protected set; }
        public List<int> ScoutWordIds { get; protected set; }
        public UserScoutCard UserScoutCard { get; protected set; }
	
		/// <summary>
		/// Resolves each id through ScoutWord.Find on every read and builds a new list in the same
		/// order as ScoutWordIds; if ScoutWordIds is null, Select throws ArgumentNullException.
		/// </summary>
		public List<ScoutWord> ScoutWords {
			get {
				return ScoutWordIds.Select((int id) => {
					return ScoutWord.Find(id);
				}).ToList();
			}
		}
	}

	public static Coroutine<Data> Encounter(WhCallBack.WhNetworkAPICallback cb = null,
	                                        WhCallBack.WhNetworkAPIErrorCallback onError = null
    ) {
		// The header table sets ignoreAlert to true and goes to PostApiConnect with the value 1,
		// whereas PurchasesApi.Transactions passes 0 with the same header.
		Hashtable headers = new Hashtable ();
		headers ["ignoreAlert"] = true;

		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.
            PostApiConnect(	"scout/encounter",
		               	ApiCommon.CreateParam(),
		               	cb,
		               	onError,
		               	1,
		               	headers);
	}

	public static Coroutine<Data> Scout(int user_scout_card_id, ScoutKind kind,
	                                    WhCallBack.WhNetworkAPICallback cb = null,
	                                    WhCallBack.WhNetworkAPIErrorCallback onError = null
	) {
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.
			PostApiConnect("scout/scout", ApiCommon.CreateParam(
				"user_scout_card_id", user_scout_card_id, "kind", (int)kind
				)
				       ,cb, onError);
	}

	/// <summary>
	/// GiveUp, BuyInfo and RecoverSp send an empty parameter table, so none of them names a card or
	/// kind.
	/// </summary>
	public static Coroutine<Data> GiveUp(
                                    WhCallBack.WhNetworkAPICallback cb = null,
                                    WhCallBack.WhNetworkAPIErrorCallback onError = null
	) {
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.
			PostApiConnect("scout/give_up", ApiCommon.CreateParam()
				       ,cb, onError);
	}

	public static Coroutine<Data> BuyInfo(
                                    WhCallBack.WhNetworkAPICallback cb = null,
                                    WhCallBack.WhNetworkAPIErrorCallback onError = null
    ) {
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.
			PostApiConnect("scout/buy_info", ApiCommon.CreateParam()
				       ,cb, onError);
	} 

    public static Coroutine<Data> RecoverSp(
                                    WhCallBack.WhNetworkAPICallback cb = null,
                                    WhCallBack.WhNetworkAPIErrorCallback onError = null
    ) {
		return WhSingletonMonoBehaviour<WhNetworkApiManager>.Instance.
			PostApiConnect("scout/recover_sp", ApiCommon.CreateParam()
				       ,cb, onError);
    } 
}
