/*
 * Slides the image down until its inset y is no longer positive, and opens a web page when
 * clicked.
 */
using UnityEngine;

public class FacebookLink : MonoBehaviour
{
	private void Start()
	{
	}
	private void Update()
	{
		if (guiTexture.pixelInset.y > 0f)
		{
			Rect pixelInset = guiTexture.pixelInset;
			// It moves 100 pixels per second, whatever the frame rate.
			pixelInset.y -= Time.deltaTime * 100f;
			guiTexture.pixelInset = pixelInset;
		}
	}
	private void OnMouseDown()
	{
		Application.OpenURL("http://www.facebook.com/apps/application.php?id=YOUR_FACEBOOK_APP_ID");
	}
}
