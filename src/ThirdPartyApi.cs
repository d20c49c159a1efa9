using System.Collections.Generic;
using UnityEngine;

public static class ThirdPartyApi
{
    public static GameObject apiObject;
    public static ApiManagerScript api;
    public static bool apiAvailable;
    public static bool callsAllowed = true;
    
    public static void Initialize ()
    {
        Debug.Log("[Api] Initialize(). Initializing api");
        
        // Type.GetType with a bare type name searches only the calling assembly and mscorlib, and
        // returns null rather than throwing when nothing matches.
        if (System.Type.GetType(Branding.name+"Api") != null)
        {
            apiObject = new GameObject("_"+Branding.name+"Api");
            // The type found here must be a component that derives from ApiManagerScript.
            api = apiObject.AddComponent(System.Type.GetType(Branding.name+"Api")) as ApiManagerScript;
            apiAvailable = true;
        }

        callsAllowed = Application.dataPath.Contains("file:///") ? false : true;

        Debug.Log("[Api] Available...");
    }
    
    public static void ShowLeaderboards (Dictionary<string, object> aDataDictionary)
    {
        if (apiAvailable && callsAllowed)
        {
            api.ShowLeaderboards(aDataDictionary);
        }
        else
        {
            Debug.Log("[ThirdPartyApi] ShowLeaderBoards(). No api available.");
        }
    }
    
    public static void SubmitScore (Dictionary<string, object> aDataDictionary)
    {
        if (apiAvailable && callsAllowed)
        {
            api.SubmitScore(aDataDictionary);
        }
        else
        {
            Debug.Log("[ThirdPartyApi] SubmitScore(). No api available.");
        }
    }
    
    public static void GiveAward (Dictionary<string, object> aDataDictionary)
    {
        if (apiAvailable && callsAllowed)
        {
            api.GiveAward(aDataDictionary);
        }
        else
        {
            Debug.Log("[ThirdPartyApi] GiveAward(). No api available.");
        }
    }

    public static void Track (Dictionary<string, object> aDataDictionary)
    {
        if (apiAvailable && callsAllowed)
        {
            api.Track(aDataDictionary);
        }
        else
        {
            Debug.Log("[ThirdPartyApi] Track(). No api available.");
        }
    }
}
