/*
 * Wraps the Facebook SDK for login, account linking, screenshot posting and app-event logging.
 * initFB and initFBWithScreenshot start an action through InitFBImp, which marks the result
 * pending and either initialises the SDK or goes straight to OnInitComplete. From there, login,
 * the name request and the photo post run through SDK callbacks that each write a result code.
 * Update polls that code to show at most one popup per action, sends a queued screenshot once
 * logged in, and turns a post that outlasts its deadline into a failure. A successful name request
 * stores credentials in PlayerPrefs, which linkFBTest can reuse without logging in.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using PreviewLabs;

public class FacebookControl : MonoBehaviour
{
    /// <summary>
    /// Used for the social link call, popups, dialog text, screenshot capture and custom events.
    /// </summary>
    [SerializeField] private PlayerBehaviourScript pbs;

    private bool m_bActionPending = false;
    /// <summary>
    /// Result code polled by Update and getFBResult; it is -1 until the first action starts.
    /// </summary>
    private int m_actionResult = -1;
    /// <summary>
    /// Screenshot requested but not yet sent; Update keeps retrying while this is set.
    /// </summary>
    private bool m_bScreenshotPostPending = false;
    /// <summary>
    /// Set once a photo post is sent; it selects the posting-failed popup and stops
    /// GetPlayerNameCallback from reporting success early.
    /// </summary>
    private bool m_bPostingScreenshot = false;
    /// <summary>
    /// Time.time deadline for a photo post; 0 means no deadline.
    /// </summary>
    private float postTimeout = 0;
    private Texture2D m_lastResponseTexture;
    private string m_message = string.Empty;
    /// <summary>
    /// Set when publish permission was declined and re-requested, so the next successful login
    /// posts the screenshot again instead of fetching the name.
    /// </summary>
    private bool m_bRepost = false;

    /// <summary>
    /// Seconds a photo post may stay pending before Update marks it failed.
    /// </summary>
    private const int SCREENSHOT_TIMEOUT_INTERVAL = 40;

    private const int kActionResultPending = 0;
    private const int kActionResultLogInFail = 1;
    private const int kActionResultLogInSucceed = 2;
    private const int kActionResultLogInFailNoConnection = 3;
    
    void Start()
    {
        Debug.Log("FacebookControl: Init on Start");
        // The SDK is initialised here without an init callback; later actions check
        // FB.IsInitialized and carry on from there.
        FB.Init(null, OnHideUnity, null);
    }

    //
    // Public Api
    //

    public bool IsLinkedToFB { get; set; }
    public bool IsPostingScreenshot { get { return m_bPostingScreenshot; } }
    
    public string FirstName { get; set; }
    public string LastName { get; set; }

    public void initFB()
    {
        InitFBImp();
    }

    public void initFBWithScreenshot(string mes)
    {
        InitFBImp(mes, true);
    }

    /// <summary>
    /// Callers poll this for one of the kActionResult codes.
    /// </summary>
    public int getFBResult()
    {
        return m_actionResult;
    }

    /// <summary>
    /// Links using the live token if logged in, or else the stored PlayerPrefs credentials.
    /// PlayerPrefs.GetString is expected to return an empty string when the key is missing, so the
    /// stored branch is taken only when a stored user id is present.
    /// </summary>
    public bool linkFBTest()
    {
        // Clearing the posting flag and deadline keeps an earlier post from later being reported
        // as a failure.
        m_bPostingScreenshot = false;
        
        ResetPostTimeout();

        if (FB.IsLoggedIn)
        {
            pbs.socialAPIControl.LinkFacebookAccount(AccessToken.CurrentAccessToken.UserId,
                AccessToken.CurrentAccessToken.TokenString, FirstName, LastName);
            return true;
        }
        else if (!string.IsNullOrEmpty(PlayerPrefs.GetString("FBUserID")))
        {
            Debug.Log("Veltalia Link To FB Using Stored Credentials...");

            pbs.socialAPIControl.LinkFacebookAccount(PlayerPrefs.GetString("FBUserID"),
               PlayerPrefs.GetString("FBToken"),
               PlayerPrefs.GetString("FBFirstName"), PlayerPrefs.GetString("FBLastName"));
            return true;
        }
        else
        {
            return false;
        }
    }

    public void ResetPostTimeout()
    {
        postTimeout = 0;
    }

    public void LogPurchase(string productID, double productPrice, string currency)
    {
        // Events are dropped silently until the SDK is initialised.
        if (!FB.IsInitialized) return;

        Debug.Log("FacebookControl: Logging Purchase: " + productID);
        // The SDK call takes the amount as a float, so the double price is narrowed.
        float pp = Convert.ToSingle(productPrice);
        string productCurrency = currency;

        var prodParamDict = new Dictionary<string, object>();
        prodParamDict.Add("product_id", productID);

        FB.LogPurchase(pp, productCurrency, prodParamDict);
    }

    public void LogAdView(string placement, string provider, string kioskIcon, string rewardValue)
    {
        if (!FB.IsInitialized) return;

        Debug.Log("FacebookControl: Logging Ad View: " + placement);
        // Ad views are logged as a content-view event with the four strings as parameters and no
        // value to sum.
        string ad_status = "fb_mobile_content_view";
        float? _ad_time = null;
        var ad_param_dic = new Dictionary<string, object>(); ;
        ad_param_dic.Add("placement", placement);
        ad_param_dic.Add("provider", provider);
        ad_param_dic.Add("kioskIcon", kioskIcon);
        ad_param_dic.Add("rewardValue", rewardValue);
        
        FB.LogAppEvent(ad_status, _ad_time, ad_param_dic);
        
    }
    
    public void LogCompleteBuild()
    {
        if (!FB.IsInitialized) return;

        Debug.Log("FacebookControl: Logging Complete Build");
        string build_status = "fb_complete_build";
        float? _my_time = null;
        var myParamDic = new Dictionary<string, object>();

        // Parameters are the total days played and the stored session count.
        myParamDic.Add("days", pbs.getTotalDaysPlayed() );
        myParamDic.Add("sessions", PlayerPrefs.GetInt("Session"));
        
        FB.LogAppEvent(build_status, _my_time, myParamDic);
    }

    //
    // private Api
    //
    private void InitFBImp(string message="", bool bPostScreenshot = false)
    {
        ResetPostTimeout();

        m_message = message;
        // The result is marked pending before the reachability check, so an offline attempt still
        // reaches Update and shows the no-connection popup.
        m_actionResult = kActionResultPending;
        m_bActionPending = true;
        m_bPostingScreenshot = false;

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            m_actionResult = kActionResultLogInFailNoConnection;
            return;
        }

        // The screenshot is queued only after the network check, so nothing is queued while
        // offline.
        m_bScreenshotPostPending = bPostScreenshot;

        // Both paths lead to OnInitComplete, either as the SDK init callback or by a direct call.
        if (!FB.IsInitialized)
        {
            Debug.Log("FacebookControl: Init post Start");
            FB.Init(this.OnInitComplete, this.OnHideUnity, null);
        }
        else
        {
            Debug.Log("FacebookControl: Already initted, on to next step...");
            OnInitComplete();
        }
    }

    void Update()
    {
        // Each finished action shows at most one popup, and success only logs; the pending flag is
        // cleared for any final code.
        if (m_bActionPending)
        {
            if (m_actionResult == kActionResultLogInFail)
            {
                Debug.Log("Facebook ACTION FAILED!");
                // The failure text depends on whether a photo post was under way.
                if(m_bPostingScreenshot)
                {
                    pbs.menuControl.showPopup(pbs.dialogControl.dt.postingFailed[0], string.Empty,
                        pbs.dialogControl.dt.postingFailed[1], MenuControl.ButtonTypes.OK, MenuControl.ButtonTypes.NONE, false);
                }
                else
                {
                    pbs.menuControl.showPopup(pbs.dialogControl.dt.connectFailed[0], string.Empty,
                        pbs.dialogControl.dt.postingFailed[1], MenuControl.ButtonTypes.OK, MenuControl.ButtonTypes.NONE, false);
                }
            }
            else if (m_actionResult == kActionResultLogInSucceed)
            {
                Debug.Log("Facebook ACTION SUCCESS!");
            }
            else if (m_actionResult == kActionResultLogInFailNoConnection)
            {
                Debug.Log("Facebook ACTION FAILED NO INTERNET!");
                pbs.menuControl.showPopup(pbs.dialogControl.dt.noConnection[0], string.Empty,
                        pbs.dialogControl.dt.noConnection[1], MenuControl.ButtonTypes.OK, MenuControl.ButtonTypes.NONE, false);
            }

            if (m_actionResult != kActionResultPending)
            {
                m_bActionPending = false;
            }
        }

        if (m_bScreenshotPostPending)
        {
            // The flag is cleared only after posting, so Update retries every frame until login
            // happens and a screenshot is ready; postScreenShotToFB does nothing before that.
            if (FB.IsLoggedIn && FB.IsInitialized)
            {
                postScreenShotToFB();
                if (m_bPostingScreenshot)
                {
                    m_bScreenshotPostPending = false;
                }
            }
        }

        // Post timed out, so inform User
        if (postTimeout > 0)
        {
            // After the 40 s deadline, a still-pending result becomes a failure, which the first
            // block reports on the next frame.
            if (Time.time > postTimeout)
            {
                if (m_actionResult == kActionResultPending )
                {
                    m_actionResult = kActionResultLogInFail;
                }
            }

        }

    }

    // end Update

    private void OnInitComplete()
    {
        Debug.Log("Veltalia FB.Init completed: Is user logged in? " + FB.IsLoggedIn);

        // Login asks for publish_actions; a user who is already logged in goes straight to the
        // name request, whose callback completes the link.
        List<string> permissions;
        permissions = new List<string>();
        permissions.Add("publish_actions");

        if (!FB.IsLoggedIn)
        {
            FB.LogInWithPublishPermissions(permissions, LoginCallback);
        }
        else
        {
            FB.API(
                    "/me?fields=first_name,last_name",
                    HttpMethod.GET,
                    GetPlayerNameCallback
                    );
        }
    }

    private void OnHideUnity(bool isGameShown)
    {
        Debug.Log("Is game showing? " + isGameShown);
    }

    void LoginCallback(ILoginResult result)
    {
        string fbLastResponse = "";

        // Errors and cancelled logins both end the action as failures.
        if (result.Error != null)
        {
            fbLastResponse = "Error Response:\n" + result.Error;
            m_actionResult = kActionResultLogInFail;
        }
        else if (!FB.IsLoggedIn)
        {
            fbLastResponse = "Login cancelled by Player";
            m_actionResult = kActionResultLogInFail;
        }
        else
        {
            // A repost login skips the name request and posts the screenshot directly.
            if (m_bRepost)
            {
                fbLastResponse = "Reposting...";
                m_bRepost = false;
                postScreenShotToFB();
            }
            else
            {
                fbLastResponse = "Veltalia Facebook Login was successful!";

                FB.API(
                       "/me?fields=first_name,last_name",
                       HttpMethod.GET,
                       GetPlayerNameCallback
                       );
            }

        }

        Debug.Log("Last res =  " + fbLastResponse);
    }

    private void RequestPermissionCallback( IGraphResult result )
    {
        // The permissions reply is checked only as text: any occurrence of "declined" re-requests
        // publish permission and flags a repost, and anything else fails the action.
        string fbLastResponse = result.ToString();

        if (fbLastResponse != null)
        {
            if (fbLastResponse.Contains("declined"))
            {
                Debug.Log("Facebook publish was declined");
                List<string> permissions;
                permissions = new List<string>();
                permissions.Add("publish_actions");

                FB.LogInWithPublishPermissions(permissions, LoginCallback);
                m_bRepost = true;
            }
            else
            {
                m_actionResult = kActionResultLogInFail;
            }
        }
        else
        {
            m_actionResult = kActionResultLogInFail;
        }

              
    }

    private void PostScreenshotCallback(IGraphResult result)
    {
        m_lastResponseTexture = null;

        string fbLastResponse;
        // On error the result stays pending while granted permissions are queried; if nothing
        // resolves it, the post deadline turns it into a failure.
        if (!string.IsNullOrEmpty(result.Error))
        {
            fbLastResponse = "Facebook Error Response:\n" + result.Error;
            FB.API("/me/permissions", HttpMethod.GET, RequestPermissionCallback);               
        }
        else
        {
            m_lastResponseTexture = result.Texture;
            fbLastResponse = "Facebook Success Response 2:\n";
            m_actionResult = kActionResultLogInSucceed;
        }

        Debug.Log("Facebook last FB Response = " + fbLastResponse);

    }

    private void GetPlayerNameCallback(IGraphResult result)
    {
        m_lastResponseTexture = null;

        // Some platforms return the empty string instead of null.
        string fbLastResponse;
        if (!string.IsNullOrEmpty(result.Error))
        {
            fbLastResponse = "Error Response:\n" + result.Error;
            m_actionResult = kActionResultLogInFail; 
        }
        else
        {
            fbLastResponse = "Success Response: " + result;

            IDictionary<string, object> fb_result = result.ResultDictionary;

            // Indexing assumes the reply contains both name fields.
            FirstName = fb_result["first_name"].ToString();
            LastName = fb_result["last_name"].ToString();

            MonoBehaviour.print("Veltalia FB Login your name is: " + FirstName + " " + LastName);
            
            // While a screenshot is queued or in flight, success is left for
            // PostScreenshotCallback to report.
            if (!m_bPostingScreenshot && !m_bScreenshotPostPending)
            {
                m_actionResult = kActionResultLogInSucceed;
            }
            Debug.Log("Facebook fb result = 2");

            // These stored values are what linkFBTest falls back on when the SDK is not logged in.
            PlayerPrefs.SetString("FBFirstName", FirstName);
            PlayerPrefs.SetString("FBLastName", LastName);
            PlayerPrefs.SetString("FBUserID", AccessToken.CurrentAccessToken.UserId);
            PlayerPrefs.SetString("FBToken", AccessToken.CurrentAccessToken.TokenString);
            PlayerPrefs.saveGameOnDevice();

            Debug.Log("Veltalia Link FB Account from Facebook Control");
            pbs.socialAPIControl.LinkFacebookAccount(AccessToken.CurrentAccessToken.UserId,
                AccessToken.CurrentAccessToken.TokenString, FirstName, LastName);

            // Check if This is the first time we logged in..
            if(PlayerPrefs.GetBool("FBLOGIN")==false)
            {
                int s = PlayerPrefs.GetInt("Session");
                if (pbs.menuControl.postToFacebook)
                {
                    pbs.swrve.sendCustomEvent("VT.SOCIAL.LOGIN_FACEBOOK", "days", pbs.getTotalDaysPlayed(), "location", "screenshot_button", "sessions", "" + s);
                }
                else
                {
                    pbs.swrve.sendCustomEvent("VT.SOCIAL.LOGIN_FACEBOOK", "days", pbs.getTotalDaysPlayed(), "location", "settings_menu", "sessions", "" + s);

                }
                PlayerPrefs.SetBool("FBLOGIN", true);
            }
        }
        
        Debug.Log("last FB Response = " + fbLastResponse);
    }

    private void postScreenShotToFB()
    {
        // The captured bytes are sent as the image field named VT.png with the stored message; the
        // 40 s deadline starts when the request goes out, and setting m_bPostingScreenshot tells
        // Update the queued post is done.
        if (pbs.captureScreenShot.screenShotReady)
        {
            WWWForm wwwForm = new WWWForm();
            wwwForm.AddBinaryData("image", pbs.captureScreenShot.screenShot, "VT.png");
            wwwForm.AddField("message", m_message);

            FB.API("me/photos", HttpMethod.POST, this.PostScreenshotCallback, wwwForm);

            postTimeout = Time.time + SCREENSHOT_TIMEOUT_INTERVAL;
            m_bPostingScreenshot = true;
            Debug.Log("Facebook Post screenshot attempt");

            int s = PlayerPrefs.GetInt("Session");
            // A share event with days and sessions is sent on each attempt, before the post result
            // is known.
            pbs.swrve.sendCustomEvent("VT.SOCIAL.SHARE_FACEBOOK", "days", pbs.getTotalDaysPlayed(), "sessions", "" + s);              
        }

    }

    
}
