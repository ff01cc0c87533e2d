// Stand-in for the UI kit's UITexture: a widget showing a texture, or part of it (uvRect).
using UnityEngine;

public class UITexture : UIWidget
{
    public Texture mainTexture;
    public Rect uvRect = new Rect(0, 0, 1, 1);
}
