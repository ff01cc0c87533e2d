/// <summary>Sets the garage scene that SceneSet asks for and tells the screens with SceneSetted.</summary>
public class GarageScene : GameEvent
{
    public static GarageSceneType current = GarageSceneType.Main;

    public override void OnGameEvent(ClientEvent eName, params object[] args)
    {
        if (eName != ClientEvent.SceneSet)
            return;
        current = (GarageSceneType)args[0];
        GameEventDispatcher.GameEvent(ClientEvent.SceneSetted, current);
    }
}
