/*
 * Shares a capture through an Android share intent. SetImageShare copies the Image's sprite region
 * into a new Texture2D, destroying the previous copy, then a coroutine waits for the end of the
 * frame and passes the texture, with fixed texts and the package string "facebook.katana", to
 * AndroidSocialGate.StartShareIntent.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class FacebookController : MonoBehaviour
{
    [Header("Facebook Share")]
    private Texture2D textureShare;

    // Metodo para asignar la imagen al share de facebook
    public void SetImageShare(Image img)
    {
        // Frees the previous share texture so repeated shares do not pile up textures.
        if (textureShare != null)
            Destroy(textureShare);
        textureShare = ConvertImageToTexture2D(img);
		StartCoroutine(PostFBImage());
    }

    // Botones Cancel and Share
    public void CancelShare()
    {
    }

    public void ShareImage()
    {
    }

	// Metodos para Share Facebook
	private Texture2D ConvertImageToTexture2D(Image img)
	{
		// Copies only the sprite's textureRect, so a sprite packed in an atlas yields just its own
		// pixels; GetPixels needs a readable texture.
		Texture2D spriteTexture = new Texture2D((int)img.sprite.textureRect.width, (int)img.sprite.textureRect.height);
		Color[] edits = img.sprite.texture.GetPixels((int)img.sprite.textureRect.x, 
			(int)img.sprite.textureRect.y, 
			(int)img.sprite.textureRect.width, 
			(int)img.sprite.textureRect.height);
		
		spriteTexture.SetPixels(edits);
		spriteTexture.Apply();
		
		return spriteTexture;
	}

	private IEnumerator PostFBImage()
	{
		yield return new WaitForEndOfFrame();
		AndroidSocialGate.StartShareIntent("Hello Share Intent", "This is my text to share", textureShare, "facebook.katana");
	}
}
