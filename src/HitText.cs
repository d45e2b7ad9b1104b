/*
 * Makes a floating damage number rise, face the camera and fade, then destroys itself after
 * fadeOutTime seconds.
 */
using UnityEngine;

public class HitText : MonoBehaviour
{
        // attaches to HealthObject prefab to make the damage indicator above the enemy appear and fade smoothly
   public float fadeOutTime = 1.0f;
   private float currentTime = 0.0f;
   public string text = "";
   public float speed = 2.0f;
   Transform cameraTransform; // copy this to face towards the player's camera
   
   /// <summary>
   /// Initializes editable text, gets the transform of the camera.
   /// </summary>
   void Start() 
   {
      TextMesh meshScript = gameObject.GetComponent<TextMesh>();
      if(meshScript)
      {
         meshScript.text = text;
      }
      cameraTransform = Camera.mainCamera.transform;
   }
   
   void Update()
   {
      currentTime += Time.deltaTime;
      Color color = renderer.material.color;
      // Alpha is 1 - (t / fadeOutTime)^5, staying nearly opaque and dropping late: with fadeOutTime
      // 1, t = 0.5 gives 0.97 and t = 0.9 gives 0.41; it reaches 0 as the text is destroyed.
      float fade = Mathf.Pow(currentTime / fadeOutTime, 5);
      color.a = 1 - fade;
      transform.Translate(Vector3.up * Time.deltaTime * speed);
      renderer.material.color = color;
      // Copying the camera's rotation keeps the text facing the viewer.
      transform.rotation = cameraTransform.rotation;
      if(currentTime > fadeOutTime)
      {
         Destroy(gameObject);
      }
   }
}
