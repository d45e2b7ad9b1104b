/*
 * The target indicator: sits on the movement target of the local player's ship for as long as
 * that ship exists.
 */
using UnityEngine;

public class DiamondScript : MonoBehaviour
{
   ShipMovement movementScript;
   
   public void SetMovementScript(ShipMovement script)
   {
      movementScript = script;
   }
   
   void Update()
   {
      if(movementScript)
         transform.position = movementScript.targetPosition;
   }
}
