/*
 * Spins the object every frame by rotation degrees per second around its local axes.
 */
using UnityEngine;

public class RotateByVector : MonoBehaviour
{
   public Vector3 rotation; // number of degrees to rotate the object over
   
   void Update()
   {
      transform.Rotate(rotation * Time.deltaTime);
   }
}
