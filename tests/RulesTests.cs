/*
 * The rules that the jobs rest on, through the game's own classes in this process.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class RulesTests
{
   [Fact]
   public void ScoresSortByKillsThenFewestDeaths()
   {
      // b leads on 2 kills; a and c tie on 1, and c has 1 death against a's 3, so c comes before
      // a.
      List<PlayerClass> players = new List<PlayerClass> { new PlayerClass("a") { kills = 1, deaths = 3 }, new PlayerClass("b") { kills = 2, deaths = 5 }, new PlayerClass("c") { kills = 1, deaths = 1 } };
      players.Sort(new PlayerListSorter());
      Assert.Equal(new[] { "b", "c", "a" }, players.ConvertAll(p => p.playerName));
   }

   [Fact]
   public void DamageKillsAtZeroHealth()
   {
      PlayerClass player = new PlayerClass("a") { health = 100 };
      // 100 health minus 50 leaves 50 and returns false; the second 50 reaches 0 and returns true.
      Assert.False(player.RecordDamage(50));
      Assert.True(player.RecordDamage(50));
   }

   [Fact]
   public void RangeDeformerClampsBetweenTenAndTheCap()
   {
      RangeDeformer deformer = new RangeDeformer();
      Assert.Equal(14f, deformer.DeformDistance(20, 10, 10, 1), 3);
      // An input of 3 is expected to be raised to 10.
      Assert.Equal(10f, deformer.DeformDistance(3, 10, 10, 1), 3);
      // With the last argument at 0 the expected result is 9, under the ten of the case above.
      Assert.Equal(9f, deformer.DeformDistance(20, 10, 10, 0), 3);
   }

   [Fact]
   public void ClicksAreSingleOnlyAfterTheDelayAndDoubleWithin()
   {
      MouseClickCatcher catcher = new MouseClickCatcher();
      // Time.time is set directly and stays still until changed again.
      Time.time = 3;
      Input.Hold("Fire1");
      // Holding and letting go before a frame makes one click; it is only reported once the delay
      // has run.
      Input.Let("Fire1");
      Assert.Equal(MouseClickState.None, catcher.Check());
      Engine.Frame();
      Assert.Equal(MouseClickState.None, catcher.Check());
      Time.time = 3.3f;
      // 0.3 later with no second click, the pending click is reported as a single left click.
      Assert.Equal(MouseClickState.LeftClick, catcher.Check());
      Input.Hold("Fire1");
      Input.Let("Fire1");
      Assert.Equal(MouseClickState.None, catcher.Check());
      Engine.Frame();
      Input.Hold("Fire1");
      Input.Let("Fire1");
      // The second click comes at the same time as the first, within the delay, so the pair counts
      // as a double click.
      Assert.Equal(MouseClickState.DoubleLeftClick, catcher.Check());
   }

   /// <summary>
   /// Draw runs inside OnGUI so that its GUI calls are recorded.
   /// </summary>
   class ScoresProbe : MonoBehaviour
   {
      public NetworkManager manager;
      void OnGUI() { new ScoresInterface { debug = true }.Draw(manager); }
   }

   [Fact]
   public void DebugScoresRepeatTheFirstPlayerInTwoColumns()
   {
      GameObject g = new GameObject("NetworkPrefab");
      g.AddComponent<NetworkView>();
      NetworkManager manager = g.AddComponent<NetworkManager>();
      // The manager runs a frame before the list is filled.
      Engine.Frame();
      manager.connectedPlayers.Add(new PlayerClass("Ann") { kills = 2 });
      g.AddComponent<ScoresProbe>().manager = manager;
      Engine.Frame();
      // Debug mode yields 90 recorded GUI calls for one real player.
      Assert.Equal(90, GUI.Recorded.Count);
      // Substring(4) drops the first four characters of each record; Ann's name as row 30 sits at
      // x 384, and a kills label at x 192 shares its y of 448, so rows lie in two columns.
      Assert.Equal("Label \"30. Ann\" (384, 448, 128, 24)", GUI.Recorded[87].ToString().Substring(4));
      Assert.Equal("Label \"Kills: 2\" (192, 448, 64, 24)", GUI.Recorded[85].ToString().Substring(4));
   }

   [Fact]
   public void GameModeFollowsTheMenusChoice()
   {
      // A fresh temporary file keeps the saved name out of any other prefs.
      PlayerPrefs.path = System.IO.Path.GetTempFileName();
      UserOptions.gameModeInt = 1;
      UserOptions.playerName = "Zed";
      Assert.Equal(GameMode.TeamDeathMatch, UserOptions.gameMode);
      // The name is stored under "Player Name", the key the menu tests write into their prefs
      // file.
      Assert.Equal("Zed", PlayerPrefs.GetString("Player Name"));
   }
}
