// Stand-in for the UI kit's UIInput: the text typed into a field.
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public string value = string.Empty;
}
