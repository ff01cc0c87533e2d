using System;
using UnityEngine;

/// <summary>One of a friend's cars in the list.</summary>
public class UIUserCarItem : MonoBehaviour
{
    public UIToggle toggle;

    public void SetData(DC_CarData car)
    {
        throw new NotImplementedException();
    }
}
