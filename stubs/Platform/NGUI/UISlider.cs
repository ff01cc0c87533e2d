// Stand-in for the UI kit's UISlider: a value from 0 to 1.
using UnityEngine;

public class UISlider : MonoBehaviour
{
    private float mValue;

    public float value
    {
        get { return mValue; }
        set { mValue = Mathf.Clamp01(value); }
    }
}
