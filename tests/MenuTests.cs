/*
 * The menus and scene scripts, each in one example process of its own.
 */
using System.IO;
using Xunit;

public class MenuTests
{
   [Fact]
   public void StartGoesToMainMenuAndHostNeedsName()
   {
      using(Peer p = new Peer(Peer.Folder(), "p"))
      {
         Assert.Contains("Button \"Join Game\"", p.Do("show"));
         // No name was typed, so Start Game must keep the host on its form and show this label; Do
         // joins the output of all three commands, so the label may appear in any of them.
         Assert.Contains("Label \"Please enter a name\"", p.Do("click Host Game", "click Start Game", "show"));
      }
   }

   [Fact]
   public void JoinWithoutServerFails()
   {
      using(Peer p = new Peer(Peer.Folder(), "p"))
      {
         // "#3" and "#7" pick text fields by their number in the frame; FreePort returns a
         // loopback port that had no listener when it was checked, so the join has no server to
         // reach.
         p.Do("click Join Game", "type #3 Bob", "type #7 " + Peer.FreePort());
         // Number runs "show" and takes the first word of the first line holding a Button whose
         // text starts with "Join Game", so the click goes by that control's number in the current
         // frame.
         p.Do("click " + p.Number("Button", "Join Game"));
         // The tenth of a second of game time lets the attempt fail before the frame is shown.
         Assert.Contains("Label \"Failed to connect\"", p.Do("wait 0.1", "show"));
      }
   }

   [Fact]
   public void ResolutionPopUpPlaysAndIsRemembered()
   {
      // One folder serves all three processes, so each reads the p.prefs file left by the one
      // before.
      string folder = Peer.Folder();
      using(Peer p = new Peer(folder, "p", args: "webplayer"))
      {
         Assert.Contains("Toggle \"1920 x 1080 [x]\"", p.Do("show"));
         Assert.Contains("Button \"Join Game\"", p.Do("click 800 x 600 [ ]", "click Play in Pop up", "wait 0.1", "show"));
      }
      // A new process on the same prefs must start with 800 x 600 ticked, which shows the choice
      // was saved.
      using(Peer p = new Peer(folder, "p", args: "webplayer"))
         Assert.Contains("Toggle \"800 x 600 [x]\"", p.Do("show"));
      // The whole prefs file is replaced by a single tab-separated key and value, so the earlier
      // choice is gone before Full screen is tried.
      File.WriteAllText(Path.Combine(folder, "p.prefs"), "SelectedResolution\t9\n");
      using(Peer p = new Peer(folder, "p", args: "webplayer"))
         Assert.Contains("Button \"Join Game\"", p.Do("click Play in Full screen", "wait 0.1", "show"));
   }

   [Fact]
   public void MultiplayerMenuShowsSavedNameAndFpsAndHosts()
   {
      string folder = Peer.Folder();
      // The prefs file is written before the process starts, so the saved name is there at launch.
      File.WriteAllText(Path.Combine(folder, "p.prefs"), "Player Name\tZed\n");
      using(Peer p = new Peer(folder, "p", args: "master"))
      {
         string menu = p.Do("wait 0.6", "show");
         Assert.Contains("TextField \"Zed\"", menu);
         // "[45]\d\.\d\d" accepts a rate from 40.00 to 59.99 with two decimals, such as "FPS:
         // 50.00".
         Assert.Matches("Label \"FPS: [45]\\d\\.\\d\\d\"", menu);
         p.Do("click Start Server", "wait 0.5");
         // Object lines put the tag in brackets after the name, so "Zed [Player]" is Zed's own
         // player object.
         Assert.Contains("Zed [Player]", p.Do("down Jump", "wait 3.2", "objects"));
      }
   }

   [Fact]
   public void ShipShopLoadsItsLevel()
   {
      using(Peer p = new Peer(Peer.Folder(), "p"))
         Assert.DoesNotContain("NewGUI", p.Do("click Ship Shop", "wait 0.1", "objects"));
   }

   [Fact]
   public void LinkSlidesInAndOpensItsPageOrnamentSpins()
   {
      using(Peer p = new Peer(Peer.Folder(), "p"))
      {
         string objects = p.Do("wait 1.1", "objects");
         // After 1.1 seconds the link must sit at inset (8, 0, 64, 64).
         Assert.Contains("FacebookLink [Untagged] at (0.0, 0.0, 0.0) facing 0 inset (8, 0, 64, 64)", objects);
         // Only this exact pose is ruled out, so the ornament must have left zero rotation or the
         // origin by now.
         Assert.DoesNotContain("Ornament [Untagged] at (0.0, 0.0, 0.0) facing 0", objects);
         // The click prints OpenURL with the address instead of opening it.
         Assert.Contains("OpenURL: http://www.facebook.com/", p.Do("click FacebookLink"));
      }
   }
}
