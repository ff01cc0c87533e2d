// Stand-in for the UI kit's UIWidget: a drawn element with alpha and size.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public float alpha = 1f;
    public int width = 100;
    public int height = 100;
}
