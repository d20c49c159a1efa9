using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the branded api components (ZennodorApi, NorronorApi) that ThirdPartyApi adds by name.
/// </summary>
public abstract class ApiManagerScript : MonoBehaviour
{
    public abstract void ShowLeaderboards (Dictionary<string, object> aDataDictionary);

    public abstract void SubmitScore (Dictionary<string, object> aDataDictionary);

    public abstract void GiveAward (Dictionary<string, object> aDataDictionary);

    public abstract void Track (Dictionary<string, object> aDataDictionary);

    /// <summary>
    /// Tells the page the game can receive callbacks.
    /// </summary>
    public abstract void GameReady ();

    public abstract IEnumerator WaitForScreenShot ();

    /// <summary>
    /// The page's callback, delivered by SendMessage as a JSON string.
    /// </summary>
    public abstract void ApiCallback (string aString);

    public virtual void Test (string aCall)
    { }
}
