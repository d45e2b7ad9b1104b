/*
 * Paints a ship from four saved indices: hull, decal and detail colours from palette on the child
 * renderers Hull, Decal and Detail, and a picture from sails on the child Sail. Indices outside a
 * list wrap around it, so any saved number gives a valid choice.
 */
using UnityEngine;

public class ColorStorage : MonoBehaviour
{
   public Color[] palette;
   public Texture2D[] sails;
   
   static string[] colorParts = {"Hull", "Decal", "Detail"};
   
   public void SetColors(int[] colors)
   {
      for(int i = 0; i < colorParts.Length; i++)
      {
         transform.FindChild(colorParts[i]).renderer.material.color = palette[Wrap(colors[i], palette.Length)];
      }
      transform.FindChild("Sail").renderer.material.mainTexture = sails[Wrap(colors[3], sails.Length)];
   }
   
   static int Wrap(int index, int length)
   {
      return ((index % length) + length) % length;
   }
}
