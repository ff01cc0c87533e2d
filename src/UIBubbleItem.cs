/*
 * Puts a value in its label and restarts each TweenAlpha on this object from its beginning.
 */
using UnityEngine;

public class UIBubbleItem : MonoBehaviour {
  public UILabel labelValue;

  public void Show(string value)
  {
    labelValue.text = value;

    TweenAlpha[] tArr = this.GetComponents<TweenAlpha>();

    foreach(TweenAlpha t in tArr)
    {
      t.PlayForward();
      t.ResetToBeginning();
    }
  }
}
