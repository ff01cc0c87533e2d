/// <summary>
/// Styling modes a screen can be in: paints, disks, vinyls.
/// </summary>
public enum StylingState
{
    Paints,
    Disks,
    Vinyls,
}
