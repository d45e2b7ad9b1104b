/*
 * Talks to the stats web server at serverURL: newGameWWW asks it for a new game id when a match
 * starts on the server, and statsWWW posts each kill with that id. Both run as coroutines, so the
 * game never waits for the server; failures are only logged.
 */
using System.Collections;
using System.Globalization;
using UnityEngine;

public class WebInterface : MonoBehaviour
{
   public string serverURL = "http://127.0.0.1:8080/";
   [HideInInspector]
   public int gameID;
   
   public void newGameWWW()
   {
      StartCoroutine(NewGame());
   }
   
   IEnumerator NewGame()
   {
      WWW www = new WWW(serverURL + "newgame");
      yield return www;
      
      int newID;
      if(!string.IsNullOrEmpty(www.error))
         Debug.Log("Could not get a new game id: " + www.error);
      else if(int.TryParse(www.text.Trim(), out newID))
         gameID = newID;
      else
         Debug.Log("The stats server answered no game id: " + www.text);
   }
   
   public void statsWWW(string killer, string victim, int gameID, float distance, int killerShip, int victimShip)
   {
      WWWForm form = new WWWForm();
      form.AddField("killer", killer);
      form.AddField("victim", victim);
      form.AddField("gameID", gameID);
      form.AddField("distance", distance.ToString("f2", CultureInfo.InvariantCulture));
      form.AddField("killerShip", killerShip);
      form.AddField("victimShip", victimShip);
      StartCoroutine(PostStats(form));
   }
   
   IEnumerator PostStats(WWWForm form)
   {
      WWW www = new WWW(serverURL + "stats", form);
      yield return www;
      
      if(!string.IsNullOrEmpty(www.error))
         Debug.Log("Could not post the kill: " + www.error);
   }
}
