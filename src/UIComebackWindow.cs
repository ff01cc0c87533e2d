using CyroNor.Utils;

/// <summary>Welcomes a returning player with the money kept for the return, once the garage is open.</summary>
public class UIComebackWindow : UnityEngine.MonoBehaviour
{
    public static DC_Return dataReturn;

    void Update()
    {
        if (dataReturn == null || GarageScene.current != GarageSceneType.Main)
            return;
        UIMessageWindow.Show("COMEBACK_HEADER", LocaleManager.GetString("COMEBACK_TEXT").Replace("%days%", dataReturn.days.ToString()).Replace("%rur%", TextUtil.GetRUR(dataReturn.moneyRU)).Replace("%eur%", TextUtil.GetEUR(dataReturn.moneyEU)));
        dataReturn = null;
    }
}
