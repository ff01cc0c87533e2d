using CyroNor.Utils;

/// <summary>Tells the player that the energy is used up.</summary>
public class NotEnoughEnergyWindow
{
    public static void Show()
    {
        UIMessageWindow.Show("SYSTEM_MESSAGE_HEADER", LocaleManager.GetString("NOT_ENOUGH_ENERGY"));
    }
}
