/*
 * Coroutines that download a picture from a URL with Unity's WWW and return it. One overload fills
 * a UITexture; the other passes a new Texture2D to a callback. Both stop at once on a null URL,
 * and on a download error they log it without calling the callback. Both dispose the request when
 * finished.
 */
using System.Collections;
using UnityEngine;

public class FacebookUtils
{
    public static IEnumerator LoadSocialNetworkProfilePictureAsync(string url, UITexture texture, System.Action OnProfilePictureReady, string lName)
    {
        if (url == null)
            yield break;

        WWW getImageWWW = new WWW(url);

        yield return getImageWWW;

        if (!string.IsNullOrEmpty(getImageWWW.error))
        {
            MoonBug.Log("[UI] Error downloading image at url:" + url + "  error: " + getImageWWW.error, false);
        }
        else
        {
            // The 512x512 size is only the initial allocation. LoadImageIntoTexture resizes the
            // texture to match the downloaded image.
            texture.mainTexture = new Texture2D(512, 512, TextureFormat.ARGB32, false);
            getImageWWW.LoadImageIntoTexture((Texture2D)texture.mainTexture);
            texture.mainTexture.name = lName;
            // Waits one frame after loading before the callback runs.
            yield return null;

            //Send over the callback from SocialNetworkProfilePicHandler side:
            if (OnProfilePictureReady != null)
            {
                OnProfilePictureReady();
            }
        }

        getImageWWW.Dispose();
        getImageWWW = null;
    }

    public static IEnumerator LoadSocialNetworkProfilePictureAsync(string url, System.Action<Texture2D> OnProfilePictureReady, string lName)
    {
        if (url == null)
            yield break;

        WWW getImageWWW = new WWW(url);

        yield return getImageWWW;

        if (!string.IsNullOrEmpty(getImageWWW.error))
        {
            MoonBug.Log("[UI] Error downloading image at url:" + url + "  error: " + getImageWWW.error, false);
        }
        else
        {
            // A new texture is created on every call and handed to the callback rather than
            // assigned anywhere here.
            Texture2D lTexture = new Texture2D(512, 512, TextureFormat.ARGB32, false);
            getImageWWW.LoadImageIntoTexture(lTexture);
            lTexture.name = lName;
            yield return null;

            //Send over the callback from SocialNetworkProfilePicHandler side:
            if (OnProfilePictureReady != null)
            {
                OnProfilePictureReady(lTexture);
            }
        }

        getImageWWW.Dispose();
        getImageWWW = null;
    }
}
