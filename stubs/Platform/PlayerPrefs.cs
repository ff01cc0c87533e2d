// Stand-in for the engine's PlayerPrefs: settings kept in memory.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> mValues = new Dictionary<string, object>();

        public static void SetInt(string key, int value) { mValues[key] = value; }
        public static bool HasKey(string key) { return mValues.ContainsKey(key); }
        public static void DeleteAll() { mValues.Clear(); }
    }
}
