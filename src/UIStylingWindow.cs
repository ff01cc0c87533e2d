using System;

/// <summary>The styling dialog: shows the chosen paint or disk with its price and buys it.</summary>
public class UIStylingWindow : GameEvent
{
    public static StylingState state;

    public override void OnGameEvent(ClientEvent eName, params object[] args)
    {
        if (eName == ClientEvent.StylingDialogShow)
            throw new NotImplementedException();
    }
}
