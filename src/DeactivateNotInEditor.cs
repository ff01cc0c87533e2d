/*
 * Hides its own GameObject as soon as this component wakes.
 */
using UnityEngine;

public class DeactivateNotInEditor : MonoBehaviour
{
    void Awake()
    {
        gameObject.SetActive(false);
    }
}
