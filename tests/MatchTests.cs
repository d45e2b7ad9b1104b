/*
 * One deathmatch played by three example processes: Alice hosts, Bob joins from the list, both
 * spawn, Bob steers and sprints, Carol joins late, Alice sinks Bob, Bob chats and leaves, Alice
 * stops the server. Each test reads the part of it that its job shows.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

/// <summary>
/// The match is played once, in the constructor, and each field keeps the text a peer returned at
/// one moment, so every test in MatchTests reads the same run through IClassFixture.
/// </summary>
public class Match : IDisposable
{
   public string hostWindow, joinList, joined, countdown, spawnedA, spawnedB, steeredA, steeredB, sprinted,
      lateJoiner, hitA, hitB, killA, killB, scores, chatA, leftA, leftB, stopped, stats;
   /// <summary>
   /// Kept only so Dispose can kill it; the peers are disposed by the using blocks instead.
   /// </summary>
   Process statsServer;

   public Match()
   {
      string folder = Peer.Folder(), statsFile = Path.Combine(folder, "stats.txt");
      // Two free ports: one for the stats server, whose URL the peers get, and one typed into the
      // host's form as the game port.
      int statsPort = Peer.FreePort(), port = Peer.FreePort();
      string url = "http://127.0.0.1:" + statsPort + "/";
      statsServer = Process.Start(new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "StatsServer.dll") + " " + statsPort + " " + statsFile) { RedirectStandardOutput = true });
      // Blocks until the stats server writes its first line of output, so no peer starts before
      // that.
      statsServer.StandardOutput.ReadLine();
      using(Peer a = new Peer(folder, "a", url), b = new Peer(folder, "b", url))
      {
         a.Do("click Host Game", "type #3 Alice", "type #7 " + port);
         // The host window is captured after the first Start Game click and before the second.
         hostWindow = a.Do("click Start Game", "show");
         a.Do("click Start Game");
         joinList = b.Do("click Join Game", "show");
         b.Do("type #3 Bob", "click " + b.Number("Button", "Alice's Game"));
         Peer.Run(1, a, b);
         joined = a.Do("show");
         countdown = b.Do("show");
         Peer.Run(2.5f, a, b);
         a.Do("down Jump");
         b.Do("click Press Space to Join");
         Peer.Run(1, a, b);
         spawnedA = a.Do("objects");
         spawnedB = b.Do("objects");
         // With the stub camera's default orthographicSize of 50 on a 768-pixel-high screen, y 600
         // is 216 pixels above centre, about 216 × 100 / 768 ≈ 28.1 units ahead in z, matching the
         // 27 to 29 the steering test expects for TargetIndicator.
         b.Do("mouse 512 600", "down Fire1", "up Fire1");
         Peer.Run(4, a, b);
         steeredA = a.Do("objects");
         steeredB = b.Do("objects");
         b.Do("mouse 512 384", "down Fire1", "up Fire1", "down Fire1", "up Fire1");
         Peer.Run(0.2f, a, b);
         sprinted = b.Do("show");
         using(Peer c = new Peer(folder, "c", url))
         {
            c.Do("click Join Game", "type #3 Carol");
            c.Do("click " + c.Number("Button", "Alice's Game"));
            Peer.Run(1.5f, a, b, c);
            lateJoiner = c.Do("objects");
            for(int shot = 0; shot < 2; shot++)
            {
               // Both positions are read again for each shot, since the ships keep moving between
               // shots.
               float[] alice = Peer.Position(a.Do("objects"), "Alice"), bob = Peer.Position(a.Do("objects"), "Bob");
               // Maps the world offset to pixels at 768 / 100 per unit around the centre 512, 384;
               // for example, Bob 10 units ahead in z gives y = 384 + 76.8 = 460.8.
               a.Do("mouse " + (512 + (bob[0] - alice[0]) * 768 / 100) + " " + (384 + (bob[2] - alice[2]) * 768 / 100), "down Fire2", "up Fire2");
               Peer.Run(shot == 0 ? 0.5f : 1, a, b, c);
               // The hit snapshots come only after the first shot; then 1.6 more seconds pass
               // before the second shot is aimed.
               if(shot == 0) { hitA = a.Do("objects", "show"); hitB = b.Do("show"); Peer.Run(1.6f, a, b, c); }
            }
            killA = a.Do("objects", "show");
            killB = b.Do("objects", "show");
            // The Scores key is held only for the one show, then released.
            scores = a.Do("down Scores", "show", "up Scores");
            b.Do("down Tab", "up Tab");
            b.Do("type " + b.Number("TextField", "") + " ahoy", "down Return", "up Return");
            Peer.Run(0.5f, a, b, c);
            chatA = a.Do("show");
            // leftB starts with the click's output and gets the later show appended, so the test
            // sees both.
            leftB = b.Do("click " + b.Number("Button", "", 1));
            Peer.Run(0.5f, a, b, c);
            leftA = a.Do("objects", "show");
            leftB += b.Do("show");
            a.Do("click " + a.Number("Button", "", 1));
            // Bob has left, so only a and c are run while the server stops.
            Peer.Run(0.5f, a, c);
            stopped = c.Do("show");
         }
      }
      // The half-second pause comes before the stats file is read.
      Thread.Sleep(500);
      stats = File.ReadAllText(statsFile);
   }

   public void Dispose() { statsServer.Kill(); }
}

public class MatchTests : IClassFixture<Match>
{
   readonly Match m;
   public MatchTests(Match match) { m = match; }

   [Fact]
   public void HostGetsDefaultGameNameListsAndPlays()
   {
      Assert.Contains("TextField \"Alice's Game\"", m.hostWindow);
      Assert.Contains("Button \"Alice's Game 1 / 29\"", m.joinList);
      Assert.Contains("Alice [Player]", m.spawnedA);
   }

   [Fact]
   public void JoinerIsAnnouncedAndCountsDown()
   {
      Assert.Contains("Bob has joined the game.", m.joined);
      Assert.Contains("Button \"Joining in", m.countdown);
   }

   [Fact]
   public void SpawnPutsBothShipsWithNameTagsOnEveryPeer()
   {
      foreach(string objects in new[] { m.spawnedA, m.spawnedB })
      {
         Assert.Contains("Alice [Player]", objects);
         Assert.Contains("Bob [Player]", objects);
         Assert.Contains("text \"Bob\"", objects);
      }
      // On Bob's own peer, the main camera's x equals his ship's x.
      Assert.Equal(Peer.Position(m.spawnedB, "Bob")[0], Peer.Position(m.spawnedB, "Main Camera")[0]);
   }

   [Fact]
   public void SteeringSailsTheShipOnEveryPeer()
   {
      float start = Peer.Position(m.spawnedB, "Bob")[2];
      // Bob's z is measured from his spawn on his own peer, and the range is the same on both
      // peers.
      Assert.InRange(Peer.Position(m.steeredA, "Bob")[2], start + 25, start + 31);
      Assert.InRange(Peer.Position(m.steeredB, "Bob")[2], start + 25, start + 31);
      Assert.InRange(Peer.Position(m.steeredB, "TargetIndicator")[2], start + 27, start + 29);
   }

   [Fact]
   public void SprintEmptiesTheSprintBarAndMinimapShowsShipsAndIslands()
   {
      Assert.Matches("Image \"enemy\" \\(.+, 11.8, 11.8\\)", m.sprinted);
      Assert.Matches("Image \"island\" \\(.+, 11.8, 11.8\\)", m.sprinted);
      string[] bars = Array.FindAll(m.sprinted.Split('\n'), l => l.Contains("Image \"bar\""));
      // The first bar is still at its full 24 by 90; a hit makes it differ, as ShotHitsAndHurts
      // checks.
      Assert.EndsWith("(0, 0, 24, 90)", bars[0].Trim());
      // Reads the fourth number of the second bar: a line ending "24, 30)" gives 30, which must
      // lie from 0 to 45.
      Assert.InRange(float.Parse(bars[1].Split(", ")[3].TrimEnd(')', '\r')), 0, 45);
   }

   [Fact]
   public void LateJoinerSeesShipsWhereTheyAre()
   {
      // Precision 0 rounds both z values to whole numbers, so the late joiner's Bob must land
      // within rounding of where Alice's peer last saw him.
      Assert.Equal(Peer.Position(m.steeredA, "Bob")[2], Peer.Position(m.lateJoiner, "Bob")[2], 0);
      Assert.Contains("Alice [Player]", m.lateJoiner);
   }

   [Fact]
   public void ShotHitsAndHurts()
   {
      Assert.Contains("HitText [Untagged]", m.hitA);
      Assert.Contains("text \"Hit\"", m.hitA);
      Assert.Contains("HitExplosion", m.hitA);
      string health = Array.Find(m.hitB.Split('\n'), l => l.Contains("Image \"bar\""));
      // After the hit, the first bar must no longer end in the full 24, 90 size.
      Assert.DoesNotContain("24, 90)", health);
   }

   [Fact]
   public void KillIsScoredAnnouncedAndPosted()
   {
      Assert.DoesNotContain("Bob [Player]", m.killA);
      Assert.DoesNotContain("Bob [Player]", m.killB);
      Assert.Contains("Death [", m.killA);
      Assert.Matches("Label \"Alice .+ Bob\"", m.killA);
      Assert.Contains("Joining in", m.killB);
      Assert.Contains("1. Alice", m.scores);
      Assert.Contains("Kills: 1", m.scores);
      Assert.StartsWith("killer=Alice\tvictim=Bob\tgameID=1\tdistance=", m.stats);
      // Exactly one kill line may be posted to the stats file.
      Assert.Single(m.stats.Trim().Split('\n'));
      Assert.Contains("killerShip=1\tvictimShip=1", m.stats);
   }

   [Fact]
   public void ChatReachesEveryPeer()
   {
      Assert.Contains("Label \"Bob: ahoy\"", m.chatA);
   }

   [Fact]
   public void LeavingGoesToMenuAndOthersSeeIt()
   {
      Assert.Contains("Successfully diconnected from the server", m.leftB);
      Assert.Contains("Button \"Join Game\"", m.leftB);
      Assert.Contains("Bob has left the game.", m.leftA);
      Assert.DoesNotContain("text \"Bob\"", m.leftA);
      Assert.Contains("Button \"Join Game\"", m.stopped);
   }
}
