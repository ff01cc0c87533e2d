using UnityEngine;

namespace Example
{
    /// <summary>The garage scene: the app (once), the top panel and the message window.</summary>
    public static class MainScene
    {
        public static void Build()
        {
            if (Object.FindObjectOfType<MainApp>() == null)
                Host.App().SetActive(true);

            GameObject root = new GameObject("UI Root");
            root.SetActive(false);
            Transform ui = root.transform;
            Host.Add<GarageScene>("Garage", ui);

            UITopPanelLeft top = Host.Add<UITopPanelLeft>("TopPanelLeft", ui);
            top.panel = top.gameObject.AddComponent<UIPanel>();
            top.avatar = Host.Add<UITexture>("Avatar", top.transform);
            top.labelCarName = Host.Add<UILabel>("CarName", top.transform);
            top.labelLevel = Host.Add<UILabel>("Level", top.transform);
            top.labelReputation = Host.Add<UILabel>("Reputation", top.transform);
            top.barReputation = Host.Add<UISlider>("ReputationBar", top.transform);
            top.labelEnergy = Host.Add<UILabel>("Energy", top.transform);
            top.barEnergy = Host.Add<UISlider>("EnergyBar", top.transform);
            top.labelMoneyRUR = Host.Add<UILabel>("MoneyRUR", top.transform);
            top.pivotRUR = top.labelMoneyRUR.transform;
            top.labelMoneyEUR = Host.Add<UILabel>("MoneyEUR", top.transform);
            top.pivotEUR = top.labelMoneyEUR.transform;

            UIMessageWindow message = Host.Add<UIMessageWindow>("MessageWindow", ui);
            message.panel = Host.Add<UIPanel>("Panel", message.transform);
            message.labelTitle = Host.Add<UILabel>("Title", message.panel.transform);
            message.labelText = Host.Add<UILabel>("Text", message.panel.transform);

            root.SetActive(true);
        }
    }
}
