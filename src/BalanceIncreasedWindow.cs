using CyroNor.Utils;

/// <summary>Tells the player the new amounts after a conversion.</summary>
public class BalanceIncreasedWindow
{
    public static void Show(int moneyRU, int moneyEU)
    {
        UIMessageWindow.Show("BALANCE_INCREASED_HEADER", LocaleManager.GetString("BALANCE_INCREASED_TEXT").Replace("%rur%", TextUtil.GetRUR(moneyRU)).Replace("%eur%", TextUtil.GetEUR(moneyEU)));
    }
}
