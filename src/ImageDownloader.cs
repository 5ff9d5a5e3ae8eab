/*
 * Sets avatar textures on Texture2DWrapper targets. Game Center allies use their already attached
 * picture. Other allies are served from a cache keyed by picture URL, or downloaded by a coroutine
 * that fills the cache. Failed downloads and empty paths fall back to defaultAvatar.
 */
using System.Collections;
using CalvoTra.Duelingblades.Friends;
using CalvoTra.DuelingBlades.Facebook;
using CalvoTra.DuelingBlades.GameCenter.PacketData;
using UnityEngine;
using System.Collections.Generic;


public class ImageDownloader : MonoBehaviour
{
    public Texture2D defaultAvatar;
    public Texture2D loadingTexture;

    private Dictionary<string, Texture2D> cachedImages = new Dictionary<string, Texture2D>();

    /// Download an external Image/Avatar using its URL and set it on texture instance
    public void DownloadImage(string path, Texture2DWrapper img)
    {
        Debug.Log("Begin download: " + path);
        // This overload does not consult the cache, so each call starts a new download.
        StartCoroutine(DownloadImageAndSet(path, img));
    }

    /// Download an external user Image/Avatar using a user (id or username)
    public void DownloadImage(FbAlly fbAlly, Texture2DWrapper img)
    {
        if (fbAlly is GameCenterAlly)
        {
            img.Texture = ((GameCenterAlly) fbAlly).Picture ?? defaultAvatar;
        }
        else if (this.cachedImages.ContainsKey(fbAlly.FriendInfo.PictureURL))
        {
            img.Texture = this.cachedImages[fbAlly.FriendInfo.PictureURL];
        }
        else
        {
            this.DownloadImage(fbAlly.FriendInfo.PictureURL, img);
        }
    }

    private IEnumerator DownloadImageAndSet(string path, Texture2DWrapper img)
    {
        if (path == string.Empty)
        {
            img.Texture = defaultAvatar;

        }
        else
        {
            var www = new WWW(path);

            Debug.Log("Starting WWW download...");

            // Suspends the coroutine until the WWW request finishes.
            yield return www;

            // A failed request sets the default avatar and is not cached, so a later call for the
            // same URL tries the download again.
            if (!string.IsNullOrEmpty(www.error))
            {
                img.Texture = defaultAvatar;
                yield break;
            }

            this.cachedImages[path] = www.texture;

            Debug.Log("[IMAGEDOWNLOADER] Loaded Texture from web and setting!");
            img.Texture = www.texture;
        }

    }



}
