/*
 * Sails the ship to targetPosition: each frame it turns toward the target about the y axis at
 * turningSpeed degrees a second and moves forward at speed units a second, slower while the
 * target is off to the side, until it is within stoppingDistance. Sprint sends it toward a new
 * target faster for sprintDuration seconds, at most once every sprintCoolDown seconds.
 */
using UnityEngine;

public class ShipMovement : MonoBehaviour
{
   [HideInInspector]
   public Vector3 targetPosition;
   public float speed = 10;
   public float turningSpeed = 90;
   
   public float sprintMultiplier = 2;
   public float sprintDuration = 1.5f;
   public float sprintCoolDown = 4;
   [HideInInspector]
   public float nextSprintTime;
   
   float sprintEndTime;
   float stoppingDistance = 1;
   
   /// <summary>
   /// Speed and turning speed, as the server hands them to late joiners.
   /// </summary>
   public float[] speedAndTurning
   {
      get { return new float[] {speed, turningSpeed}; }
   }
   
   public void SetSpeedAndTurning(float newSpeed, float newTurningSpeed)
   {
      speed = newSpeed;
      turningSpeed = newTurningSpeed;
   }
   
   public void Sprint(Vector3 target)
   {
      if(Time.time < nextSprintTime)
         return;
      
      targetPosition = target;
      sprintEndTime = Time.time + sprintDuration;
      nextSprintTime = Time.time + sprintCoolDown;
   }
   
   void Update()
   {
      Vector3 toTarget = targetPosition - transform.position;
      toTarget.y = 0;
      float distance = toTarget.magnitude;
      if(distance <= stoppingDistance)
         return;
      
      Quaternion wanted = Quaternion.LookRotation(toTarget);
      transform.rotation = Quaternion.RotateTowards(transform.rotation, wanted, turningSpeed * Time.deltaTime);
      
      // Scaling by how far the bow points at the target keeps the ship from circling a target
      // inside its turning circle: it turns nearly on the spot, then sails.
      float facing = Mathf.Clamp01(Vector3.Dot(transform.forward, toTarget / distance));
      float currentSpeed = Time.time < sprintEndTime ? speed * sprintMultiplier : speed;
      float step = Mathf.Min(currentSpeed * facing * Time.deltaTime, distance);
      transform.position += transform.forward * step;
   }
}
