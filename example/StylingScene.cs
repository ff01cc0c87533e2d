/*
 * Builds the styling scene in code under an inactive UI Root. RootStyling gets the app prefab and
 * the root. UIStyling gets a fading panel with a scrolled item grid and three localized headings,
 * plus one item template for the grid.
 */
using UnityEngine;

namespace Example
{
    /// <summary>The styling scene: the paint and disk carousel with its dialog.</summary>
    public static class StylingScene
    {
        /// <summary>
        /// Host.Start sets this to the app object it builds and registers as App, and Build hands
        /// it to RootStyling.
        /// </summary>
        public static GameObject AppPrefab;

        public static void Build()
        {
            GameObject root = new GameObject("UI Root");
            root.SetActive(false);
            Transform ui = root.transform;
            RootStyling rootStyling = Host.Add<RootStyling>("RootStyling", ui);
            rootStyling.application = AppPrefab;
            rootStyling.rootGUI = ui;

            UIStyling styling = Host.Add<UIStyling>("Styling", ui);
            styling.panel = MainScene.TweenedPanel("Panel", styling.transform);
            Transform scroll = Host.Add<SpringPanel>("Scroll", styling.panel.transform).transform;
            styling.rootItems = Host.Add<UIGrid>("Items", scroll).transform;
            styling.buttonVinyls = Host.Add<UIButton>("Vinyls", styling.panel.transform);
            foreach (string key in new[] { "STYLING_PAINTS", "STYLING_DISKS", "STYLING_VINYLS" })
                Host.Add<UILabel>(key, styling.panel.transform).gameObject.AddComponent<LocaleLabel>().text = key;

            UIStylingItem item = styling.prefItem = Host.Add<UIStylingItem>("Item", styling.transform);
            item.gameObject.AddComponent<UIWidget>();
            item.scale = Host.Add<Transform>("Scale", item.transform);
            item.labelName = Host.Add<UILabel>("Name", item.scale);
            item.labelPrice = Host.Add<UILabel>("Price", item.scale);
            item.texture = Host.Add<UITexture>("Icon", item.scale);
            item.button = Host.Add<UIButton>("Buy", item.scale);
            // The item root and its Buy button each get a UIWidget alongside their other
            // components.
            item.button.gameObject.AddComponent<UIWidget>();
            item.bought = new GameObject("Bought");
            item.bought.transform.SetParent(item.scale);

            Host.Add<UIStylingWindow>("StylingWindow", ui);
            root.SetActive(true);
        }
    }
}
