/*
 * The host's part that Unity's scenes would hold: the four levels with their objects and the values
 * an Inspector would set, and the prefabs they instantiate. Art is blank, named placeholders.
 */
using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Scenes builds the four levels: Register gives Engine.AddLevel one builder per level, and each
/// builder creates GameObjects, adds components through Add and sets, in its setup callback, the
/// fields an Inspector would hold. Objects from Engine.Prefab (ships, name tag, hit text,
/// indicator) are only handed to the scripts that instantiate them later. The master flag chooses
/// which menu script the main menu gets.
/// </summary>
public static class Scenes
{
   /// <summary>Registers levels 0 Start, 1 MainMenu, 2 TestLevel and 3 ShipShop.</summary>
   public static void Register(bool master)
   {
      Engine.AddLevel("Start", () => Add<ResolutionDialog>(new GameObject("ResolutionDialog"), r =>
      {
         r.windowPositionNormalized = new Vector2(0.5f, 0.5f);
         r.windowSize = new Vector2(400, 300);
      }));
      Engine.AddLevel("MainMenu", () => MainMenu(master));
      Engine.AddLevel("TestLevel", TestLevel);
      // ShipShop builds no objects, so loading it gives an empty level.
      Engine.AddLevel("ShipShop", () => { });
   }

   static void MainMenu(bool master)
   {
      // With master, NetworkMasterGUI is added further down instead, so the menu has exactly one
      // of the two menu scripts.
      if(!master)
         Add<NewGUI>(new GameObject("NewGUI"), g =>
         {
            g.logoRectangle = new Rect(256, 32, 512, 128);
            g.buttonRowRectangle = new Rect(128, 640, 768, 48);
            g.windowRectangle = new Rect(256, 160, 512, 512);
            g.logoImage = new Texture2D("logo");
            g.popupListStyle = new GUIStyle { name = "popupList", fixedHeight = 20 };
         });

      // The FacebookLink object carries a 64 by 64 GUITexture inset 8 pixels from the left and 100
      // from the bottom.
      GameObject link = new GameObject("FacebookLink");
      link.AddComponent<GUITexture>().pixelInset = new Rect(8, 100, 64, 64);
      link.AddComponent<FacebookLink>();

      Add<RotateByVector>(new GameObject("Ornament"), r => r.rotation = new Vector3(0, 45, 0));

      // WeaponMechanics finds this object by the name "NetworkPrefab" and sends RecordHit through
      // its NetworkView, so renaming it stops hits from being reported.
      GameObject network = new GameObject("NetworkPrefab");
      network.AddComponent<NetworkView>();
      Add<NetworkManager>(network, m =>
      {
         m.shipPrefabs = new GameObject[5];
         // Ship(i) makes later ships faster but slower to turn: Ship(0) sails at 8 and turns 90,
         // Ship(4) sails at 12 and turns 70.
         for(int i = 0; i < 5; i++) m.shipPrefabs[i] = Ship(i);
         m.nameTagPrefab = Prefab<NameTag>("NameTag");
         m.nameTagPrefab.AddComponent<TextMesh>();
         m.nameTagPrefab.AddComponent<Renderer>();
         m.hitTextPrefab = Prefab<HitText>("HitText");
         m.hitTextPrefab.AddComponent<TextMesh>();
         m.hitTextPrefab.AddComponent<Renderer>();
         m.hitExplosionPrefab = Engine.Prefab("HitExplosion");
         m.deathPrefab = Engine.Prefab("Death");
         m.teamColors = new[] { Color.red, Color.blue };
         m.respawnTime = 3;
      });
      Add<NetworkChat>(network, c => c.killingVerbs = new[] { "sank", "scuttled", "sent to the bottom" });
      // The STATS_URL environment variable overrides the address; the default matches the stats
      // server's default port.
      Add<WebInterface>(network, w => w.serverURL = Environment.GetEnvironmentVariable("STATS_URL") ?? "http://127.0.0.1:8080/");
      Add<NetworkSendTargetPos>(network, t => t.indicatorPrefab = Prefab<DiamondScript>("TargetIndicator"));
      network.AddComponent<FPSCounter>();
      if(master)
         Add<NetworkMasterGUI>(network, g =>
         {
            g.windowPositionNormalized = new Vector2(0.5f, 0.5f);
            g.windowSize = new Vector2(300, 320);
         });
   }

