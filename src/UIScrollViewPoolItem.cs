using UnityEngine;

/// <summary>A slot of a scroll view's list, reused as the list scrolls.</summary>
public class UIScrollViewPoolItem : MonoBehaviour
{
}
