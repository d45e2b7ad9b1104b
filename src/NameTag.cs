/*
 * Keeps a player name on a target, as screen-space GUIText or as a 3D TextMesh that follows it and
 * faces the camera.
 */
using UnityEngine;

public class NameTag : MonoBehaviour
{
   public Transform target;
   Camera mainCam;
   
   public bool GuiOr3D = false;
   
   TextMesh textMesh;
   
   public string playerName = "";
   
   void Start()
   {
      mainCam = Camera.mainCamera;
      textMesh = gameObject.GetComponent<TextMesh>();
   }
   
   void Update()
   {
      if(GuiOr3D)
      {
         // convert world position into viewport coordinates (0 to 1)
         Vector3 pos = mainCam.WorldToViewportPoint(target.position);
         // GUIText is placed in viewport space, so the converted point is assigned as is.
         transform.position = pos;
         
         guiText.text = playerName;
      }
      else
      {
         transform.position = target.position;
         transform.rotation = mainCam.transform.rotation;
         textMesh.text = playerName;
      }
   }
}
