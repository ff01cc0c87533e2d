/*
 * Handles BubbleShow events that carry an int amount and a Transform, and shows the amount at that
 * position.
 */
using UnityEngine;

public class UIBubbles : GameEvent {
  public UIBubbleItem positive;
  public UIBubbleItem negative;

  public override void OnGameEvent (ClientEvent eName, params object[] args)
  {
    switch(eName)
    {
      case ClientEvent.BubbleShow :
        int value = (int)args[0];
        Transform pivot = (Transform)args[1];

        // Zero goes to the negative bubble and shows as "0".
        if(value > 0)
        {
          positive.transform.position = pivot.position;
          positive.Show("+"+value);
        }
        else
        {
          negative.transform.position = pivot.position;
          negative.Show(value.ToString());
        }
        break;
    }
  }
}
