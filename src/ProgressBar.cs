/*
 * Inspector-editable settings for one HUD bar, plus fill rectangle and last value kept between
 * draws.
 */
using UnityEngine;

[System.Serializable]
public class ProgressBar
{
   public Rect position;
   public string text;
   public bool fade = true;
   public Texture2D fillTexture;
   public Color fillColor;
   public ProgressBarBehaviour behaviour;
   
   Rect fillRect;
   float lastValue;
}
