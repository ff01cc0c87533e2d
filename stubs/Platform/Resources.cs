// Stand-in for the engine's Resources: the assets the host registered by path; missing art is a blank object.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        private static Dictionary<string, Object> mAssets = new Dictionary<string, Object>();

        /// <summary>Stand-in only: registers an asset; a GameObject leaves the scene and gets no messages until cloned.</summary>
        public static void Register(string path, Object asset)
        {
            GameObject go = asset as GameObject;
            if (go != null)
            {
                go.mIsAsset = true;
                go.mWasActive = false;
                Engine.mRoots.Remove(go);
            }
            mAssets[path] = asset;
        }

        public static T Load<T>(string path) where T : Object
        {
            Object asset;
            if (mAssets.TryGetValue(path, out asset))
                return asset as T;
            if (typeof(T) == typeof(GameObject))
            {
                GameObject blank = new GameObject(path);
                Register(path, blank);
                return blank as T;
            }
            return null;
        }
    }
}
