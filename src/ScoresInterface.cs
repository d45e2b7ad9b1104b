/*
 * Draws a scoreboard with Unity's immediate-mode GUI, listing each connected player's name, kills
 * and deaths from the given NetworkManager. Players alternate between a left and a right set of
 * three columns, so each pair shares a row. Draw must be called during a GUI pass, such as OnGUI.
 */
using UnityEngine;

[System.Serializable]
public class ScoresInterface
{

    public GUIStyle background;

    /// <summary>
    /// Screen area of the group; every label rectangle below is relative to its top-left corner.
    /// </summary>
    public Rect position;

    /// <summary>
    /// When set, the first connected player is drawn 30 times in place of the real list.
    /// </summary>
    public bool debug;

    public GUIStyle scoreLabel;

    public void Draw(NetworkManager manager)
    {
        // Must stay paired with the EndGroup at the end of Draw.
        GUI.BeginGroup(position, background);

        GUILayout.BeginVertical();

        // The player count check keeps index 0 valid.
        if (debug && manager.connectedPlayers.Count > 0)
        {
            for (int i = 0; i < 30; i++)
            {
                PlayerClass player = manager.connectedPlayers[0];

                // Even indices go to the left columns at y = 16 * i. Odd indices go to the right
                // columns at y = 16 * (i - 1). For example, i = 3 shares y = 32 with i = 2, so
                // rows are 32 pixels apart.
                if (i % 2 == 0)
                {
                    Rect nameRect = new Rect((0 * 128), (16 * i), 128, 24);
                    GUI.Label(nameRect, (i + 1) + ". " + player.playerName, scoreLabel);

                    Rect killRect = new Rect((1 * 128) + (1 * 64), (16 * i), 64, 24);
                    GUI.Label(killRect, "Kills: " + player.kills, scoreLabel);

                    Rect deathRect = new Rect((2 * 128), (16 * i), 128, 24);
                    GUI.Label(deathRect, "Deaths: " + player.deaths, scoreLabel);
                }
                else
                {
                    Rect nameRect = new Rect((3 * 128), (16 * (i - 1)), 128, 24);
                    GUI.Label(nameRect, (i + 1) + ". " + player.playerName, scoreLabel);

                    Rect killRect = new Rect((4 * 128) + (1 * 64), (16 * (i - 1)), 64, 24);
                    GUI.Label(killRect, "Kills: " + player.kills, scoreLabel);

                    Rect deathRect = new Rect((5 * 128), (16 * (i - 1)), 128, 24);
                    GUI.Label(deathRect, "Deaths: " + player.deaths, scoreLabel);
                }
            }
        }
        else
        {
            // Saved here so the team tint can be undone after the loop.
            Color oldColor = GUI.contentColor;
            for (int i = 0; i < manager.connectedPlayers.Count; i++)
            {
                PlayerClass player = manager.connectedPlayers[i];

                if(manager.gameMode == GameMode.TeamDeathMatch)
                {
                    // player.team is used as an index into teamColors.
                    GUI.contentColor = manager.teamColors[player.team];
                }

                if (i % 2 == 0)
                {
                    Rect nameRect = new Rect((0 * 128), (16 * i), 128, 24);
                    GUI.Label(nameRect, (i + 1) + ". " + player.playerName, scoreLabel);

                    Rect killRect = new Rect((1 * 128) + (1 * 64), (16 * i), 64, 24);
                    GUI.Label(killRect, "Kills: " + player.kills, scoreLabel);

                    Rect deathRect = new Rect((2 * 128), (16 * i), 128, 24);
                    GUI.Label(deathRect, "Deaths: " + player.deaths, scoreLabel);
                }
                else
                {
                    Rect nameRect = new Rect((3 * 128), (16 * (i - 1)), 128, 24);
                    GUI.Label(nameRect, (i + 1) + ". " + player.playerName, scoreLabel);

                    Rect killRect = new Rect((4 * 128) + (1 * 64), (16 * (i - 1)), 64, 24);
                    GUI.Label(killRect, "Kills: " + player.kills, scoreLabel);

                    Rect deathRect = new Rect((5 * 128), (16 * (i - 1)), 128, 24);
                    GUI.Label(deathRect, "Deaths: " + player.deaths, scoreLabel);
                }
            }
            // Restoring the color keeps the tint from carrying into later GUI drawing.
            GUI.contentColor = oldColor;
        }

        GUILayout.EndVertical();

        GUI.EndGroup();
    }
}
