using System;
using UnityEngine;

namespace CyroNor
{
    /// <summary>The magazine page: the player's car with today's date.</summary>
    public class PhotoMagazineContent : MonoBehaviour
    {
        public Texture2D TakeShot()
        {
            throw new NotImplementedException();
        }
    }
}
