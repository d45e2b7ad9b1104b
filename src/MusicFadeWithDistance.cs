/*
 * Follows UserOptions.musicOn with play or pause and fades volume as target moves away.
 */
using UnityEngine;

   [RequireComponent(typeof(AudioSource))]
public class MusicFadeWithDistance : MonoBehaviour
{
  public Transform target;
  public float maxDistance;
  
  void Update()
  {
     if(audio.isPlaying && !UserOptions.musicOn)
     {
        audio.Pause();
     }
     else if(!audio.isPlaying && UserOptions.musicOn)
     {
        audio.Play();
     }
     
     if(target)
     {
        float distance = Vector3.Distance(transform.position, target.position);
        // Linear falloff: maxDistance 100 at distance 25 gives 0.75; at or beyond maxDistance it
        // is zero or below.
        audio.volume = (maxDistance - distance) / maxDistance;
     }
  }
}
