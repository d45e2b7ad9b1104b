/*
 * Draws a centered multiplayer window on every GUI pass while this peer is disconnected, where the
 * player edits the host address, port and name, then connects as a client, hosts a server or
 * leaves for the ship shop scene. Start must run first, since it loads the saved name and finds
 * the chat component the buttons use. Once connecting or hosting begins, the window is no longer
 * drawn and the default skin is restored.
 */
using UnityEngine;

public class NetworkMasterGUI : MonoBehaviour
{
	/*
     * this class includes the components of the master GUI
     * accessible for navigation to the shipshop as well as
     * connecting to multiplayer mode
     */

	private string remoteIP = "172.31.16.36";
	private int remotePort = 25000;
	/// <summary>
	/// Port used when hosting, while remotePort is used when joining.
	/// </summary>
	private int listenPort = 25000;
	private bool useNAT;
	public string playerName = "";
	private NetworkChat chat;
	private NetworkManager manager;
	
	//remote ship spawn variables
	public bool spawned;
	
	//window position and size values
	public Vector2 windowPositionNormalized;
	public Vector2 windowSize;
	
	//skin object
	public GUISkin skin;

	/*
	 * FPS stuff
	 */
	
	private FPSCounter fpsCounter;
	private float fps;
	
	//GUIstyles and assets
	
	public GUIStyle spawnStyle;
	
	public Vector4 spawnPosition;
	
	//delay time for spawning
	public float nextSpawnTime;
	public float nextShootTime;
	
	//bool that asks respawn button to show up or not
	public bool willSpawn;
	
	//rect object to handle position and size of spawn window
	private Rect spawnRect;
	
	public GUIStyle inGameButtons;
	
	
	// Use this for initialization
	void Start ()
	{
		Application.targetFrameRate = 60;
		
		// A missing key yields an empty name, which hides Connect and Start Server until a name is
		// typed.
		playerName = PlayerPrefs.GetString("Player Name") + "";
		
		chat = gameObject.GetComponent<NetworkChat>();
		
		fpsCounter = gameObject.GetComponent<FPSCounter>();
	}

	void OnGUI ()
	{
		if (Network.peerType == NetworkPeerType.Disconnected)
		{
			GUI.skin = skin;
			// Centers the window on a normalized point, e.g. (0.5, 0.5) with size 300x200 on
			// 1920x1080 gives x=810, y=440.
			Rect windowRect = new Rect(
	            Screen.width * windowPositionNormalized.x - windowSize.x * 0.5f,
	            Screen.height * windowPositionNormalized.y - windowSize.y * 0.5f,
	            windowSize.x,
	            windowSize.y
	      	);

			GUI.Window(0, windowRect, MainWindow, "Multiplayer Menu");
		}
		
		else
		{
			GUI.skin = null;	
		}
	}
	
	void MainWindow (int i)
	{

		
		GUILayout.Space(20);
		
		GUILayout.BeginVertical();
		
		GUILayout.Space(20);
		
		GUILayout.BeginHorizontal();
		
		remoteIP = GUILayout.TextField(remoteIP);
		
		GUILayout.Space(30);
		int parsedPort;
		// Non-numeric text leaves remotePort unchanged, so the field shows the last valid port on
		// the next pass.
		if (int.TryParse(GUILayout.TextField(remotePort.ToString(), GUILayout.Width(60)), out parsedPort))
		{
			remotePort = parsedPort;
		}
		GUILayout.EndHorizontal();
		
		GUILayout.Space(20);
		GUILayout.Label("Name:");
		playerName = GUILayout.TextField(playerName, 20);
		
		GUILayout.FlexibleSpace();
		// Short-circuit means the button isn't even drawn for an empty name.
		if (playerName != "" && GUILayout.Button("Connect", GUILayout.Height(30)))
		{
			PlayerPrefs.SetString("Player Name", playerName);
			Network.useNat = useNAT;
			Network.Connect(remoteIP, remotePort);

			chat.BroadCastChatMessage("Connecting to " + remoteIP + " as client. Press TAB to chat");
		}
		
		GUILayout.Space(5);
		if (playerName != "" && GUILayout.Button("Start Server", GUILayout.Height(30)))
		{
			PlayerPrefs.SetString("Player Name", playerName);
			Network.useNat = useNAT;
			// Accepts up to 30 connections.
			Network.InitializeServer(30, listenPort);
			chat.BroadCastChatMessage("Starting server. Press TAB to chat.");
		}
		
		if (GUILayout.Button("Ship Shop", GUILayout.Height(30)))
		{
			Application.LoadLevel("ShipShop");
			Destroy(this.gameObject);

		}
		
		FramesPerSecond();
		
		GUILayout.Space(20);
		GUILayout.EndVertical();
		GUILayout.Space(20);
	}

	void FramesPerSecond ()
	{
		float currentFPS = fpsCounter.GetFPS();
		
		// Two decimals, e.g. 59.8731 shows "FPS: 59.87".
		GUILayout.Label ("FPS: " + currentFPS.ToString("f2"));
	}
}
