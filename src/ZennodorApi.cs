/*
 * ApiManagerScript implementation that makes no external calls. Its request methods check the
 * dictionary keys and log what would be sent, and GiveAward also reports the award name to
 * ODRAnalytics. GameReady, ApiCallback and Test are empty, and WaitForScreenShot returns null
 * rather than a routine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ZennodorApi : ApiManagerScript
{
    public override void ShowLeaderboards (Dictionary<string, object> aDataDictionary)
    {
        Debug.Log("[ZennodorApi] ShowLeaderboards()");
        // Each key is checked before it is cast, so a missing key logs and returns, but a present
        // value of the wrong type still throws at the cast.
        if (!aDataDictionary.ContainsKey("level"))
        {
            Debug.Log("[ZennodorApi] ShowLeaderboards(). Can't make the call since the dictionary needs a 'level' key.");
            return;
        }
        // Here level must be a boxed int, whereas NorronorApi also accepts other numeric types
        // through Convert.ToUInt32.
        int level = (int)aDataDictionary["level"];
        
        if (!aDataDictionary.ContainsKey("levelName"))
        {
            Debug.Log("[ZennodorApi] ShowLeaderboards(). Can't make the call since the dictionary needs a 'levelName' key.");
            return;
        }
        string levelName = (string)aDataDictionary["levelName"];
        Debug.Log("[ZennodorApi] ShowLeaderboards() Level was: "+level+" Level name: "+levelName);

        Debug.Log("[ZennodorApi] ShowLeaderboards() Making a fake call... Bleep! Bleep!");
    }
    
    public override void SubmitScore (Dictionary<string, object> aDataDictionary)
    {
        Debug.Log("[ZennodorApi] SubmitScore()");
        if (!aDataDictionary.ContainsKey("score"))
        {
            Debug.Log("[ZennodorApi] SubmitScore(). Can't make the call since the dictionary needs a 'score' key.");
            return;
        }
        int score = (int)aDataDictionary["score"];
        
        if (!aDataDictionary.ContainsKey("level"))
        {
            Debug.Log("[ZennodorApi] SubmitScore(). Can't make the call since the dictionary needs a 'level' key.");
            return;
        }
        int level = (int)aDataDictionary["level"];
        
        if (!aDataDictionary.ContainsKey("levelName"))
        {
            Debug.Log("[ZennodorApi] SubmitScore(). Can't make the call since the dictionary needs a 'levelName' key.");
            return;
        }
        string levelName = (string)aDataDictionary["levelName"];
        Debug.Log("[ZennodorApi] SubmitScore() Score was: "+score+" Level was: "+level+" Level name: "+levelName);

        Debug.Log("[ZennodorApi] SubmitScore() Making a fake call... Bleep! Bleep!");
    }
    
    public override void GiveAward (Dictionary<string, object> aDataDictionary)
    {
        Debug.Log("[ZennodorApi] GiveAward()");
        if (!aDataDictionary.ContainsKey("awardID"))
        {
            Debug.Log("[ZennodorApi] GiveAward(). Can't make the call since the dictionary needs a 'awardID' key.");
            return;
        }
        int awardID = (int)aDataDictionary["awardID"];
        
        // The name key is needed only for the analytics call at the end; awardID is only logged.
        if (!aDataDictionary.ContainsKey("name"))
        {
            Debug.Log("[ZennodorApi] GiveAward(). Can't make the call since the dictionary needs a 'name' key.");
            return;
        }
        Debug.Log("[ZennodorApi] GiveAward() AwardID was: "+awardID);

        Debug.Log("[ZennodorApi] GiveAward() Making a fake call... Bleep! Bleep!");
        // This analytics report is the only effect of this class beyond logging.
        ODRAnalytics.AchievementGained((string)aDataDictionary["name"]);
    }
    
    public override void Track (Dictionary<string, object> aDataDictionary)
    {
        Debug.Log("[ZennodorApi] Track()");
        Debug.Log("[ZennodorApi] Track() Tracking something... Bleep! Bleep!");
    }

    public override void GameReady ()
    { }

    public override IEnumerator WaitForScreenShot ()
    {
        return null;
    }
    
    public override void ApiCallback (string aString)
    { }

    public override void Test (string aCall)
    { }
}
