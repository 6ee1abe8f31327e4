/*
 * Sends analytics events to AppsFlyer through the scene's single instance of this component. The
 * static Log methods build string dictionaries and pass them to TrackRichEvent, which drops every
 * event on Amazon builds. Start waits for a customer user id before it sets up the SDK.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

public class AppsFlyerControl : MonoBehaviour
{
	[SerializeField]
	private PlayerBehaviourScript m_pbs;

	/// <summary>
	/// Set in Awake. Every static Log method reads it, so those methods need Awake to have run
	/// first.
	/// </summary>
	private static AppsFlyerControl m_instance;
	private static string m_userId;
	
	public static void SetCustomerUserId( string userId )
	{
		m_userId = userId;
	}
	
	public static void LogPurchase( string productID, double productPrice, string currency )
	{			
		// The revenue is sent as text from productPrice.ToString(), and the quantity is always
		// "1".
		m_instance.TrackRichEvent( "af_purchase", new Dictionary<string, string>{
			{ "af_content_id", productID },
			{ "af_currency", currency },
			{ "af_revenue", productPrice.ToString() },
			{ "af_quantity", "1" }
		} );
	}
	
	public static void LogAdView( string placement, string provider, string kioskIcon, string rewardValue )
	{			
		m_instance.TrackRichEvent( "af_content_view", new Dictionary<string, string>{
			{ "placement", placement },
			{ "provider", provider },
			{ "kioskIcon", kioskIcon },
			{ "rewardValue", rewardValue }
		} );
	}

	public static void LogCompleteBuild()
	{
		// The days value from getTotalDaysPlayed goes in as is, and the session count is read from
		// the saved "Session" int.
		m_instance.TrackRichEvent( "af_complete_build", new Dictionary<string, string>{
			{ "days", m_instance.m_pbs.getTotalDaysPlayed() },
			{ "sessions", PlayerPrefs.GetInt( "Session" ).ToString() }
		});
	}

	private void Awake()
	{
		m_instance = this;
	}
	
	private IEnumerator Start()
	{
		// Checks once per frame until SetCustomerUserId supplies a non-empty id. Both SDK setup
		// and setCustomerUserID wait on this.
		while ( string.IsNullOrEmpty( m_userId ) )
		{
			yield return 0;
		}

		if ( !m_pbs.isAmazonBuild() )
		{
			AppsFlyer.init( "YOUR_APPSFLYER_DEV_KEY" );
			AppsFlyer.setAppID( "YOUR_APP_ID" );
			AppsFlyer.setIsDebug( true );
		}

		AppsFlyer.setCustomerUserID( m_userId );
		Debug.Log( "AppsFlyerControl: Initialized" );
	}

	private void TrackRichEvent( string eventName, Dictionary<string, string> eventValues )
	{
		// On Amazon builds the SDK is never initialised in Start, so tracking returns here as
		// well.
		if ( m_instance.m_pbs.isAmazonBuild() )
		{
			return;
		}

		Debug.Log( "AppsFlyerControl: TrackRichEvent: " + eventName );
		AppsFlyer.trackRichEvent( eventName, eventValues );
	}
}
