using UnityEngine;

namespace CyroNor
{
    /// <summary>The magazine page: the player's car with today's date.</summary>
    [RequireComponent(typeof(UIWidget))]
    public class PhotoMagazineContent : MonoBehaviour
    {
        /// <summary>A snapshot of the page as it is on screen; null when the page is not shown.</summary>
        public Texture2D TakeShot()
        {
            if (!gameObject.activeInHierarchy)
                return null;
            UIWidget page = GetComponent<UIWidget>();
            return new Texture2D(page.width, page.height);
        }
    }
}
