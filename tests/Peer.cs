/*
 * Drives one process of the example as a player would: a command in, what it printed up to the
 * next prompt out. Each test gets a folder of its own for PlayerPrefs and the host list.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

// The tests run whole game processes that answer each other in time: one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public sealed class Peer : IDisposable
{
   readonly Process process;

   public Peer(string folder, string name, string statsURL = "http://127.0.0.1:9/", params string[] args)
   {
      ProcessStartInfo info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Example.dll") + " " + string.Join(" ", args))
      { RedirectStandardInput = true, RedirectStandardOutput = true, WorkingDirectory = folder };
      info.Environment["PLAYERPREFS"] = Path.Combine(folder, name + ".prefs");
      info.Environment["MASTERSERVER"] = Path.Combine(folder, "hosts.txt");
      info.Environment["STATS_URL"] = statsURL;
      process = Process.Start(info);
      Read();
   }

   public static string Folder()
   {
      string folder = Path.Combine(Path.GetTempPath(), "shiptest-" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(folder);
      return folder;
   }

   public static int FreePort()
   {
      TcpListener l = new TcpListener(IPAddress.Loopback, 0);
      l.Start();
      int port = ((IPEndPoint)l.LocalEndpoint).Port;
      l.Stop();
      return port;
   }

   string Read()
   {
      StringBuilder s = new StringBuilder();
      int c;
      while(!(s.Length >= 2 && s[s.Length - 2] == '>' && s[s.Length - 1] == ' ') && (c = process.StandardOutput.Read()) >= 0)
         s.Append((char)c);
      return s.ToString();
   }

   public string Do(params string[] commands)
   {
      return string.Concat(commands.Select(c => { process.StandardInput.WriteLine(c); return Read(); }));
   }

   /// <summary>The number of the nth control of that kind whose text starts with text, in the last frame.</summary>
   public string Number(string kind, string text, int nth = 0)
   {
      return Do("show").Split('\n').Where(l => l.Contains(" " + kind + " \"" + text)).Select(l => l.Split(' ')[0]).ElementAt(nth);
   }

   /// <summary>Runs the peers for the same game time at once, so that each can answer the others.</summary>
   public static void Run(float seconds, params Peer[] peers)
   {
      Task.WaitAll(peers.Select(p => Task.Run(() => p.Do("wait " + seconds))).ToArray());
   }

   /// <summary>Where the objects output puts the named object.</summary>
   public static float[] Position(string objects, string name)
   {
      string line = objects.Split('\n').First(l => l.StartsWith(name + " ["));
      string at = line.Substring(line.IndexOf(" at (") + 5);
      return at.Substring(0, at.IndexOf(')')).Split(", ").Select(v => float.Parse(v, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
   }

   public void Dispose()
   {
      try { process.StandardInput.WriteLine("quit"); process.WaitForExit(5000); } catch(Exception) { }
      if(!process.HasExited) process.Kill();
   }
}
