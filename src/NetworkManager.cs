using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class NetworkManager : MonoBehaviour
{	
	//Classes
	public List<PlayerClass> connectedPlayers;
	
	private int playersGroupA = 0;
	private int playersGroupB = 0;
	
	// Team colors
	public Color[] teamColors;
	private int lastLevelPrefix = 0;
	private NetworkSendTargetPos targeting;
	
	//Web and Chat Scripts
	private NetworkChat chat;
	private WebInterface web;	
	
	// Ships
	public GameObject[] shipPrefabs;
	
	// Prefab holders
	public GameObject nameTagPrefab;
	public GameObject hitTextPrefab;
	public GameObject hitExplosionPrefab;
	public GameObject deathPrefab;
	
	private HUD hud;
	private int lastSpawn = 0;
	public Vector3[] spawnPositions;	
	private PlayerListSorter sorter;
	
	private void Start () 
	{
		networkView.group = 1;
		DontDestroyOnLoad(gameObject);
		
		// Make array for all players
		connectedPlayers = new List<PlayerClass>();
	
		targeting = gameObject.GetComponent<NetworkSendTargetPos>();
		
		// get Chat and Web Classes
		chat = gameObject.GetComponent<NetworkChat>();
		web = gameObject.GetComponent<WebInterface>();
		
		sorter = new PlayerListSorter();
	}
	
	// Done when the server is created
	private void OnServerInitialized()
	{
		Debug.Log("Server initialized and ready.");
		
		gameMode = UserOptions.gameMode;
		
		networkView.RPC ("LoadLevel", RPCMode.AllBuffered, "TestLevel", lastLevelPrefix + 1, UserOptions.gameModeInt, 2);
		// add us as a player
		int team = -1;
		
		if (gameMode == GameMode.TeamDeathMatch) {
			team = TeamWithLessPLayers();
		}
		
		networkView.RPC ("AddPlayer", RPCMode.AllBuffered, Network.player, UserOptions.playerName, UserOptions.selectedShip,
			PlayerPrefs.GetInt("HullColor"), PlayerPrefs.GetInt("DecalColor"), PlayerPrefs.GetInt("DetailColor"), PlayerPrefs.GetInt("SailPicture"), team);
		
	}
	
	private void OnConnectedToServer()
	{
		Debug.Log ("Connected to server");
		networkView.RPC ("AddPlayerServer", RPCMode.Server, Network.player, UserOptions.playerName, UserOptions.selectedShip,
			PlayerPrefs.GetInt("HullColor"), PlayerPrefs.GetInt("DecalColor"), PlayerPrefs.GetInt("DetailColor"), PlayerPrefs.GetInt("SailPicture"));
		
		networkView.RPC("BroadCastChatMessage", RPCMode.All, UserOptions.playerName + " has joined the game.");
	}
	
	private void OnPlayerDisconnected(NetworkPlayer networkPlayer)
	{		
		// Distribute player removal
		PlayerClass player = GetPlayerByNetworkPlayer(networkPlayer);
		if(player != null){
			Debug.Log ("Clean up after player "  + player.playerName + ". NP: " + player.networkPlayer + " ViewID: " + player.networkViewID);
			networkView.RPC ("RemovePlayer", RPCMode.AllBuffered, networkPlayer, player.networkViewID);
			
			networkView.RPC("BroadCastChatMessage", RPCMode.All, player.playerName + " has left the game.");
			
			GameObject ship = FindPlayerGameObject(player.networkViewID);
			if(ship != null)
				Network.Destroy (player.networkViewID); 
			
			//Remove all RPCs from the disconnected player just in case
			Network.RemoveRPCs (player.networkPlayer);
		}
	}
	
	private void OnDisconnectedFromServer(NetworkDisconnection info)
	{
		// if we are server then disconnect and quit
		if (Network.isServer) {
			Debug.Log ("Local server connection disconnected");
		}else	{
			if (info == NetworkDisconnection.LostConnection) {
				Debug.Log ("Lost connection to the server");
			}else {
				Debug.Log ("Successfully diconnected from the server");
			}
		}
		Application.LoadLevel("MainMenu");
		
		
		// Disconnect rpcs
		Network.RemoveRPCs(Network.player);
		
		Destroy(gameObject);		
	}
	
	[RPC]
	IEnumerator LoadLevel(string level, int levelPrefix, int gameModeInt, int numberOfTeams) 
	{
		// Keep track for host
		lastLevelPrefix = levelPrefix;
		
		// web stat creation
		if (Network.isServer) {
			web.newGameWWW();
		}

		// There is no reason to send any more data over the network on the default channel,
		// because we are about to load the level, thus all those objects will get deleted anyway
		Network.SetSendingEnabled(0, false);	
		
		// We need to stop receiving because first the level must be loaded first.
		// Once the level is loaded, rpc's and other state update attached to objects in the level are allowed to fire
		Network.isMessageQueueRunning = false;
		
		// All network views loaded from a level will get a prefix into their NetworkViewID.
		// This will prevent old updates from clients leaking into a newly created scene.
		Network.SetLevelPrefix(levelPrefix);
		
		Application.LoadLevel(level);
		yield return 0;
		
		// Allow receiving data again
		Network.isMessageQueueRunning = true;
		// Now the level has been loaded and we can start sending out data to clients
		Network.SetSendingEnabled(0, true);
		
		// Reset Spawn Status
		hud = GameObject.Find("HUD").GetComponent<HUD>();
		hud.spawned = false;
		hud.willSpawn = false;
		hud.nextSpawnTime = Time.time + respawnTime;
		
		// if we are the host then get level positions
		if (Network.isServer) {
			GameObject[] sp = GameObject.FindGameObjectsWithTag("SpawnPoint");
			spawnPositions = new Vector3[sp.Length];
			
			// Save positions
			for (int i = 0; i < sp.Length; i++) {
				spawnPositions[i] = sp[i].transform.position; 
			}
		}
		
		print ("Loading level " + level + " with the prefix " + levelPrefix);
		
		gameMode = (GameMode)(gameModeInt);
		UserOptions.gameModeInt = gameModeInt;
		
		
		print ("Game Mode is set to " + gameMode.ToString());
	}
	
	public int GetLastLevelPrefix () 
	{
		return lastLevelPrefix;
	}		
	
	[RPC]
	public void SetColors(NetworkPlayer networkPlayer, int hull, int decal, int detail, int sails) 
	{
		PlayerClass player = GetPlayerByNetworkPlayer(networkPlayer);
		player.SetColors(hull, decal, detail, sails);
	}
	
	[RPC]
	public void AddPlayerServer(NetworkPlayer networkPlayer, String name, int selectedShip, int hull, int decal, int detail, int sail)
	{
		networkView.RPC ("AddPlayer", RPCMode.AllBuffered, networkPlayer, name, selectedShip, hull, decal, detail, sail, TeamWithLessPLayers());
	}
	
	[RPC]
	public void AddPlayer(NetworkPlayer networkPlayer, String name, int selectedShip, int hull, int decal, int detail, int sail, int team)
	{
		Debug.Log ("Adding new PlayerClass " + name);
		
		// create class
		PlayerClass playerClass = new PlayerClass(name);
		
		if (networkPlayer == Network.player)
			playerClass.isLocal = true;
					
		playerClass.networkPlayer = networkPlayer;
		playerClass.selectedShip = Mathf.Clamp(selectedShip, 1, 4);
		playerClass.team = team;
		playerClass.SetColors(hull, decal, detail, sail);
				
		connectedPlayers.Add (playerClass);
	}
	
	[RPC]
	public void RemovePlayer(NetworkPlayer networkPlayer, NetworkViewID id)
	{
		PlayerClass playerClass = GetPlayerByNetworkPlayer(networkPlayer);
		
		print ("Removing PlayerClass " + playerClass.playerName);

		
		if(playerClass.nameTag) {
			Destroy (playerClass.nameTag.gameObject);
		}
		
		if (gameMode == GameMode.TeamDeathMatch) {
			if (playerClass.team == 0) {
				playersGroupA--;	
			}
			else if(playerClass.team == 1) {
				playersGroupB--;	
			}
		}
			
		
		//Remove all RPCs from the disconnected player just in case
		Network.RemoveRPCs (networkPlayer);
		connectedPlayers.Remove(playerClass);
	}
	
	// Returns -1 if not team based
	public int TeamWithLessPLayers ()
	{
		// If game mode is not team based then return -1;
		if (gameMode != GameMode.TeamDeathMatch)
			return -1;
		
		int team;
				
		if (playersGroupA < playersGroupB) {
			team = 0;
			playersGroupA++;
		}
		else {
			team = 1;
			playersGroupB++;
		}
		
		return team;
	}
	
	[RPC]
	public void InstantiatePlayerServer (NetworkPlayer networkPlayer)
	{		
		// Get where we want to spawn
		Vector3 location = spawnPositions[lastSpawn] + UnityEngine.Random.onUnitSphere;		
		location.y = 0;
		lastSpawn += 1;
		
		// Loop around to have infinity spawn points
		if(lastSpawn > spawnPositions.Length - 1) lastSpawn = 0;
		 
		// Use server to allocate NetID for 
		PlayerClass playerClass = GetPlayerByNetworkPlayer(networkPlayer);
		
		NetworkViewID id;
		if (playerClass.networkViewID == NetworkViewID.unassigned) {
			id = Network.AllocateViewID ();
		}else {
			id = playerClass.networkViewID;
		}
		
		if (Network.player == networkPlayer) {
			networkView.group = 2;
 			networkView.RPC ("InstantiatePlayer", RPCMode.AllBuffered, networkPlayer, id, location);
			networkView.group = 1;
		}else {
			networkView.RPC ("InstantiatePlayerRelay", networkPlayer, id, location);
		}
	}
	
	[RPC]
	private void InstantiatePlayerRelay (NetworkViewID id, Vector3 spawnPosition)
	{
		networkView.group = 2;
		networkView.RPC ("InstantiatePlayer", RPCMode.AllBuffered, Network.player, id, spawnPosition);
		networkView.group = 1;
	}
	
	[RPC]
	private void InstantiatePlayer (NetworkPlayer networkPlayer, NetworkViewID id, Vector3 spawnPosition)
	{
		// Assign ship to playerClass
		PlayerClass playerClass = GetPlayerByNetworkPlayer(networkPlayer);
		
		if(playerClass == null)
		{
			Debug.LogError("Trying to create a ship without PlayerClass");
			return;
		}
		
		//Apply where we want to spawn
		GameObject player = GameObject.Instantiate(shipPrefabs[playerClass.selectedShip],
                    spawnPosition,
					Quaternion.identity) as GameObject;
		
		playerClass.networkViewID = id;
		playerClass.instantiated = true;

		playerClass.playerShip = player.transform;
		playerClass.SetupScripts(player.GetComponent<ShipMovement>(), player.GetComponent<WeaponMechanics>());
		
		player.networkView.viewID = id;
		player.name = playerClass.playerName;
		
		// Give it name tag
		GameObject playerNameTag = (GameObject)Instantiate(nameTagPrefab, Vector3.zero, Quaternion.identity);
		NameTag nameT = playerNameTag.GetComponent<NameTag>();
		nameT.playerName = playerClass.playerName;
		
		//Update name tag
		nameT.target = player.transform.FindChild("NameTagPosition");

		// Set Team Color for name tage, only if we are in team death match, if not then nameTag will have its white color, no info about teams
		if (gameMode == GameMode.TeamDeathMatch) {
			nameT.renderer.material.color = teamColors[playerClass.team];
			playerClass.weaponScript.team = playerClass.team;
		}
		playerClass.nameTag = playerNameTag;
		
		// Init playerClass health
		playerClass.health = player.GetComponent<ShipHealth>().maxHealth;
						

		// if is us then sync with server
		if (networkPlayer == Network.player) {
			targeting.SetControl(true);
			targeting.SetTargetShip(player.transform);

			// Tells the indicator to follow the given script
			targeting.GetIndicator().GetComponent<DiamondScript>().SetMovementScript(playerClass.shipScript);
			
			// change the camera to look at our ship
			Camera.mainCamera.GetComponent<OffsetCamera>().SetTarget(player.transform);

			// Get audio listener and disable it, later we will set an audio listener in the ship
			Camera.mainCamera.GetComponent<AudioListener>().enabled = false;
			
			// Add an audio listener to our ship
			player.AddComponent<AudioListener>();
						
			// Set the mini map to our ship
			GameObject.FindWithTag("Minimap").GetComponent<HUD>().SetOwner(player.transform);
			
			playerClass.weaponScript.isLocal = true;
			
			// get all objects with music script
			GameObject[] musicObjects = GameObject.FindGameObjectsWithTag("Music");
			
			foreach (GameObject o in musicObjects) {
				MusicFadeWithDistance mfwd = o.GetComponent<MusicFadeWithDistance>();
				
				if (mfwd) {
					mfwd.target = player.transform;
				}
			}
		}

		int[] colors = playerClass.GetColors();
	    //HullTexture, DecalTexture, DetailTexture, SailTexture
	    player.GetComponent<ColorStorage>().SetColors(colors);
		
		// Start moving towards the spawn position, then ask the server for the transform
		playerClass.SetMovementTarget(spawnPosition);
		playerClass.lastTarget = spawnPosition;

        networkView.RPC("AskTransform", RPCMode.Server, Network.player, playerClass.networkViewID);
	}		
	
				
	
	[RPC]
	private void SendTargetMovement(Vector3 target, NetworkPlayer networkPlayer)
	{
		networkView.RPC ("BroadCastTargetMovement", RPCMode.All, target, networkPlayer);
	}
	
	[RPC]
	private void BroadCastTargetMovement (Vector3 target, NetworkPlayer networkPlayer)
	{
		PlayerClass playerClass = GetPlayerByNetworkPlayer(networkPlayer);
		if(playerClass != null)
		{
			playerClass.lastTarget = target;
			playerClass.SetMovementTarget(target);
		}
	}
	
	[RPC]
	private void SendTargetShooting(Vector3 target, NetworkPlayer networkPlayer)
	{		
		networkView.RPC ("BroadCastTargetShooting", RPCMode.All, target, networkPlayer);
	}
	
	[RPC]
	private void BroadCastTargetShooting (Vector3 target, NetworkPlayer networkPlayer)
	{
		PlayerClass playerClass = GetPlayerByNetworkPlayer(networkPlayer);

		if(playerClass != null)
			playerClass.SetShootingTarget(target);
	}
	
	[RPC]
	private void SendSpecialAbility (Vector3 target, NetworkPlayer networkPlayer, bool sprint)
	{
		networkView.RPC ("BroadCastSpecialAbility", RPCMode.All, target, networkPlayer, sprint);
	}
	
	[RPC]
	private void BroadCastSpecialAbility (Vector3 target, NetworkPlayer networkPlayer, bool sprint)
	{		
		// find player
		PlayerClass playerClass = GetPlayerByNetworkPlayer(networkPlayer);
		
		if(playerClass != null)
			playerClass.SetSpecialAbility(sprint, target);
	}

    [RPC]
	void AskTransform (NetworkPlayer networkPlayer, NetworkViewID viewID)
	{
		// We assume we are the host if this function was called using the server rpc mode
		if (Network.isServer) {
			// find transform, send to client with RPC
			Transform tlocation = null;
			float speed = 0;
			float turningSpeed = 0;
			GameObject playerShip = FindPlayerGameObject (viewID);
			if (playerShip) {
				ShipMovement sm = playerShip.GetComponent<ShipMovement>();
				float[] speedAndTurning = sm.speedAndTurning;
            
			    speed = speedAndTurning[0];
			    turningSpeed = speedAndTurning[1];
				
				tlocation = playerShip.transform;
			
				// Get last time target
				Vector3 target = FindPlayerClass(viewID).lastTarget;

				if (tlocation != null) {
					networkView.RPC ("GiveTransform", networkPlayer, viewID, tlocation.position, tlocation.rotation, target, speed, turningSpeed);
				}
			} else {
				Debug.LogWarning ("Cant find ship for " + viewID.ToString () + ". ");
			}
		}
	}
	
	[RPC]
	void GiveTransform (NetworkViewID viewID, Vector3 pos, Quaternion rot, Vector3 target, float newSpeed, float newTurningSpeed)
	{
		GameObject player = FindPlayerGameObject (viewID);
		player.transform.position = pos;
		player.transform.rotation = rot;
		ShipMovement sm = player.GetComponent<ShipMovement>();
		sm.targetPosition = target;
		sm.SetSpeedAndTurning(newSpeed, newTurningSpeed);
	}
	
	[RPC]
	void SetLastTarget(NetworkViewID viewID, Vector3 target)
	{
		FindPlayerClass(viewID).lastTarget = target;
	}
	
	public void AskAllPositions ()
	{
		GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
		
		foreach (GameObject p in players) {
			networkView.RPC("AskTransform", RPCMode.Server, Network.player, p.networkView.viewID);
		}
	}
	
	[RPC]
	private void RecordHit (NetworkViewID whoHitID, NetworkViewID whoWasHitID, int damage, float distance, Vector3 position)
	{
		// find gameObject
		GameObject playerWhoWasHit = FindPlayerGameObject(whoWasHitID);
		
		// find playerClass
		PlayerClass playerWhoGotHit = FindPlayerClass(whoWasHitID);
		PlayerClass playerWhoHit = FindPlayerClass(whoHitID);
		
		//Create hit text
		GameObject hitText = (GameObject)Instantiate(hitTextPrefab, position + Vector3.up * 4f, Quaternion.identity);
		Instantiate (hitExplosionPrefab, position, Quaternion.identity);
		hitText.GetComponent<HitText>().text = "Hit";
		
		// Do damage to player class, if it returns true then it means dead
		bool dead = playerWhoGotHit.RecordDamage(damage);
		
		// Do damage for shaking
		playerWhoWasHit.GetComponent<ShipHealth>().RecordHit(damage);
		
		if (dead) 
		{
			// Tell everyone to record stats 
			if (Network.isServer) {
				networkView.RPC("RecordKill", RPCMode.AllBuffered, whoWasHitID, whoHitID);
				// And also kill the player
                networkView.RPC("KillPlayer", RPCMode.All, whoWasHitID, playerWhoWasHit.transform.position);
				
				//send chat kill message
				int killVerb = UnityEngine.Random.Range(0, chat.killingVerbs.Length);
				networkView.RPC ("BroadCastKill", RPCMode.All, playerWhoGotHit.playerName, playerWhoHit.playerName, killVerb);
									
				// Stat to web server that player died
				web.statsWWW(playerWhoHit.playerName, playerWhoGotHit.playerName, web.gameID, distance, playerWhoHit.selectedShip, playerWhoGotHit.selectedShip);
				
				// Remove the gameObject in the network
				Network.Destroy(playerWhoGotHit.networkViewID);
				// Remove all RPC's sent by the player will gets deleted
				Network.RemoveRPCs(playerWhoGotHit.networkPlayer, 2);
			}			
		}
	}
	
	[RPC]
	void RemoveGameObject (NetworkViewID whoDied)
	{
		PlayerClass player = FindPlayerClass(whoDied);

		if(player.nameTag) {
			Destroy (player.nameTag);
		}
		
		// Find gameobject and remove it from game
		GameObject obj = FindPlayerGameObject(whoDied);
		if (obj != null) {
			Destroy (obj);
		}
	}
	
	[RPC]
	void RecordKill (NetworkViewID whoDied, NetworkViewID whoKilled){
		// Record death
		PlayerClass player = FindPlayerClass (whoDied);
		if (player != null) {
			player.deaths++;
		}

		// Record Kill
		PlayerClass playerKilled = FindPlayerClass(whoKilled);
		if (playerKilled != null) {
			playerKilled.kills++;
		}
		
		connectedPlayers.Sort(sorter);
	}
	
	[RPC]
	void KillPlayer (NetworkViewID player, Vector3 position) {
		PlayerClass playerClass = FindPlayerClass(player);
		
		//Remove nametage
		if(playerClass.nameTag) {
			Destroy (playerClass.nameTag);
		}
		
		// Instantiate death particles
		Instantiate (deathPrefab, position, Quaternion.identity);
		
		if (playerClass.isLocal) {
			// Enable audio listener
			Camera.mainCamera.gameObject.GetComponent<AudioListener>().enabled = true;
			
			// Enable player to respawn
			hud.spawned = false;
			hud.willSpawn = false;
			hud.nextSpawnTime = Time.time + respawnTime;
			targeting.SetControl(false);
			
			//Reset music
			// get all objects with music script
			GameObject[] musicObjects = GameObject.FindGameObjectsWithTag("Music");
			
			foreach (GameObject o in musicObjects) {
				MusicFadeWithDistance mfwd = o.GetComponent<MusicFadeWithDistance>();
				
				if (mfwd) {
					mfwd.target = Camera.mainCamera.transform;
				}
			}
		}
	}
	
	private GameObject FindPlayerGameObject (NetworkViewID viewID)
	{
		// Find gameobject with viewID
		GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
		foreach (GameObject player in players) {
			if (player.networkView.viewID == viewID) {
				return player;
			}
		}
		
		return null;
	}
	
	public PlayerClass FindPlayerClass (NetworkViewID viewID)
	{
		// loop through player classes and return null if cant find it
		foreach(PlayerClass p in connectedPlayers) {
			if (p != null && p.networkViewID == viewID) {
				return p;
			}
		}
		return null;
	}
	
	public PlayerClass GetPlayerByNetworkPlayer(NetworkPlayer networkPlayer)
	{
		foreach(PlayerClass p in connectedPlayers) {
			if (p != null && p.networkPlayer == networkPlayer) {
				return p;
			}
		}
		return null;
	}
	
	public float respawnTime = 3.0f;
	[HideInInspector]
	public GameMode gameMode;
}
