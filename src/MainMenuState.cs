/*
 * Which screen the main menu shows: the button row, the host window or the join window.
 */
public enum MainMenuState
{
   InitialScreen,
   HostGameScreen,
   JoinGameScreen
}
