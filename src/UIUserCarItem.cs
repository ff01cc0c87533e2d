using UnityEngine;

/// <summary>One of a friend's cars in the list.</summary>
public class UIUserCarItem : MonoBehaviour
{
    public UILabel labelName;
    public UILabel labelPower;
    public UIToggle toggle;

    public void SetData(DC_CarData car)
    {
        labelName.text = car.name;
        labelPower.text = TextUtil.GetEnginePower(car);
    }
}
