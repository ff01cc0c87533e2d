/*
 * Spawns the application prefab and stops if no MainApp exists yet. Otherwise it requests user
 * info, refreshes every LocaleLabel, requests quests and announces that the styling garage scene
 * is set.
 */
using UnityEngine;
using CyroNor;
using CyroNor.TunerLife;

public class RootStyling : MonoBehaviour
{
    public GameObject application;
    public Transform rootGUI;

    void Start()
    {
        if(GameObject.FindObjectOfType<MainApp>() == null) {
            Instantiate(application);
            return;
        }

        // get dynamic info
        Request.GetUserInfo();

        // set texts
        LocaleLabel[] labels = GameObject.FindObjectsOfType<LocaleLabel>();

        foreach(LocaleLabel label in labels)
        {
            label.SetText(false);
        }

        Request.QuestGet();

        GameEventDispatcher.GameEvent(ClientEvent.SceneSetted,GarageSceneType.Styling);
    }
}
