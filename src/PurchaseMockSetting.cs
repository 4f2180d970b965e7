/*
 * Reads purchase mock settings from a comma-separated text resource, which is loaded once into a
 * shared static dictionary. The properties expose the test case, a custom transaction id, a
 * receipt and a production list. Each one falls back to a default when its key is absent or
 * reading fails.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PurchaseMockSetting : MonoBehaviour {
	public enum PurchaseMockCase
	{
		Success = 1,
		Failed = 2,
		ServerFailed = 3,
		FailedLoadProductionList = 4,
		CantPurchaseFeature = 5
	}
	
	public const string PURCHASE_CASE_KEY 		= "PurchaseCase";
	public const string CUSTOM_TRANSACTION_KEY  = "CustomTransaction";
	public const string CUSTOM_RECEIPT_KEY 		= "CustomReceipt";
	public const string PRODUCTION_LIST_KEY 	= "ProductionList";
	private static Dictionary<string, string> key2value;
		
	public static PurchaseMockCase MockCase
	{
		get
		{
			try
			{
				int outResult = 0;
				// A missing key gives the Success default; a value that fails to parse, or any
				// exception in the catch, also ends at the final Success return.
				if( int.TryParse( Get(PURCHASE_CASE_KEY, ((int)PurchaseMockCase.Success).ToString()), out outResult ) )
					return (PurchaseMockCase)Convert.ChangeType(outResult, typeof(PurchaseMockCase));
			}
			catch
			{}
			
			return PurchaseMockCase.Success;
		}
	}
	
	public static string CustomTransactionId
	{
		get
		{
			return Get(CUSTOM_TRANSACTION_KEY, string.Empty);
		}
	}
	
	public static string CustomReceipt
	{
		get
		{
			return Get(CUSTOM_RECEIPT_KEY, string.Empty);
		}
	}
	
	
	public static string ProductionList
	{
		get
		{
			return Get(PRODUCTION_LIST_KEY, string.Empty);
		}
	}
	
	private static string Get(string key, string defaultValue)
	{
		try 
		{
			// The cache is filled on the first call and reused by every later call.
			if( key2value == null)
			{
				key2value = new Dictionary<string, string>();
		    	TextAsset ta 	= Resources.Load<TextAsset>("PurchaseMockSettings");
				string resource = ta.ToString();
				// Lines are split on Environment.NewLine, so the resource's line endings must
				// match the platform's.
				string[] reads = resource.Split(new string[]{Environment.NewLine}, StringSplitOptions.None);
				foreach( string read in reads)
				{
					string[] rows = read.Split( new char[]{','});
					// Only lines with exactly one comma are kept; for example "PurchaseCase,2"
					// maps the key to "2".
					if( rows.Length == 2)
					{
						// A repeated key makes Add throw, and the catch then returns the default
						// for this call.
						key2value.Add ( rows[0], rows[1]);
					}
				}
			}
		
			if( key2value.ContainsKey(key) )
			{
				return key2value[key];
			}
			else
			{
				return defaultValue;	
			}
		}
		catch(Exception)
		{
			return defaultValue;	
		}
	}
}
