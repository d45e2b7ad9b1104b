/*
 * The kinds of match a host can start, in the order of NewGUI's game mode names, so a saved
 * index converts straight to a mode.
 */
public enum GameMode
{
   DeathMatch,
   TeamDeathMatch
}
