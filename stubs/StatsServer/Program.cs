/*
 * Replaces the game's stats web site, which can't be had here: a small HTTP server on 127.0.0.1.
 * GET /newgame answers the next game id (1, 2, ...); POST /stats takes the kill record that
 * WebInterface.statsWWW sends, appends it to the stats file and prints it.
 * Start: dotnet run --project stubs/StatsServer -- PORT [FILE]
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Web;

public static class StatsServer
{
   public static void Main(string[] args)
   {
      int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
      string file = args.Length > 1 ? args[1] : "stats.txt";
      HttpListener listener = new HttpListener();
      listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
      listener.Start();
      Console.WriteLine("Stats server on http://127.0.0.1:" + port + "/, kills to " + file);
      int gameID = 0;
      while(true)
      {
         HttpListenerContext context = listener.GetContext();
         string answer;
         switch(context.Request.Url.AbsolutePath.Trim('/'))
         {
            case "newgame":
               answer = (++gameID).ToString();
               Console.WriteLine("New game " + answer);
               break;
            case "stats":
               string body = new StreamReader(context.Request.InputStream).ReadToEnd();
               var form = HttpUtility.ParseQueryString(body);
               answer = string.Join("\t", "killer=" + form["killer"], "victim=" + form["victim"], "gameID=" + form["gameID"],
                                    "distance=" + form["distance"], "killerShip=" + form["killerShip"], "victimShip=" + form["victimShip"]);
               File.AppendAllText(file, answer + "\n");
               Console.WriteLine(answer);
               break;
            default:
               context.Response.StatusCode = 404;
               answer = "not found";
               break;
         }
         // One request a connection: a client never re-sends a kill on a connection closed under it.
         context.Response.KeepAlive = false;
         byte[] data = Encoding.UTF8.GetBytes(answer);
         context.Response.OutputStream.Write(data, 0, data.Length);
         context.Response.Close();
      }
   }
}
