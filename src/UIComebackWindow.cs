using System;

/// <summary>Welcomes a returning player with the money kept for the return.</summary>
public class UIComebackWindow : GameEvent
{
    public static DC_Return dataReturn;

    public override void OnGameEvent(ClientEvent eName, params object[] args)
    {
        if (eName == ClientEvent.SceneSetted && dataReturn != null)
            throw new NotImplementedException();
    }
}
