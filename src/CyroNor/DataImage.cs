/*
 * Pairs a downloaded texture with the URL it was loaded from.
 */
using UnityEngine;

namespace CyroNor
{
    public class DataImage
    {
        public string url;
        public Texture2D texture;
    }
}
