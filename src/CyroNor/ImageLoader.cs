/*
 * Downloads images on one shared, lazily created MonoBehaviour that outlives scene loads, then
 * fills a DataImage and hands it on. Load starts the LoadImage coroutine on that instance. When
 * the download ends, the texture goes onto the UITexture if one is given, then to the callback,
 * then out as the ImageLoaded game event.
 */
using System;
using System.Collections;
using UnityEngine;

namespace CyroNor
{
    /// <summary>
    /// Loads an image from its URL, sets it on a UITexture (and the size when asked), calls back
    /// and raises ImageLoaded.
    /// </summary>
    public class ImageLoader : MonoBehaviour
    {
        private static ImageLoader mInstance;

        private static ImageLoader Instance
        {
            get
            {
                // The object is created on first use, and DontDestroyOnLoad keeps it, and so its
                // running coroutines, across scene changes.
                if (mInstance == null)
                {
                    mInstance = new GameObject("ImageLoader").AddComponent<ImageLoader>();
                    DontDestroyOnLoad(mInstance);
                }
                return mInstance;
            }
        }

        public static void Load(string url, UITexture texture, bool setSize)
        {
            Load(url, null, texture, setSize);
        }

        public static void Load(string url, Action<DataImage> callBack)
        {
            Load(url, callBack, null, false);
        }

        public static void Load(string url, Action<DataImage> callBack, UITexture texture, bool setSize = false)
        {
            // A null or empty URL does nothing: there is no callback and no event.
            if (string.IsNullOrEmpty(url))
                return;
            Instance.StartCoroutine(Instance.LoadImage(url, callBack, texture, setSize));
        }

        private IEnumerator LoadImage(string url, Action<DataImage> callBack, UITexture texture, bool setSize)
        {
            WWW loader = new WWW(url);
            yield return loader;
            // A failed download only writes a log line; the callback and the event are skipped.
            if (loader.error != null)
            {
                Debug.Log("[ImageLoader] " + url + ": " + loader.error);
                yield break;
            }
            DataImage image = new DataImage();
            image.url = url;
            // The 2×2 size is a placeholder, because LoadImageIntoTexture resizes the texture to
            // the downloaded image.
            image.texture = new Texture2D(2, 2);
            loader.LoadImageIntoTexture(image.texture);
            if (texture != null)
            {
                texture.mainTexture = image.texture;
                if (setSize)
                {
                    texture.width = image.texture.width;
                    texture.height = image.texture.height;
                }
            }
            if (callBack != null)
                callBack(image);
            GameEventDispatcher.GameEvent(ClientEvent.ImageLoaded, image);
        }
    }
}
