/// <summary>Sets the garage scene that SceneSet asks for and tells the screens with SceneSetted; asks for the player's info when the garage starts again.</summary>
public class GarageScene : GameEvent
{
    public static GarageSceneType current = GarageSceneType.Main;

    void Start()
    {
        // get dynamic info when the garage starts again, e.g. back from a race
        if (Player.UserInfo != null)
            Request.GetUserInfo();
    }

    public override void OnGameEvent(ClientEvent eName, params object[] args)
    {
        if (eName != ClientEvent.SceneSet)
            return;
        current = (GarageSceneType)args[0];
        GameEventDispatcher.GameEvent(ClientEvent.SceneSetted, current);
    }
}
