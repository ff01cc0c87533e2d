using System;
using CyroNor;
using CyroNor.Utils;

/// <summary>Tells the player that a quest is completed, with its reward.</summary>
public class QuestCompleteWindow
{
    public static void Show(ExpandoObject data)
    {
        UIMessageWindow.Show("QUEST_COMPLETE_HEADER", LocaleManager.GetString("QUEST_COMPLETE_TEXT").Replace("%quest%", Convert.ToString(data["name"])).Replace("%value%", TextUtil.GetRUR(Convert.ToInt32(data["moneyRU"]))));
    }
}
