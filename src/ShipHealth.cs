/*
 * The ship's health for the HUD, and the shake that shows a hit: for shakeTime seconds after
 * RecordHit the ship is drawn up to shakeAmount away from where it sails, then settles back.
 */
using UnityEngine;

public class ShipHealth : MonoBehaviour
{
   public int maxHealth = 100;
   [HideInInspector]
   public int currentHealth;
   public float shakeTime = 0.3f;
   public float shakeAmount = 0.3f;
   
   float shakeEndTime;
   Vector3 shakeOffset; // jitter currently added to the position, taken off again next frame
   
   void Start()
   {
      currentHealth = maxHealth;
   }
   
   public void RecordHit(int damage)
   {
      currentHealth = Mathf.Max(0, currentHealth - damage);
      shakeEndTime = Time.time + shakeTime;
   }
   
   void Update()
   {
      transform.position -= shakeOffset;
      shakeOffset = Vector3.zero;
      if(Time.time < shakeEndTime)
      {
         shakeOffset = Random.insideUnitSphere * shakeAmount;
         shakeOffset.y = 0;
      }
      transform.position += shakeOffset;
   }
}
