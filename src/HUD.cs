/*
 * Draws the in-match overlay on every GUI pass. It shows a scaled panel with invisible music and
 * disconnect buttons, the health, sprint and reload bars and the minimap once a ship is owned, the
 * spawn prompt until the player has spawned, and the score chart while Scores is held. SetOwner
 * must be given the spawned ship before any stats appear; until then owner is null and only the
 * panel, prompt and scores draw. The spawn flow runs through willSpawn, nextSpawnTime and spawned,
 * which other scripts can set but the Inspector hides.
 */
using UnityEngine;

public partial class HUD : MonoBehaviour
{
   public GUIStyle background;
   Rect backgroundRectangle;
   public Rect tutorialRect; // position of rectangle in which tutorial descriptions are displayed
   public Texture2D tutorialPicture; // tutorial descriptions
   public GUIStyle smallButton;
   public GUIStyle barStyle; // style of health/laser/sprint bars
   public GUIStyle barLabel; // style of health/laser/sprint text
   public ProgressBar healthBar;
   public ProgressBar sprintBar;
   public ProgressBar reloadBar;
   public ProgressBar specialBar;
   public GUIStyle spawnStyle;
   public Rect spawnRect; // position of spawn button
   
   /// <summary>
   /// Set by Space or the spawn button; the spawn request waits until the nextSpawnTime countdown
   /// has passed.
   /// </summary>
   [HideInInspector]
   public bool willSpawn;
   [HideInInspector]
   public float nextSpawnTime;
   [HideInInspector]
   public bool spawned;
    
   Matrix4x4 guiMatrix;
   
   [SerializeField] Minimap minimap; // minimap object that displays enemies and islands on a minimap surrounding the player
   
   Transform owner; // sets owner of player
   WeaponMechanics weaponScript; // load in necessary scripts
   ShipHealth healthScript;
   ShipMovement movementScript;
   public ScoresInterface scores; // chart that appears above the hud and displays a comparison of scores
   
   NetworkManager manager;
   NetworkView managerView;
   
       /// <summary>
       /// Sets the ownership of the HUD to the player who spawned.
       /// </summary>
       /// <param name="newOwner"> Ownership of HUD</param>
   public void SetOwner(Transform newOwner)
   {
      // Caches the three components so OnGUI can read their timers every frame without lookups;
      // newOwner is expected to carry all three, since OnGUI reads them unchecked.
      owner = newOwner;
      weaponScript = owner.GetComponent<WeaponMechanics>();
      healthScript = owner.GetComponent<ShipHealth>();
      movementScript = owner.GetComponent<ShipMovement>();
   }
   
   bool showTutorial = true; // determines whether or not to show tutorial images
   
   float uiScale = 1.0f;
   
   
   void Start ()
   {
      Utilities.Init();
      // ResetUIScale is registered for later screen-size changes and also run once now, so the
      // layout is ready before the first OnGUI.
      Utilities.AddScreenSizeChangeCallback(ResetUIScale);
      ResetUIScale();
      
      // Without an object named NetworkPrefab, manager stays null and OnGUI skips both the spawn
      // prompt and the score chart.
      GameObject networkObject = GameObject.Find("NetworkPrefab");
      if(networkObject)
      {
         manager = networkObject.GetComponent<NetworkManager>();
         managerView = networkObject.GetComponent<NetworkView>();      
      }
   }
   
