/// <summary>
/// Garage screens that GarageScene switches between on SceneSet.
/// </summary>
public enum GarageSceneType
{
    Main,
    Chat,
    Styling,
    Try,
}
