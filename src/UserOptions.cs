/*
 * The player's settings, shared by the menus and the match. Everything but musicOn is kept in
 * PlayerPrefs, so a name, game name, host, game mode and ship survive a restart; musicOn starts
 * true on every run and only lasts the session.
 */
using UnityEngine;

public static class UserOptions
{
   public static bool musicOn = true;
   
   // Same key NetworkMasterGUI saves the name under, so both menus share it.
   public static string playerName
   {
      get { return PlayerPrefs.GetString("Player Name", ""); }
      set { PlayerPrefs.SetString("Player Name", value); }
   }
   
   public static string gameName
   {
      get { return PlayerPrefs.GetString("Game Name", ""); }
      set { PlayerPrefs.SetString("Game Name", value); }
   }
   
   public static string lastGameHost
   {
      get { return PlayerPrefs.GetString("Last Game Host", "127.0.0.1"); }
      set { PlayerPrefs.SetString("Last Game Host", value); }
   }
   
   /// <summary>
   /// Index of the game mode, as NewGUI's drop-down and the LoadLevel RPC carry it.
   /// </summary>
   public static int gameModeInt
   {
      get { return PlayerPrefs.GetInt("Game Mode", 0); }
      set { PlayerPrefs.SetInt("Game Mode", value); }
   }
   
   public static int selectedShip
   {
      get { return PlayerPrefs.GetInt("Selected Ship", 1); }
      set { PlayerPrefs.SetInt("Selected Ship", value); }
   }
   
   public static GameMode gameMode
   {
      get { return (GameMode)gameModeInt; }
   }
}
