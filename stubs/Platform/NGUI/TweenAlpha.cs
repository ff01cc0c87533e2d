// Stand-in for the UI kit's TweenAlpha: fades the panel or widget on its object.
public class TweenAlpha : UITweener
{
    public float from = 0f;
    public float to = 1f;

    protected override void OnUpdate(float factor)
    {
        float alpha = from + (to - from) * factor;
        UIPanel panel = GetComponent<UIPanel>();
        if (panel != null)
            panel.alpha = alpha;
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null)
            widget.alpha = alpha;
    }
}
