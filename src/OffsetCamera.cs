/*
 * Keeps the camera at offset from its target, after the target has moved for the frame.
 */
using UnityEngine;

public class OffsetCamera : MonoBehaviour
{
   public Vector3 offset; // camera position relative to the target
   Transform target;
   
   public void SetTarget(Transform newTarget)
   {
      target = newTarget;
   }
   
   void LateUpdate()
   {
      // Once the ship is destroyed the camera stays where it was.
      if(target)
         transform.position = target.position + offset;
   }
}
