/*
 * Runs the main menu: a row of Join, Ship Shop and Host buttons, and host or join windows chosen
 * by state. Start fills the fields from UserOptions. Hosting writes the choices back, starts a
 * server and registers it with the master server under gameType. Joining requests the host list
 * under the same gameType, polls it each frame and connects to a listed or typed address.
 * Connection failures arrive through OnFailedToConnect and show in the open window's info line.
 * Layout uses a 1024 by 768 space mapped to the screen by guiMatrix.
 */
using UnityEngine;

public class NewGUI : MonoBehaviour
{
   public Rect logoRectangle;
   public Rect buttonRowRectangle;
   public Rect windowRectangle;
   
   public Texture2D logoImage;
   
   public GUISkin skin;
   
   public GUIStyle popupListStyle;
   public GUIStyle popupButtonStyle;
   public GUIStyle popupBoxStyle;
   public GUIStyle infoStyle;
   
   Matrix4x4 guiMatrix;
   float uiScale;
   /// <summary>
   /// Any value other than HostGameScreen or JoinGameScreen draws the button row, which is where
   /// Cancel returns to.
   /// </summary>
   MainMenuState state;
   
   
   string playerName = "";
   string gameName = "";
   
   /// <summary>
   /// Index into gameModeNames, also saved to UserOptions.gameModeInt.
   /// </summary>
   int gameMode;
   bool gameModePopup;
   string[] gameModeNames = {"Deathmatch", "Team Deathmatch"};
   
   string remoteIP = "172.31.16.36";
   int remotePort = 25000;
   int listenPort = 25000;
   string gameType = "7-bitPiratesAssemblyBuild";
   
   Vector2 gameListPos;
   public GUIStyle gameListStyle;
   
   string infoMessage = "";
   
   void Start()
   {
      Utilities.Init();
      Utilities.AddScreenSizeChangeCallback(ResetUIScale);
      ResetUIScale();
       
      // Concatenating with an empty string turns a null saved value into an empty string.
      playerName = "" + UserOptions.playerName;
      gameName = "" + UserOptions.gameName;
      gameMode = UserOptions.gameModeInt;
      remoteIP = UserOptions.lastGameHost;
      
      // A saved player name with no saved game name gives a default such as "Red's Game".
      if(gameName == "" && playerName != "")
         gameName = playerName +"'s Game";
   }
   
   void OnGUI()
   {
      Utilities.Update();

      GUI.matrix = guiMatrix;
      GUI.skin = skin;
      GUI.DrawTexture(logoRectangle, logoImage);
      
      switch(state)
      {
         default:
            
            GUI.BeginGroup(buttonRowRectangle);
            GUILayout.BeginHorizontal();
            
               if(GUILayout.Button("Join Game", GUILayout.Width(192), GUILayout.Height(48)))
               {
                  state = MainMenuState.JoinGameScreen;
                  infoMessage = "";
                  // The list is requested once on entering the screen; JoinGameWindow only polls
                  // the cached answer.
                  MasterServer.RequestHostList(gameType);
               }
               
               GUILayout.Space(28);
               
               if(GUILayout.Button("Ship Shop", GUILayout.Width(192), GUILayout.Height(48)))
               {
               	  Application.LoadLevel("ShipShop");
               }
               
               GUILayout.Space(28);
               
               if(GUILayout.Button("Host Game", GUILayout.Width(192), GUILayout.Height(48)))
               {
                  state = MainMenuState.HostGameScreen;
                  infoMessage = "";
               }
            
            GUILayout.EndHorizontal();
            
            GUI.EndGroup();
            
            break;
         
         case MainMenuState.HostGameScreen:
            GUI.Window(0, windowRectangle, HostGameWindow, "Host Game");
            break;
            
         case MainMenuState.JoinGameScreen:
            GUI.Window(0, windowRectangle, JoinGameWindow, "Join Game");
            break;
      }
      

   }
   
   /// <summary>
   /// Called by Unity networking when a Connect attempt fails; the message shows in whichever
   /// window is open.
   /// </summary>
   void OnFailedToConnect(NetworkConnectionError error)
   {
      switch(error)
      {
         case NetworkConnectionError.TooManyConnectedPlayers:
            infoMessage = "Server is full";
            break;
         case NetworkConnectionError.InvalidPassword:
            infoMessage = "Wrong password";
            break;
         
         default:
            infoMessage = "Failed to connect";
            break;
      }
    }
   
