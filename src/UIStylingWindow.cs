/*
 * Turns a StylingDialogShow event that carries a DC_ShopPart into dialog data and raises
 * WindowDialogShow with it. Pressing Yes buys the part through Request.ShopBuy.
 */
using CyroNor.Utils;

/// <summary>The styling dialog: shows the chosen paint or disk with its price and buys it.</summary>
public class UIStylingWindow : GameEvent
{
    public static StylingState state;

    public override void OnGameEvent(ClientEvent eName, params object[] args)
    {
        if (eName != ClientEvent.StylingDialogShow)
            return;
        DC_ShopPart part = (DC_ShopPart)args[0];
        DC_DialogData data = new DC_DialogData();
        data.title = part.name;
        // state is static and set outside this class; any value other than Paints gives the disk
        // text.
        data.text = LocaleManager.GetString(state == StylingState.Paints ? "STYLING_BUY_PAINT" : "STYLING_BUY_DISK");
        data.price = TextUtil.GetPrice(part.attrs);
        data.icon = part.icon;
        data.textYes = LocaleManager.GetString("BTN_MSG_WINDOW_BUY");
        data.textNo = LocaleManager.GetString("BTN_MSG_WINDOW_CANCEL");
        // No callback is set for No, so that button only closes the dialog.
        data.callBackYes = () => Request.ShopBuy(part.itemid);
        GameEventDispatcher.GameEvent(ClientEvent.WindowDialogShow, data);
    }
}
