// Stand-in for the UI kit's UIButton: a button that can be made unclickable.
public class UIButton : UIButtonColor
{
    public bool isEnabled
    {
        get { return enabled; }
        set
        {
            enabled = value;
            SetState(value ? State.Normal : State.Disabled, true);
        }
    }
}
