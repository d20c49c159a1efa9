/*
 * Bridges game requests to a JavaScript object named zennodor_api in the hosting page through
 * Application.ExternalCall, and routes that page's JSON replies back into local handler methods.
 * ShowLeaderboards, SubmitScore and GiveAward each start a coroutine with three steps in order: it
 * captures the current frame as a JPEG data URI into screenString, pushes that string to the page
 * in chunks, and only then calls apiHandler with the action name and its arguments. Track posts to
 * a fixed URL chosen by a key. ApiCallback parses a reply, reads lastMethodCalled and noticeID
 * from it, and dispatches to one of the On... handlers, which only log. GameReady and the public
 * request methods send nothing while callsAllowed is false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NorronorApi : ApiManagerScript
{
    /// <summary>
    /// Set by ApiCallback from each reply and used to pick the outer dispatch case; it becomes
    /// "None" again when a reply lacks the key.
    /// </summary>
    string webGL_lastMethodCalled = "None";
    /// <summary>
    /// Set by ApiCallback and used to pick the inner dispatch case; a reply without noticeID sets
    /// it to "Null", not "None".
    /// </summary>
    string webGL_noticeID = "None";
    /// <summary>
    /// Page function that receives every action call; the action name is passed to it as the first
    /// argument.
    /// </summary>
    string apiHandler = "zennodor_api.HandleCall";
    /// <summary>
    /// Latest screenshot as a data URI, overwritten by each GrabScreenShot and read by
    /// StoreScreenShotInChunks.
    /// </summary>
    string screenString = string.Empty;
    /// <summary>
    /// Pieces of screenString, rebuilt from scratch by every SplitIntoChunks call.
    /// </summary>
    List<string> screenChunks = new List<string>();
    bool callsAllowed = true;
    
    void Awake ()
    {
        Debug.Log("[NorronorApi] Awake()");
    }
    
    void Start ()
    {
        Debug.Log("[NorronorApi] Start()");

        Debug.Log("[Api] Initialize() Application.dataPath is: "+Application.dataPath);
        callsAllowed = Application.dataPath.Contains("file:///") ? false : true;

        // Readiness is announced right at start so the page can begin sending callbacks; nothing
        // is sent when calls are off.
        GameReady();
    }
    
    public override void GameReady ()
    {
        Debug.Log("GameReady(). We're telling the zennodor_api that we're ready to receive callbacks");
        if (callsAllowed)
        {
            Application.ExternalCall("zennodor_api.GameReady");
        }
    }
    
    public override void ShowLeaderboards (Dictionary<string, object> aDataDictionary)
    {
        Debug.Log("-------------------------------------------------------");
        Debug.Log("[NorronorApi] ShowLeaderboards()");
        // Convert.ToUInt32 accepts any numeric value, so an int, long or double level all work,
        // but a negative value throws OverflowException and a missing key throws
        // KeyNotFoundException.
        uint level = Convert.ToUInt32(aDataDictionary["level"]);
        string levelName = (string)aDataDictionary["levelName"];
        Debug.Log("Level was: "+level+" Level name: "+levelName);

        if (callsAllowed)
        {
            // The page call happens later inside the coroutine, after a screenshot has been
            // captured and uploaded.
            StartCoroutine(ShowLeaderboardsRoutine(level, levelName));
        }
    }
    
    /// <summary>
    /// Capture comes first, the chunk upload second and the action last, so every screenshot chunk
    /// has already been sent when ToLeaderboards is called.
    /// </summary>
    IEnumerator ShowLeaderboardsRoutine (uint aLevel, string aLevelName)
    {
        yield return StartCoroutine(WaitForScreenShot());
        StoreScreenShotInChunks();
        Application.ExternalCall(apiHandler,"ToLeaderboards",aLevel,aLevelName);
    }
    
    public override void SubmitScore (Dictionary<string, object> aDataDictionary)
    {
        Debug.Log("-------------------------------------------------------");
        Debug.Log("[NorronorApi] SubmitScore()");
        // Unlike level, score is unboxed directly, so the stored value must be a boxed int; a long
        // or double here throws InvalidCastException.
        int score = (int)aDataDictionary["score"];
        uint level = Convert.ToUInt32(aDataDictionary["level"]);
        string levelName = (string)aDataDictionary["levelName"];
        Debug.Log("Score was: "+score+" Level was: "+level+" Level name: "+levelName);

        if (callsAllowed)
        {
            StartCoroutine(SubmitScoreRoutine(score, level, levelName));
        }
    }
    
    /// <summary>
    /// Same capture, upload and call order as ShowLeaderboardsRoutine, ending with the SubmitScore
    /// page action.
    /// </summary>
    IEnumerator SubmitScoreRoutine (int aScore, uint aLevel, string aLevelName)
    {
        yield return StartCoroutine(WaitForScreenShot());
        StoreScreenShotInChunks();
        Application.ExternalCall(apiHandler,"SubmitScore",aScore,aLevel,aLevelName);
    }
    
    public override void GiveAward (Dictionary<string, object> aDataDictionary)
    {
        Debug.Log("-------------------------------------------------------");
        Debug.Log("[NorronorApi] GiveSilentAward()");
        int awardID = (int)aDataDictionary["awardID"];
        Debug.Log("AwardID was: "+awardID);

        if (callsAllowed)
        {
            StartCoroutine(GiveAwardRoutine(awardID));
        }
    }
    
    IEnumerator GiveAwardRoutine (int anAwardId)
    {
        yield return StartCoroutine(WaitForScreenShot());
        StoreScreenShotInChunks();
        // The page-side action is named GiveSilentAward, although the C# method is GiveAward.
        Application.ExternalCall(apiHandler,"GiveSilentAward",anAwardId);
    }
    
    public override void Track (Dictionary<string, object> aDataDictionary)
    {
        string key = (string)aDataDictionary["key"];
        Debug.Log("NorronorManager Track received with key: "+key);

        if (callsAllowed)
        {
            StartCoroutine(TrackEvent(key));
        }
    }
    
    /// <summary>
    /// Posts a one-byte body to the URL chosen by key and waits for the request to finish; the
    /// response is only logged, never read. Only StartUp, MoreGamesButton and BrandingButton have
    /// URLs.
    /// </summary>
    IEnumerator TrackEvent (string key)
    {
        Debug.Log("NorronorManager TrackEvent coroutine started with key: "+key);
        
        string url = string.Empty;
        
        switch (key)
        {
            case "StartUp":
                url = "http://ads.tracking.example/RealMedia/ads/adstream_sx.ads/tracking.example/hammer2_loadgame/184856@x01";
                break;
            case "MoreGamesButton":
                url = "http://ads.tracking.example/RealMedia/ads/adstream_sx.ads/tracking.example/hammer2_moregames_button/184856@x01";
                break;
            case "BrandingButton":
                url = "http://ads.tracking.example/RealMedia/ads/adstream_sx.ads/tracking.example/hammer2_norronorlogo_button/184856@x01";
                break;
        }
    
        // A non-null body makes WWW send a POST rather than a GET.
        byte[] bytes = new byte[1];
        WWW wwwTrackEvent = new WWW(url, bytes);
        Debug.Log("LAUNCH EVENT: "+url);
        // Yielding a WWW suspends the coroutine until the request completes or fails.
        yield return wwwTrackEvent;
        Debug.Log("@@@ RESPONSE EVENT: "+url);
    }
    
    /// <summary>
    /// This handler and the ones below are reached only from ApiCallback and only log; payload
    /// contents are ignored.
    /// </summary>
    void OnUserDetailsReceived (Dictionary<string, object> payload)
    {
        Debug.Log("[NorronorApi] OnUserDetailsReceived()");
    }
    
    void OnLogInCompleted (Dictionary<string, object> payload)
    {
        Debug.Log("[NorronorApi] OnLogInCompleted()");
    }
    
    void OnSignUpCompleted (Dictionary<string, object> payload)
    {
        Debug.Log("[NorronorApi] OnSignUpCompleted()");
    }
    
    void OnLogInCancelled ()
    {
        Debug.Log("[NorronorApi] OnLogInCancelled()");
    }
    
    void OnHighscoresClosed ()
    {
        Debug.Log("[NorronorApi] OnHighscoresClosed()");
    }
    
    public void OnAwardGiven (Dictionary<string, object> payload)
    {
        Debug.Log("[NorronorApi] OnAwardGiven()");
    }
    
    public void OnAwardFailed (Dictionary<string, object> payload)
    {
        Debug.Log("[NorronorApi] OnAwardFailed()");
    }
    
    public void OnAwardError (Dictionary<string, object> payload)
    {
        Debug.Log("[NorronorApi] OnAwardError()");
    }
    
    /// <summary>
    /// Runs GrabScreenShot to completion, so a caller that yields on this resumes with a fresh
    /// screenString.
    /// </summary>
    public override IEnumerator WaitForScreenShot ()
    {
        Debug.Log("[NorronorApi] WaitForScreenShot()");
        yield return StartCoroutine(GrabScreenShot());
    }
    
    IEnumerator GrabScreenShot ()
    {
        // ReadPixels has to run after the frame has finished rendering, otherwise it reads an
        // incomplete back buffer.
        yield return new WaitForEndOfFrame();

        Debug.Log("[NorronorApi] GrabScreenShot()");
        // Full-screen RGB24 texture without mipmaps; for example, at 1280x720 it holds 921,600
        // pixels at 3 bytes each.
        Texture2D screen = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        screen.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        screen.Apply();
        byte[] screenBytes = null;
        string fileType = "jpg";
        // Reset on every capture, before the new image is encoded.
        screenString = string.Empty;
        
        switch (fileType)
        {
            case "png":
                screenBytes = screen.EncodeToPNG();
                string png = Convert.ToBase64String(screenBytes);
                screenString = "data:image/png;base64,"+png;
                break;
            case "jpg":
                // Quality 50 out of 100 trades image detail for a shorter base64 string to send.
                screenBytes = screen.EncodeToJPG(50);
                string jpg = Convert.ToBase64String(screenBytes);
                // The MIME prefix turns the base64 text into a data URI, so the string is a
                // complete image reference on its own.
                screenString = "data:image/jpeg;base64,"+jpg;
                break;
        }
        // Textures are native objects that garbage collection does not free, so each capture
        // destroys its texture after encoding.
        UnityEngine.Object.Destroy(screen);
    }
    
    /// <summary>
    /// Cuts aString into consecutive pieces of aChunkSize characters, the last one shorter; for
    /// example, a length of 25,003 with a size of 10,000 gives 10,000, 10,000 and 5,003. An empty
    /// string gives no chunks, and aChunkSize must be positive for the loop to advance.
    /// </summary>
    void SplitIntoChunks (string aString, int aChunkSize)
    {
        screenChunks = new List<string>();
        
        for (int i = 0; i < aString.Length; i += aChunkSize)
        {
            // Math.Min keeps the last Substring inside the string.
            screenChunks.Add(aString.Substring(i, Math.Min(aChunkSize, aString.Length - i)));
        }
    }
    
    /// <summary>
    /// Reads mip level 2 of aTexture, which is a quarter of each dimension (1280x720 gives
    /// 320x180), re-encodes it as a quality-25 JPEG, and loads those bytes back into aTexture,
    /// which LoadImage resizes; the same texture object is returned.
    /// </summary>
    Texture2D QuarterTexture (Texture2D aTexture)
    {
        Texture2D test = new Texture2D(aTexture.width /4, aTexture.height / 4);
        test.SetPixels(aTexture.GetPixels(2));
        test.Apply();
        
        byte[] formattedBytes = test.EncodeToJPG(25);
        UnityEngine.Object.Destroy(test);
        aTexture.LoadImage(formattedBytes);
        
        return aTexture;
    }
    
    void StoreScreenShot ()
    {
        Application.ExternalCall("zennodor_api.StoreScreenShot",screenString);
    }
    
    /// <summary>
    /// Clears the page-side screenshot first, then sends screenString in order in pieces of at most
    /// 10,000 characters, one ExternalCall per piece; a 25,003-character string goes out as three
    /// calls.
    /// </summary>
    void StoreScreenShotInChunks ()
    {
        Application.ExternalCall("zennodor_api.ClearScreenShot");
        int chunkLimit = 10000;
        SplitIntoChunks(screenString,chunkLimit);
        
        foreach (string stringPart in screenChunks)
        {
            Application.ExternalCall("zennodor_api.StoreScreenShotInChunks",stringPart);
        }
    }

    /// <summary>
    /// Entry point for replies from the page, given as a JSON object string. Handlers that take a
    /// payload are skipped when it is missing, null or not an object, while OnLogInCancelled and
    /// OnHighscoresClosed run without one. An unknown noticeID under a known method is ignored
    /// silently; only an unknown method reaches default.
    /// </summary>
    public override void ApiCallback (string aString)
    {
        // If aString is not a JSON object, metaData is null and the ContainsKey calls below throw.
        Dictionary<string, object> metaData = MiniJSON.Json.Deserialize(aString) as Dictionary<string, object>;
        webGL_lastMethodCalled = metaData.ContainsKey("lastMethodCalled") ? (string)metaData["lastMethodCalled"] : "None";
        webGL_noticeID = metaData.ContainsKey("noticeID") ? (string)metaData["noticeID"] : "Null";
        
        // Act on notices differently depending on which method was called
        
        Dictionary<string, object> payload = null;
        
        if (metaData.ContainsKey("payload") && metaData["payload"] != null)
        {
            // The as cast yields null for a JSON array or scalar, which then counts as no payload.
            payload = metaData["payload"] as Dictionary<string, object>;
        }
        
        if (payload == null)
        {
            Debug.Log("[NorronorApi] ApiCallback(). The payload was 'null'.");
        }
        
        switch (webGL_lastMethodCalled)
        {
            // For this method any notice that carries a payload is treated as user details.
            case "[NorronorApi]services.isLoggedIn":
                if (payload != null)
                {
                    OnUserDetailsReceived(payload);
                }
                break;
            case "[NorronorApi]player.getUserDetails":
                switch (webGL_noticeID)
                {
                    case "auth_user_details":
                        if (payload != null)
                        {
                            OnUserDetailsReceived(payload);
                        }
                        break;
                    case "auth_login":
                        if (payload != null)
                        {
                            OnLogInCompleted(payload);
                        }
                        break;
                    case "auth_signup":
                        if (payload != null)
                        {
                            OnSignUpCompleted(payload);
                        }
                        break;
                    case "auth_cancelled":
                        OnLogInCancelled();
                        break;
                }
                break;
            case "[NorronorApi]services.saveHighscore":
                switch (webGL_noticeID)
                {
                    // Both notices are handled as the highscore view closing.
                    case "highscores_close_parent":
                    case "highscores_close":
                        OnHighscoresClosed();
                        break;
                }
                break;
            case "[NorronorApi]services.showHighscores":
                switch (webGL_noticeID)
                {
                    case "highscores_close_parent":
                    case "highscores_close":
                        OnHighscoresClosed();
                        break;
                }
                break;
            case "[NorronorApi]services.giveAward":
                switch (webGL_noticeID)
                {
                    case "award_given":
                        if (payload != null)
                        {
                            OnAwardGiven(payload);
                        }
                        break;
                    case "award_failed":
                        if (payload != null)
                        {
                            OnAwardFailed(payload);
                        }
                        break;
                    case "award_service_error":
                        if (payload != null)
                        {
                            OnAwardError(payload);
                        }
                        break;
                }
                break;
            default:
                Debug.Log("[NorronorApi] ApiCallback(). Undefined webGL_noticeID. Don't know what to do!");
                break;
        }
    }
}
