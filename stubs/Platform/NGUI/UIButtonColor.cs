// Stand-in for the UI kit's UIButtonColor: a control's visual state.
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
    public enum State
    {
        Normal,
        Hover,
        Pressed,
        Disabled,
    }

    public State state = State.Normal;

    public virtual void SetState(State state, bool instant)
    {
        this.state = state;
    }
}
