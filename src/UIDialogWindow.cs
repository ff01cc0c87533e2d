using UnityEngine;

/// <summary>A window opened from its prefab; a modal one shows the fader behind it.</summary>
public class UIDialogWindow : MonoBehaviour
{
    private bool mModal;

    public static GameObject Show(string path, bool modal)
    {
        GameObject go = (GameObject)Instantiate(Resources.Load<GameObject>(path));
        UIDialogWindow dialog = go.GetComponent<UIDialogWindow>() ?? go.AddComponent<UIDialogWindow>();
        dialog.mModal = modal;
        if (modal)
            GameEventDispatcher.GameEvent(ClientEvent.FaderShow, false);
        return go;
    }

    public void Hide()
    {
        if (mModal)
            GameEventDispatcher.GameEvent(ClientEvent.FaderHide);
        Destroy(gameObject);
    }
}
