/*
 * What every peer knows about one connected player: name, network identity, ship choice and
 * colours, team, score and health, and, once spawned, the ship with its movement and weapon
 * scripts. Orders from the network pass through it to the ship; the ship may be gone (dead or
 * not yet spawned), in which case they are dropped.
 */
using UnityEngine;

public class PlayerClass
{
   public string playerName;
   public bool isLocal;
   public NetworkPlayer networkPlayer;
   public NetworkViewID networkViewID = NetworkViewID.unassigned;
   public int selectedShip;
   public int team = -1;
   public int kills;
   public int deaths;
   public int health;
   public bool instantiated;
   public Transform playerShip;
   public GameObject nameTag;
   public Vector3 lastTarget; // last movement target, handed to late joiners
   public ShipMovement shipScript;
   public WeaponMechanics weaponScript;
   
   int[] colors = new int[4]; // hull, decal, detail, sail
   
   public PlayerClass(string name)
   {
      playerName = name;
   }
   
   public void SetColors(int hull, int decal, int detail, int sail)
   {
      colors = new int[] {hull, decal, detail, sail};
   }
   
   public int[] GetColors()
   {
      return (int[])colors.Clone();
   }
   
   public void SetupScripts(ShipMovement movement, WeaponMechanics weapon)
   {
      shipScript = movement;
      weaponScript = weapon;
   }
   
   public void SetMovementTarget(Vector3 target)
   {
      if(shipScript)
         shipScript.targetPosition = target;
   }
   
   public void SetShootingTarget(Vector3 target)
   {
      if(weaponScript)
         weaponScript.Fire(target);
   }
   
   public void SetSpecialAbility(bool sprint, Vector3 target)
   {
      if(sprint && shipScript)
         shipScript.Sprint(target);
   }
   
       /// <summary>
       /// Lowers health by damage.
       /// </summary>
       /// <returns>True when the player has no health left.</returns>
   public bool RecordDamage(int damage)
   {
      health -= damage;
      return health <= 0;
   }
}