       /// <summary>
       /// Draws buttons for joining and quitting the game, and sets the function of what to draw in the lower left corner of the screen based on the ownership of the HUD.
       ///     (i.e. If the HUD is just spawned, the hud shows Ask for spawn, otherwise, it shows the player's stats).
       /// </summary>
   void OnGUI()
   {
      Utilities.Update();
      
      GUI.matrix = guiMatrix;
      
      GUI.BeginGroup(backgroundRectangle, background);
      
         Rect toggleMusicRect = new Rect(822, 1, 30, 30);
         // GUIStyle.none draws nothing, so only the 30 by 30 area is clickable;
         // MusicFadeWithDistance reads the flipped flag and pauses or resumes its audio.
         if(GUI.Button(toggleMusicRect, "", GUIStyle.none)) 
         {
            UserOptions.musicOn = !UserOptions.musicOn;
         }
      
         Rect disconnectRect = new Rect(176, 1, 30, 30);
         
         if(GUI.Button(disconnectRect, "", GUIStyle.none))
         {
            Network.Disconnect(400);
         }
      
      
         if(owner != null) // if the owner is != null, then the player has pressed space to spawn all his stuff, and therefore, we can draw his stats.
         {
            // The float cast makes this a fractional division, e.g. 75 of 100 gives 0.75.
            float health = (float)healthScript.currentHealth / healthScript.maxHealth;
            healthBar.Draw(health, barStyle, barLabel);
      
            // Fraction of the cooldown already elapsed: with sprintCoolDown 4 and 1 s left, 1 -
            // 1/4 = 0.75; once nextSprintTime has passed the value is 1 or more.
            float sprintingBarValue = 1.0f - (movementScript.nextSprintTime - Time.time) / movementScript.sprintCoolDown;
            sprintBar.Draw(sprintingBarValue, barStyle, barLabel);
      
            float reloadingBarValue = 1.0f - (weaponScript.nextTimeToFire - Time.time) / weaponScript.rateOfFire;
            reloadBar.Draw(reloadingBarValue, barStyle, barLabel);
         }
            
      GUI.EndGroup();
      
      if(owner != null)
      {
         // Drawn outside the group, so the minimap's rect is not offset by backgroundRectangle.
         minimap.Draw(owner); // draw minimap in the bottom center of the screen
      }
      
      if(manager && !spawned)
      {
         DoSpawnButton();
      }
      
      if(manager && Input.GetButton("Scores"))
      {
         scores.Draw(manager);
      }
   }
   
       /// <summary>
       /// Hooks up functions for the tutorials, gets the next time to spawn and checks if the player has hit the button to spawn.
       /// </summary>
   void DoSpawnButton()
   {
      // Read on every pass, even during the countdown, so an early press is kept and the spawn
      // goes out as soon as the countdown ends.
      if(Input.GetButton("Jump"))
      {
         willSpawn = true;
      }
      
      if(showTutorial)
      {
         if(GUI.Button(tutorialRect, tutorialPicture, GUIStyle.none))
         {
            showTutorial = false;
         }
      }      
      
      if(nextSpawnTime > Time.time)
      {
         // E.g. 3.456 s remaining shows "Joining in 3.46".
         float countDown = nextSpawnTime - Time.time;
         string countDownString = "Joining in " + countDown.ToString("f2");
         if(GUI.Button(spawnRect, countDownString, spawnStyle))
            willSpawn = true;
      }
       
       
       
      else if(!spawned && !willSpawn)
      {
         if(GUI.Button(spawnRect, "Press Space to Join", spawnStyle))
         {
            willSpawn = true;
         }
      }
      
      else if(!spawned && willSpawn)
      {
         // call spawn script
        if(Network.isServer) // host spawns own player
        {
           manager.InstantiatePlayerServer(Network.player);
        }
        else // client calls rpc on host to spawn his player
        {
           managerView.RPC("InstantiatePlayerServer", RPCMode.Server, Network.player);
        }
        // Set right after sending, without waiting for a reply, so each spawn is requested once.
        spawned = true;
      }
      
   }
   
       /// <summary>
       /// Scales the 1024 by 768 layout to the screen as NewGUI does, lays the panel along the
       /// layout's bottom edge and places the minimap in it.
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
      
      // Without a fixed height in the style, the panel is as tall as the lowest bar needs, and at
      // least 31 for the 30-high music and disconnect buttons at y 1.
      float height = background != null ? background.fixedHeight : 0;
      if(height <= 0)
      {
         height = 31;
         foreach(ProgressBar bar in new ProgressBar[] {healthBar, sprintBar, reloadBar})
         {
            height = Mathf.Max(height, bar.position.y + bar.position.height);
         }
      }
      backgroundRectangle = new Rect(0, 768 - height, 1024, height);
      
      if(minimap != null)
         minimap.SetPosition(backgroundRectangle);
   }
}
