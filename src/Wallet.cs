using CyroNor;
using CyroNor.TunerLife;

/// <summary>The wallet: made ready at login, opened by WalletShow, converts EU to RU.</summary>
public class Wallet : GameEvent
{
    public const string PREFAB_PATH = "UI/_Panels/Wallet";

    private bool mReady;

    public void Init()
    {
        mReady = true;
    }

    public override void OnGameEvent(ClientEvent eName, params object[] args)
    {
        if (eName == ClientEvent.WalletShow && mReady)
            UIDialogWindow.Show(PREFAB_PATH, true);
    }

    public static void Convert(int amountEU)
    {
        ExpandoObject data = new ExpandoObject();
        data["amountEU"] = amountEU;
        Global.Server.Request("bank.convert", data);
    }
}
