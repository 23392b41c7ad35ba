/*
 * Connects the game to the Kongregate JavaScript API on a Unity web player page through
 * Application.ExternalEval and ExternalCall. LoadAPI sets a page-global kongregate object once the
 * API has loaded, and the stat and user-name calls use that object. GetUserName sends the name
 * back by SendMessage to a GameObject named Kongregate, whose OnGetUserName stores it in the
 * static userName.
 */
using UnityEngine;

public class Kongregate : MonoBehaviour
{
    public static string userName = "Guest";
    
    public static void LoadAPI()
    {
        if (!Application.isWebPlayer) { return; }

        string eval = @"
        // Load the API
        var kongregate;
        kongregateAPI.loadAPI(onComplete);
        
        // Callback function
        function onComplete(){
        // Set the global kongregate API object
        kongregate = kongregateAPI.getAPI();
        }
        ";

        Application.ExternalEval( eval );
    }
    
    public static void SubmitScore(string stat, int score)
    {
        Application.ExternalCall("kongregate.stats.submit",stat,score);
    }
    
    public static void SubmitStat(string stat, int statValue)
    {
        if (!Application.isWebPlayer) { return; }
        
        // Make sure the stat name is properly escaped
        string escapedStatName = WWW.EscapeURL(stat);
        
        // Set up the JavaScript
        string jsSubmit = string.Format("if (kongregate != null) kongregate.stats.submit('{0}',{1});", escapedStatName, statValue);
        
        // Call the JavaScript
        Application.ExternalEval(jsSubmit);
    }
    
    public static void GetUserName()
    {
        string eval = @"
        var username = kongregate.services.getUsername();
        var unity = unityObject.getObjectById('UnityContent');
        unity.SendMessage('Kongregate', 'OnGetUserName', username);
        ";
        Application.ExternalEval( eval );
    }

    public void OnGetUserName( string username )
    {
        userName = username;
    }
}