   static void TestLevel()
   {
      GameObject hudObject = new GameObject("HUD") { tag = "Minimap" };
      Add<HUD>(hudObject, h =>
      {
         h.tutorialRect = new Rect(312, 200, 400, 200);
         h.tutorialPicture = new Texture2D("tutorial");
         h.healthBar = Bar("Health", 220, Color.red);
         h.sprintBar = Bar("Sprint", 250, Color.green);
         h.reloadBar = Bar("Reload", 280, Color.yellow);
         h.specialBar = Bar("Special", 310, Color.blue);
         h.spawnRect = new Rect(412, 600, 200, 40);
         Minimap minimap = new Minimap { enemyIndicator = new Texture2D("enemy"), islandIndicator = new Texture2D("island"), background = new Texture2D("minimap") };
         // The minimap field is non-public, so it is set by reflection; if it is renamed, GetField
         // returns null and SetValue throws.
         typeof(HUD).GetField("minimap", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(h, minimap);
         h.scores = new ScoresInterface { position = new Rect(128, 100, 768, 400) };
      });

      GameObject cam = new GameObject("Main Camera") { tag = "MainCamera" };
      cam.transform.position = new Vector3(0, 60, 0);
      // Looking straight down from 60 units up lets a clicked screen point, taken through this
      // camera with its y set to 0, land on the water.
      cam.transform.rotation = Quaternion.Euler(90, 0, 0);
      cam.AddComponent<Camera>();
      Add<OffsetCamera>(cam, o => o.offset = new Vector3(0, 60, 0));
      cam.AddComponent<AudioListener>();

      for(int i = 0; i < 4; i++)
         new GameObject("SpawnPoint" + i) { tag = "SpawnPoint" }.transform.position = new Vector3(i % 2 == 0 ? -15 : 15, 0, i < 2 ? -15 : 15);
      Vector3[] islands = { new Vector3(0, 0, 0), new Vector3(-80, 0, 60), new Vector3(90, 0, -70) };
      for(int i = 0; i < islands.Length; i++)
         new GameObject("Island" + i) { tag = "Island" }.transform.position = islands[i];

      GameObject music = new GameObject("Music") { tag = "Music" };
      music.AddComponent<AudioSource>();
      Add<MusicFadeWithDistance>(music, m => { m.maxDistance = 200; m.target = cam.transform; });
   }

   static ProgressBar Bar(string text, float x, Color color)
   {
      // The four bars stand 24 wide and 90 tall at x 220, 250, 280 and 310, filling upward.
      return new ProgressBar { position = new Rect(x, 4, 24, 90), text = text, fillTexture = new Texture2D("bar"), fillColor = color, behaviour = ProgressBarBehaviour.BottomToTop };
   }

   static GameObject Ship(int index)
   {
      GameObject ship = Engine.Prefab("Ship" + index);
      // WeaponMechanics picks its possible targets by this tag.
      ship.tag = "Player";
      ship.AddComponent<NetworkView>();
      Add<ShipMovement>(ship, m => { m.speed = 8 + index; m.turningSpeed = 90 - 5 * index; });
      ship.AddComponent<WeaponMechanics>().damage = 50;
      ship.AddComponent<ShipHealth>();
      // ColorStorage wraps saved indices, so hull index 7 picks palette[1], black, and sail index
      // 4 picks sails[1].
      Add<ColorStorage>(ship, c =>
      {
         c.palette = new[] { Color.white, Color.black, Color.red, Color.green, Color.blue, Color.yellow };
         c.sails = new[] { new Texture2D("sail0"), new Texture2D("sail1"), new Texture2D("sail2") };
      });
      Child(ship, "NameTagPosition", new Vector3(0, 5, 0));
      // These child names are the ones ColorStorage.SetColors looks up, each with the renderer it
      // paints.
      foreach(string part in new[] { "Hull", "Decal", "Detail", "Sail" })
         Child(ship, part, Vector3.zero).AddComponent<Renderer>();
      return ship;
   }

   static GameObject Child(GameObject parent, string name, Vector3 localPosition)
   {
      GameObject child = Engine.Prefab(name);
      child.transform.SetParent(parent.transform);
      child.transform.localPosition = localPosition;
      return child;
   }

   static GameObject Prefab<T>(string name) where T : Component, new()
   {
      GameObject prefab = Engine.Prefab(name);
      prefab.AddComponent<T>();
      return prefab;
   }

   static void Add<T>(GameObject g, Action<T> setup) where T : Component, new()
   {
      // The component is added first, so setup works on a component that is already attached to g.
      setup(g.AddComponent<T>());
   }
}
