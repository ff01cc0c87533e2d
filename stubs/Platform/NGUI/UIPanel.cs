// Stand-in for the UI kit's UIPanel: the container whose alpha fades all its widgets.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    public float alpha = 1f;
}
