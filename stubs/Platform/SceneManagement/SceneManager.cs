// Stand-in for the engine's SceneManager: loading a scene runs the builder the host registered for it.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        private static Dictionary<string, Action> mBuilders = new Dictionary<string, Action>();

        /// <summary>Stand-in only: the builder that makes the scene's objects.</summary>
        public static void Register(string sceneName, Action build)
        {
            mBuilders[sceneName] = build;
        }

        public static void LoadScene(string sceneName)
        {
            Engine.LoadScene(sceneName, mBuilders[sceneName]);
        }
    }
}
