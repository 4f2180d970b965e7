/*
 * Sends gameplay, purchase, spend and banner-click events to the analytics SDK, but only when
 * IsSupported reports the release server. Every tracking method except TrackBannerClick returns
 * early otherwise, and TrackBannerClick only logs. Event categories are the nested AnalyticsType
 * values, sent as their enum name strings. The RegisterTrackingBanner overloads turn an NGUI
 * widget into a clickable trigger whose onClick calls TrackBannerClick.
 */
using UnityEngine;

public class AnalyticsManager : WhSingletonMonoBehaviour<AnalyticsManager> {

	// サーバ種別リリース以外はトラッキングは行わない
	public static bool IsSupported
	{
		get { return LocalSetting.IsToReleaseServer; }
	}

	/// <summary>
	/// オリジナルイベント処理
	/// </summary>
	public void TrackEvent( AnalyticsType type, string name)
	{
		if( !IsSupported ) return;
		
		MetapsAnalyticsScript.TrackEvent(type.ToString(), name);
	}

	/// <summary>
	/// オリジナルイベント処理
	/// (value 付き)
	/// </summary>
	public void TrackEventWithValue( AnalyticsType type, string name, int value)
	{
		if( !IsSupported ) return;

		// A zero value drops the event entirely, so nothing is sent, not even the event without a
		// value.
		if( value == 0 ) return;

		MetapsAnalyticsScript.TrackEvent(type.ToString(), name, value);
	}
	
	/// <summary>
	/// 課金情報トラッキング
	/// </summary>
	public void TrackPurchase( string productId, float price, string currencyUnit = "JPY" )
	{
		if( !IsSupported ) return;
		
		MetapsAnalyticsScript.TrackPurchase(productId, price, currencyUnit);
	}
	
	/// <summary>
	/// ジェム消費トラッキング
	/// </summary>
	public void TrackConsume( AnalyticsType type, string name, int point)
	{
		if( !IsSupported ) return;
		
		MetapsAnalyticsScript.TrackSpend(type.ToString(), name, point);
	}

	/// <summary>
	/// バナークリック
	/// </summary>
	public void TrackBannerClick( Banner banner )
	{
		// Outside the release server the banner is still logged, so banner wiring can be checked
		// in development builds.
		if( !IsSupported )
		{
			// サポートサーバ以外ではログ表示するのみ
			WhSingletonMonoBehaviour<WhLogManager>.Instance.Log( "AnalyticsManager", string.Format("tracking banner: {0}-{1}", banner.KindEnum, banner.Id ));
		}
		else
		{
			MetapsAnalyticsScript.TrackEvent(AnalyticsType.BannerClick.ToString(), string.Format("{0}-{1}", banner.KindEnum, banner.Id ) );
		}
	}

	/// <summary>
	/// バナーが表示されない場合はON
	/// </summary>
	public void TrackBannerCancelClick( Banner banner )
	{
		if( !IsSupported )
		{
			return;
		}
		
		// Uses the same BannerClick category as a real click, so the "-c" name suffix (for example
		// "Kind-12-c") is the only thing that tells the two apart.
		MetapsAnalyticsScript.TrackEvent(AnalyticsType.BannerClick.ToString(), string.Format("{0}-{1}-c", banner.KindEnum, banner.Id ) );
	}
	
	#region Internal methods

	/// <summary>
	/// トラッキング対象をbannerとして登録する
	/// (checkboxないを含む)
	/// </summary>
	public void RegisterTrackingBanner(Banner banner, UIWidget trakingObject)
	{
		// A trigger BoxCollider sized to the widget gives NGUI something to hit. The two-argument
		// Vector3 leaves z at 0.
		var collider = trakingObject.gameObject.GetComponent<BoxCollider>();
		if(collider == null)
			collider = trakingObject.gameObject.AddComponent<BoxCollider>();
		collider.isTrigger = true;
		collider.size = new Vector3 (trakingObject.width, trakingObject.height);

		var button = trakingObject.gameObject.GetComponent<UIButton> ();
		if (button == null)
			button = trakingObject.gameObject.AddComponent<UIButton> ();
		// Every tint state is white, so the added UIButton never recolors the banner on hover or
		// press.
		button.defaultColor = button.disabledColor = button.hover = button.pressed = Color.white;

		WhSingletonMonoBehaviour<WhLogManager>.Instance.Log("AnaliticsManager", "setup banner tracking. id:" + banner.Id + "/ target:" + trakingObject.name);
		// The lambda captures banner, so each click reports the banner passed at registration.
		EventDelegate.Add (button.onClick, () => {
			TrackBannerClick(banner);
		});
	}

	/// <summary>
	/// トラッキング対象をbannerとして登録する
	/// </summary>
	public void RegisterTrackingBanner(Banner banner, GameObject obj)
	{
		// Uses the object's own widget, or else the first UIWidget found in its hierarchy. If
		// there is none, nothing is registered.
		var widget = obj.GetComponent<UIWidget> ();
		if (widget == null) {
			foreach( var w in obj.GetComponentsInChildren<UIWidget>() ) {
				widget = w;
				if( widget != null ) break;
			}
		}
		if(widget != null)
			RegisterTrackingBanner(banner, widget);
	}
	#endregion

	#region trackingType

	public enum AnalyticsType
	{
		Tutorial,
		GemConsume,
		Banner,
		BannerClick,
		GuildBattle,
		TempClick,
	}
	#endregion
}
