/*
 * Plots other players and island positions as icons on a minimap, placing each by its offset from
 * the owning ship in the horizontal plane. Draw opens a GUI group over rect, so icon positions are
 * relative to the minimap's corner, and calls DrawIndicator once per icon.
 */
using UnityEngine;

[System.Serializable]
public class Minimap
{
   public Texture2D background; // some image to display in the background of the minimap
   public Texture2D enemyIndicator; // icon that displays enemy relative position to player
   public Texture2D islandIndicator; // icon that displays island relative position to player
   Vector3[] islandPositions; // vector3's that contain the positions of the islands
   
   Rect rect;
   public Vector2 center;
   float size;
   float halfSize;
   float range = 10;

       /// <summary>
       /// Draws the minimap to the ground of the hud.
       /// </summary>
       /// <param name="owner">Owner of the minimap.</param>
   public void Draw(Transform owner)
   {
      Vector3 ownerPos = owner.position;
      GUI.BeginGroup(rect, background);
      // Looked up on every call, so ships that join or leave show up without registration; the
      // owner is skipped by comparing transforms.
      GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
      foreach(GameObject current in players)
      {
         if(current.transform != owner)
         {
            DrawIndicator(ownerPos, current.transform.position, enemyIndicator);
         }
      }
      
      foreach(Vector3 worldPosition in islandPositions)
      {
         DrawIndicator(ownerPos, worldPosition, islandIndicator);
      }
      GUI.EndGroup();
   }

       /// <summary>
       /// Draws an indicator.
       /// </summary>
       /// <param name="ownerPosition"> Own Position </param>
       /// <param name="realPosition"> Position of the indicator relative to the map.</param>
       /// <param name="indicator"> Type of indicator</param>
   void DrawIndicator(Vector3 ownerPosition, Vector3 realPosition, Texture2D indicator) // this function just projects the 3d vector down onto the minimap
   {
      Vector3 direction = realPosition - ownerPosition;
      if(direction.sqrMagnitude < 400000) // 400000 = 630 sq - if the enemy is too far away, stop displaying it on the minimap, otherwise the icon realy goes crazy - you should just see a part of it
      {
         // Height is dropped; x maps to GUI x and z to GUI y. With range 10, an enemy 200 units
         // east and 100 north moves the icon 20 right and 10 up, since GUI y grows downward.
         Vector3 scaledDirection = (direction / range); // scale it down depending on the max range of the minimap
         Vector2 screenPosition = new Vector2(center.x - (halfSize), center.y - (halfSize)); // get the center in the lower left corner of the minimap
      
         screenPosition.y -= scaledDirection.z;
         screenPosition.x += scaledDirection.x;
      
         Rect rect = new Rect(screenPosition.x, screenPosition.y, size, size); // size = size of indicator
   
         GUI.DrawTexture(rect, indicator);
      }
   }

       /// <summary>
       /// Places the minimap at the bottom centre of the HUD panel, as tall as the panel, sizes
       /// the icons to it and looks up the islands to plot.
       /// </summary>
       /// <param name="panel">The HUD panel's rect in the 1024 by 768 layout.</param>
   public void SetPosition(Rect panel)
   {
      float side = panel.height;
      rect = new Rect(panel.x + (panel.width - side) * 0.5f, panel.y + panel.height - side, side, side);
      center = new Vector2(side * 0.5f, side * 0.5f);
      size = side / 8;
      halfSize = size * 0.5f;
      
      GameObject[] islands = GameObject.FindGameObjectsWithTag("Island");
      islandPositions = new Vector3[islands.Length];
      for(int i = 0; i < islands.Length; i++)
      {
         islandPositions[i] = islands[i].transform.position;
      }
   }
}
