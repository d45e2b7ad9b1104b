/*
 * The ship's cannon. Fire runs on every peer when a shot is ordered: once reloaded it restarts
 * the reload and works out where the shot lands, nearer or farther as RangeDeformer allows for the
 * angle between the bow and the aim. Only the local player's weapon judges hits, so each hit is
 * reported once: every other ship (not a team mate) within hitRadius of the landing point gets a
 * RecordHit RPC to all peers through the NetworkPrefab's NetworkView.
 */
using UnityEngine;

public class WeaponMechanics : MonoBehaviour
{
   public float rateOfFire = 2; // seconds between shots
   [HideInInspector]
   public float nextTimeToFire;
   [HideInInspector]
   public int team = -1; // -1: no team, everybody is an enemy
   [HideInInspector]
   public bool isLocal;
   public int damage = 20;
   public float range = 40;
   public float hitRadius = 5;
   public RangeDeformer rangeDeformer = new RangeDeformer();
   
   public void Fire(Vector3 target)
   {
      if(Time.time < nextTimeToFire)
         return;
      nextTimeToFire = Time.time + rateOfFire;
      
      Vector3 aim = target - transform.position;
      aim.y = 0;
      float dot = Vector3.Dot(transform.forward, aim.normalized);
      float distance = rangeDeformer.DeformDistance(aim.magnitude, 10, range, dot);
      Vector3 landingPoint = transform.position + aim.normalized * distance;
      
      if(!isLocal)
         return;
      
      NetworkView managerView = GameObject.Find("NetworkPrefab").networkView;
      foreach(GameObject ship in GameObject.FindGameObjectsWithTag("Player"))
      {
         if(ship == gameObject)
            continue;
         // Team is only set in team deathmatch, so -1 spares nobody.
         WeaponMechanics other = ship.GetComponent<WeaponMechanics>();
         if(team != -1 && other && other.team == team)
            continue;
         
         Vector3 miss = ship.transform.position - landingPoint;
         miss.y = 0;
         if(miss.magnitude > hitRadius)
            continue;
         
         float shotDistance = Vector3.Distance(transform.position, ship.transform.position);
         managerView.RPC("RecordHit", RPCMode.All, networkView.viewID, ship.networkView.viewID, damage, shotDistance, landingPoint);
      }
   }
}