   void HostGameWindow(int i)
   {
      Rect labelRect = new Rect(32, 96, 128, 32);
      GUI.Label(labelRect, "Player Name:" );
      
      Rect fieldRect = new Rect(160, 96, 320, 26);
      // Names are capped at 12 characters.
      playerName = GUI.TextField( fieldRect, playerName, 12 );
      
      Rect labelRect2 = new Rect(32, 160, 128, 32);
      GUI.Label(labelRect2, "Game Name:" );
      
      Rect fieldRect2 = new Rect(160, 160, 320, 26);
      gameName = GUI.TextField( fieldRect2, gameName );
      
      Rect labelRect3 = new Rect(32, 224, 128, 32);
      GUI.Label(labelRect3, "Port:" );
      
      Rect fieldRect3 = new Rect(160, 224, 128, 26);
      int parsedListenPort;
      // Text that doesn't parse keeps the previous port, so the field redraws with the old value
      // and can't be left empty or hold letters.
      if(int.TryParse( GUI.TextField( fieldRect3, listenPort.ToString()), out parsedListenPort ))
         listenPort = parsedListenPort;
      
      Rect labelRect4 = new Rect(32, 288, 128, 32);
      GUI.Label(labelRect4, "Game Mode:" );
      
      Rect popupRect = new Rect(160, 288, 320, 26);
                
      // gameModePopup and gameMode are updated by reference, with the current mode's name passed
      // as the label.
      Popup.List(popupRect, ref gameModePopup, ref gameMode, gameModeNames[gameMode], gameModeNames, popupButtonStyle, popupBoxStyle, popupListStyle );
      
      Rect infoRect = new Rect(32, 384, 448, 32);
      GUI.Label(infoRect, infoMessage, infoStyle);
      
      Rect startRect = new Rect(32, 432, 208, 48);
      if(GUI.Button(startRect, "Start Game"))
      {
         // With a name and no game name, the first click only fills in a default game name; the
         // server starts on the next click.
         if(playerName != "" && gameName == "")
            gameName = playerName + "'s Game";
         
         else if(playerName == "")
            infoMessage = "Please enter a name";
         else 
         {
            UserOptions.playerName = playerName;
            UserOptions.gameName = gameName;
            UserOptions.gameModeInt = gameMode;
            
            // NAT punchthrough is used only when this machine lacks a public address.
            Network.useNat = !Network.HavePublicAddress();
            Network.InitializeServer(29, listenPort);
            // Registering under gameType is what lets the join screen's RequestHostList(gameType)
            // find this game.
            MasterServer.RegisterHost(gameType, gameName);
         }
      }
      
      Rect cancelRect = new Rect(272, 432, 208, 48);
      if(GUI.Button(cancelRect, "Cancel"))
      {
         state = MainMenuState.InitialScreen;
      }
      
   }
   
   void JoinGameWindow(int i)
   {
      Rect labelRect = new Rect(32, 96, 128, 32);
      GUI.Label(labelRect, "Player Name:");
      
      Rect fieldRect = new Rect(160, 96, 320, 26);
      playerName = GUI.TextField( fieldRect, playerName, 12 );
      
      Rect labelRect2 = new Rect(32, 160, 128, 32);
      GUI.Label(labelRect2, "Server IP:");
      
      Rect fieldRect2 = new Rect(160, 160, 160, 26);
      remoteIP = GUI.TextField( fieldRect2, remoteIP);
      
      Rect labelRect3 = new Rect(368, 160, 128, 32);
      GUI.Label(labelRect3, "Port:");
      
      Rect fieldRect3 = new Rect(416, 160, 64, 26);
      int parsedRemotePort;
      if(int.TryParse( GUI.TextField( fieldRect3, remotePort.ToString()), out parsedRemotePort ))
         remotePort = parsedRemotePort;
      
      HostData[] hosts = MasterServer.PollHostList();
      // Each entry gets 32 units of scroll height for a 30-high button, e.g. 5 hosts give 160,
      // which fits the 176-high view without scrolling.
      float scrollHeight = hosts.Length * 32;
      
      Rect scrollRect = new Rect(32, 224, 448, 176);
      gameListPos = GUI.BeginScrollView(scrollRect, 
                                          gameListPos, 
                                          new Rect(0, 0, 448, scrollHeight));
      
      foreach(HostData data in hosts)
      {
         GUILayout.BeginHorizontal();
         
         string serverName = data.gameName + " " + data.connectedPlayers + " / " + data.playerLimit;
         
         if(GUILayout.Button(serverName, gameListStyle, GUILayout.Height(30), GUILayout.Width(416)))
         {
            // Whether to use NAT comes from the host's registration, not this machine.
            Network.useNat = data.useNat;
            if(Network.useNat)
               print("Using Nat punchthrough to connect to host");
            else
               print("Connecting directly to host");

            infoMessage = "Connecting..";
            UserOptions.playerName = playerName;
            // Only the first address is saved as the last host, while Connect is given the whole
            // address array.
            UserOptions.lastGameHost = data.ip[0];
            Network.Connect(data.ip, data.port);
         }
         
         GUILayout.EndHorizontal();
      }
      
      GUI.EndScrollView();
     
      Rect infoRect = new Rect(32, 400, 448, 32);
      GUI.Label(infoRect, infoMessage, infoStyle);
      
      Rect startRect = new Rect(32, 432, 208, 48);
      if(GUI.Button(startRect, "Join Game"))
      {         
         if(playerName == "")
            infoMessage = "Please enter a name";
         else 
         {
            infoMessage = "Connecting..";
            UserOptions.playerName = playerName;
            UserOptions.lastGameHost = remoteIP;
            // Direct connection by typed address and port, for hosts not in the list.
            Network.Connect(remoteIP, remotePort);
         }
      }
      
      Rect cancelRect = new Rect(272, 432, 208, 48);
      if(GUI.Button(cancelRect, "Cancel"))
      {
         state = MainMenuState.InitialScreen;
      }
   }
   
   
   
   /// <summary>
   /// Layout is built for 1024 by 768. Narrower screens scale it uniformly by width, e.g. 800 wide
   /// gives 0.78125; wider ones keep full size and center it, e.g. 1920 by 1080 offsets it by 448,
   /// 156.
   /// </summary>
   void ResetUIScale()
   {
      if(Screen.width < 1024)
      {
         uiScale = Screen.width / 1024f;
         guiMatrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, Vector3.one * uiScale);    
      }
      else
      {
         uiScale = 1;
         Vector3 pos = new Vector3((Screen.width - 1024f) * 0.5f, (Screen.height - 768f) * 0.5f, 0);
         guiMatrix = Matrix4x4.TRS(pos, Quaternion.identity, Vector3.one);
      }
      
   }

   
}
