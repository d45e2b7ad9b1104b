/*
 * Turns the local player's mouse clicks into orders for the server while this peer controls a
 * ship: a left click sets the movement target, a right click fires, and a double left click
 * sprints. The clicked screen point is taken down through the main camera onto the water.
 */
using UnityEngine;

public class NetworkSendTargetPos : MonoBehaviour
{
   public GameObject indicatorPrefab; // the diamond that shows the movement target
   
   bool inControl;
   Transform targetShip;
   GameObject indicator;
   MouseClickCatcher clickCatcher = new MouseClickCatcher();
   
   public void SetControl(bool control)
   {
      inControl = control;
   }
   
   public void SetTargetShip(Transform ship)
   {
      targetShip = ship;
   }
   
       /// <summary>
       /// Gets the indicator, making it from its prefab the first time and again after a level
       /// load destroyed it.
       /// </summary>
   public GameObject GetIndicator()
   {
      if(!indicator)
         indicator = (GameObject)Instantiate(indicatorPrefab, Vector3.zero, Quaternion.identity);
      return indicator;
   }
   
   void Update()
   {
      // Nothing to steer once the ship is gone, e.g. after leaving the match.
      if(!inControl || !targetShip)
         return;
      
      // Check must see every frame's button releases.
      MouseClickState click = clickCatcher.Check();
      if(click == MouseClickState.None)
         return;
      
      Vector3 point = Camera.mainCamera.ScreenToWorldPoint(Input.mousePosition);
      point.y = 0;
      
      switch(click)
      {
         case MouseClickState.LeftClick:
            networkView.RPC("SendTargetMovement", RPCMode.Server, point, Network.player);
            break;
         case MouseClickState.RightClick:
            networkView.RPC("SendTargetShooting", RPCMode.Server, point, Network.player);
            break;
         case MouseClickState.DoubleLeftClick:
            networkView.RPC("SendSpecialAbility", RPCMode.Server, point, Network.player, true);
            break;
      }
   }
}
