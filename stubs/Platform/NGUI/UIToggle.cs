// Stand-in for the UI kit's UIToggle: a check box whose state starts from startsActive.
using UnityEngine;

public class UIToggle : MonoBehaviour
{
    public bool startsActive;
    public bool value;

    void Start()
    {
        value = startsActive;
    }
}
