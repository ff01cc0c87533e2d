/*
 * Builds the garage scene's hierarchy in code. Build creates the app if none exists, then adds
 * each screen's component under an inactive UI Root, points its reference fields at freshly made
 * child objects, and activates the root last. Host.App calls Dialog and MessageWindow, so each app
 * object carries its own dialog and message window. Host.Start calls Magazine and Wallet, which
 * register their objects under the paths the game loads prefabs from. TweenedPanel, Bubble and
 * ChatItem build the parts made more than once; the styling scene also uses TweenedPanel.
 */
using UnityEngine;

namespace Example
{
    /// <summary>The garage scene: the app (once) and the garage's screens.</summary>
    public static class MainScene
    {
        public static void Build()
        {
            // The check is by component type rather than by name, so loading Main again while a
            // MainApp object already exists adds no second app. Host.App returns the new app
            // inactive, and it is switched on only here.
            if (Object.FindObjectOfType<MainApp>() == null)
                Host.App().SetActive(true);

            // The root is built inactive and switched on only at the end, once every field below
            // is assigned, so nothing in the hierarchy becomes active while its references are
            // still unset.
            GameObject root = new GameObject("UI Root");
            root.SetActive(false);
            Transform ui = root.transform;
            Host.Add<GarageScene>("Garage", ui);

            UITopPanelLeft top = Host.Add<UITopPanelLeft>("TopPanelLeft", ui);
            // The panel goes on the TopPanelLeft object itself rather than on a child, unlike most
            // screens below.
            top.panel = top.gameObject.AddComponent<UIPanel>();
            top.avatar = Host.Add<UITexture>("Avatar", top.transform);
            top.labelCarName = Host.Add<UILabel>("CarName", top.transform);
            top.labelLevel = Host.Add<UILabel>("Level", top.transform);
            top.labelReputation = Host.Add<UILabel>("Reputation", top.transform);
            top.barReputation = Host.Add<UISlider>("ReputationBar", top.transform);
            top.labelEnergy = Host.Add<UILabel>("Energy", top.transform);
            top.barEnergy = Host.Add<UISlider>("EnergyBar", top.transform);
            top.labelMoneyRUR = Host.Add<UILabel>("MoneyRUR", top.transform);
            // Each money pivot is the label's own transform, so moving or scaling a pivot moves or
            // scales its label.
            top.pivotRUR = top.labelMoneyRUR.transform;
            top.labelMoneyEUR = Host.Add<UILabel>("MoneyEUR", top.transform);
            top.pivotEUR = top.labelMoneyEUR.transform;

            UIBubbles bubbles = Host.Add<UIBubbles>("Bubbles", ui);
            // The two bubble templates come from Bubble and differ only in their names.
            bubbles.positive = Bubble("BubblePositive", bubbles.transform);
            bubbles.negative = Bubble("BubbleNegative", bubbles.transform);

            UITopPanelRight right = Host.Add<UITopPanelRight>("TopPanelRight", ui);
            right.buttonTournament = Host.Add<UIButton>("ButtonTournament", right.transform).gameObject;
            right.buttonVideoAds = Host.Add<UIButton>("ButtonVideoAds", right.transform).gameObject;

            UIDailyBonus daily = Host.Add<UIDailyBonus>("DailyBonus", ui);
            // The daily bonus panel gets the 0.2 s alpha tween from TweenedPanel plus a 0.2 s
            // scale tween on the same object, so both last equally long.
            daily.panel = TweenedPanel("Panel", daily.transform);
            daily.panel.gameObject.AddComponent<TweenScale>().duration = 0.2f;
            daily.labelMessage = Host.Add<UILabel>("Message", daily.panel.transform);
            daily.labelBonus = Host.Add<UILabel>("Bonus", daily.panel.transform);
            daily.days = new System.Collections.Generic.List<UIDailyBonusItem>();
            // Days are numbered from 1, so dayID matches the Day1 to Day5 names and is one more
            // than the list index; for example, the third item has index 2 and dayID 3.
            for (int day = 1; day <= 5; day++)
            {
                UIDailyBonusItem item = Host.Add<UIDailyBonusItem>("Day" + day, daily.panel.transform);
                item.dayID = day;
                daily.days.Add(item);
            }

            UIGear gear = Host.Add<UIGear>("Gear", ui);
            // There are five sliders, and the name uses i + 1, so the slider at index 0 is Gear1
            // and the one at index 4 is Gear5.
            gear.sliders = new UISlider[5];
            for (int i = 0; i < gear.sliders.Length; i++)
                gear.sliders[i] = Host.Add<UISlider>("Gear" + (i + 1), gear.transform);
            // buttonContainer holds the button's GameObject, not the UIButton component.
            gear.buttonContainer = Host.Add<UIButton>("GearButtons", gear.transform).gameObject;

            UIECU ecu = Host.Add<UIECU>("ECU", ui);
            ecu.buttonApply = Host.Add<UIButton>("Apply", ecu.transform);
            ecu.bar1 = Host.Add<UISprite>("Bar1", ecu.transform);
            ecu.bar2 = Host.Add<UISprite>("Bar2", ecu.transform);
            ecu.labelPrice = Host.Add<UILabel>("Price", ecu.transform);
            ecu.rootSaleIcon = Host.Add<Transform>("SaleIcon", ecu.transform);

            UIPartsShop parts = Host.Add<UIPartsShop>("Parts", ui);
            parts.rootList = Host.Add<UIGrid>("List", parts.transform).transform;
            // The shop's single item template is built once here as a child of Parts, beside the
            // List grid whose transform is rootList.
            UIPartsShopItem part = parts.itemTemplate = Host.Add<UIPartsShopItem>("Part", parts.transform);
            part.labelName = Host.Add<UILabel>("Name", part.transform);
            part.labelPrice = Host.Add<UILabel>("Price", part.transform);
            part.labelPower = Host.Add<UILabel>("Power", part.transform);
            part.labelExp = Host.Add<UILabel>("Exp", part.transform);
            part.texture = Host.Add<UITexture>("Icon", part.transform);
            part.button = Host.Add<UIButton>("Button", part.transform);
            // Installing, Installed and Points are plain GameObjects parented by hand, because
            // Host.Add always adds a component type and these fields hold bare GameObjects.
            part.upgrade = new GameObject("Installing");
            part.upgrade.transform.SetParent(part.transform);
            part.installedIcon = new GameObject("Installed");
            part.installedIcon.transform.SetParent(part.transform);
            part.points = new GameObject("Points");
            part.points.transform.SetParent(part.transform);
            part.lightPoints = new System.Collections.Generic.List<GameObject>();
            // Three light points, Point0 to Point2, sit under Points in the same order as in
            // lightPoints.
            for (int i = 0; i < 3; i++)
            {
                GameObject point = new GameObject("Point" + i);
                point.transform.SetParent(part.points.transform);
                part.lightPoints.Add(point);
            }
            part.rootSaleIcon = Host.Add<Transform>("SaleIcon", part.transform);

            UISoundOption sound = Host.Add<UISoundOption>("SoundOption", ui);
            sound.panel = Host.Add<UIPanel>("Panel", sound.transform);
            // The sound toggle is a child of the option's panel, not of the option object.
            sound.toggle = Host.Add<UIToggle>("Sound", sound.panel.transform);

            UIChat chat = Host.Add<UIChat>("Chat", ui);
            chat.panel = TweenedPanel("Panel", chat.transform);
            // The chat panel gets the fading tween from TweenedPanel and also carries an
            // AudioSource on the same object.
            chat.panel.gameObject.AddComponent<AudioSource>();
            // The four message templates are built alike by ChatItem and differ only in name.
            chat.itemBoy = ChatItem("ItemBoy", chat.transform);
            chat.itemGirl = ChatItem("ItemGirl", chat.transform);
            chat.itemKing = ChatItem("ItemKing", chat.transform);
            chat.itemModer = ChatItem("ItemModer", chat.transform);
            chat.messagesScrollView = Host.Add<UIScrollView>("Messages", chat.panel.transform);
            UIGrid list = Host.Add<UIGrid>("List", chat.messagesScrollView.transform);
            // A cell width of 0 with a cell height of 60 lays the messages out as one column of
            // rows 60 units apart. Clearing sorted stops the grid from reordering the rows.
            list.cellWidth = 0;
            list.cellHeight = 60;
            list.sorted = false;
            chat.rootList = list.transform;
            chat.input = Host.Add<UIInput>("Input", chat.panel.transform);
            // The input's label is a child of the input object itself.
            chat.labelInput = Host.Add<UILabel>("InputText", chat.input.transform);
            chat.labelMute = Host.Add<UILabel>("MuteNote", chat.panel.transform);
            chat.chatSlider = Host.Add<UISlider>("Slider", chat.panel.transform);

            UIChatMuteWindow mute = Host.Add<UIChatMuteWindow>("MuteWindow", ui);
            mute.panel = Host.Add<UIPanel>("Panel", mute.transform);
            mute.labelName = Host.Add<UILabel>("Name", mute.panel.transform);
            mute.reason = Host.Add<UIInput>("Reason", mute.panel.transform);

            UIUserPopUp popUp = Host.Add<UIUserPopUp>("PopUp", ui);
            popUp.panel = Host.Add<UIPanel>("Panel", popUp.transform);
            popUp.labelName = Host.Add<UILabel>("Name", popUp.panel.transform);
            popUp.labelLevel = Host.Add<UILabel>("Level", popUp.panel.transform);
            popUp.avatar = Host.Add<UITexture>("Avatar", popUp.panel.transform);

            LA.Friends.UIFriendsList friends = Host.Add<LA.Friends.UIFriendsList>("Friends", ui);
            friends.rootList = Host.Add<UIGrid>("List", friends.transform).transform;
            friends.slotTemplate = Host.Add<FriendListPoolItem>("Slot", friends.transform);
            UIButtonFriend friend = friends.buttonFriendPrototype = Host.Add<UIButtonFriend>("ButtonFriend", friends.transform);
            friend.avatar = Host.Add<UITexture>("Avatar", friend.transform);
            friend.labelName = Host.Add<UILabel>("Name", friend.transform);
            friend.labelLevel = Host.Add<UILabel>("Level", friend.transform);
            friend.online = Host.Add<UISprite>("Online", friend.transform).gameObject;
            friend.preloader = Host.Add<UISprite>("Preloader", friend.transform).gameObject;
            // The friend button's background sprite sits on the button object, while its other
            // widgets are children.
            friend.background = friend.gameObject.AddComponent<UISprite>();
            UIButtonFriendAdd invite = friends.buttonInvitePrototype = Host.Add<UIButtonFriendAdd>("ButtonInvite", friends.transform);
            invite.label = Host.Add<UILabel>("Label", invite.transform);
            // As with the friend button, the invite button's background sprite sits on the button
            // object itself.
            invite.backgroundSprite = invite.gameObject.AddComponent<UISprite>();

            UIFriendGarage garage = Host.Add<UIFriendGarage>("FriendGarage", ui);
            garage.panel = Host.Add<UIPanel>("Panel", garage.transform);
            garage.labelName = Host.Add<UILabel>("Name", garage.panel.transform);

            UIFriendCarsWindow cars = Host.Add<UIFriendCarsWindow>("FriendCars", ui);
            cars.panel = Host.Add<UIPanel>("Panel", cars.transform);
            // Only the end point of the friend cars panel's position tween, (0, 300), is set here.
            cars.panel.gameObject.AddComponent<TweenPosition>().to = new Vector3(0, 300);
            cars.rootList = Host.Add<UIGrid>("List", cars.panel.transform).transform;
            cars.itemCar = Host.Add<UIUserCarItem>("Car", cars.transform);
            cars.itemCar.labelName = Host.Add<UILabel>("Name", cars.itemCar.transform);
            cars.itemCar.labelPower = Host.Add<UILabel>("Power", cars.itemCar.transform);
            // The car item's toggle sits on the item object itself.
            cars.itemCar.toggle = cars.itemCar.gameObject.AddComponent<UIToggle>();

            UIFaderClose fader = Host.Add<UIFaderClose>("Fader", ui);
            fader.panel = TweenedPanel("Panel", fader.transform);
            // When the fader panel's alpha tween finishes, it calls fader.PanelOff.
            fader.panel.GetComponent<TweenAlpha>().onFinished = fader.PanelOff;
            fader.sprite = Host.Add<UISprite>("Dim", fader.panel.transform);
            // The panel is switched off after its tween is wired, so the fader starts with no
            // dimming shown.
            fader.panel.gameObject.SetActive(false);

            // These four objects get no field assignments; they are only added under the root.
            Host.Add<UIComebackWindow>("Comeback", ui);
            Host.Add<UITexture>("Loader", ui).gameObject.AddComponent<SpriteAnimator>();
            Host.Add<DeactivateNotInEditor>("DebugPanel", ui);
            Host.Add<Reporter>("Reporter", ui).gameObject.AddComponent<ReporterGUI>();

            // Activating the root is the last step, after every screen's references are assigned.
            root.SetActive(true);
        }

        /// <summary>The dialog for WindowDialogShow.</summary>
        public static void Dialog(Transform ui)
        {
            // Host.App calls this with an app's transform, so the dialog lives under the app
            // object rather than under a scene's UI Root.
            UIDialog dialog = Host.Add<UIDialog>("Dialog", ui);
            dialog.panel = Host.Add<UIPanel>("Panel", dialog.transform);
            dialog.labelTitle = Host.Add<UILabel>("Title", dialog.panel.transform);
            dialog.labelText = Host.Add<UILabel>("Text", dialog.panel.transform);
            dialog.labelPrice = Host.Add<UILabel>("Price", dialog.panel.transform);
            dialog.icon = Host.Add<UITexture>("Icon", dialog.panel.transform);
            dialog.labelYes = Host.Add<UILabel>("Yes", dialog.panel.transform);
            dialog.labelNo = Host.Add<UILabel>("No", dialog.panel.transform);
        }

        /// <summary>The message window for WindowMessageShow.</summary>
        public static void MessageWindow(Transform ui)
        {
            // Like Dialog, the message window is built under the app object, so it does not depend
            // on any scene's root.
            UIMessageWindow message = Host.Add<UIMessageWindow>("MessageWindow", ui);
            message.panel = Host.Add<UIPanel>("Panel", message.transform);
            message.labelTitle = Host.Add<UILabel>("Title", message.panel.transform);
            message.labelText = Host.Add<UILabel>("Text", message.panel.transform);
        }

        /// <summary>A panel that fades in and out in 0.2 s.</summary>
        public static UIPanel TweenedPanel(string name, Transform parent)
        {
            UIPanel panel = Host.Add<UIPanel>(name, parent);
            // The TweenAlpha sits on the panel's own object, so callers such as the fader can
            // reach it with GetComponent on the returned panel.
            panel.gameObject.AddComponent<TweenAlpha>().duration = 0.2f;
            return panel;
        }

        private static UIBubbleItem Bubble(string name, Transform parent)
        {
            UIBubbleItem bubble = Host.Add<UIBubbleItem>(name, parent);
            bubble.labelValue = Host.Add<UILabel>("Value", bubble.transform);
            // A bubble fades over 1 s, five times slower than a TweenedPanel.
            bubble.gameObject.AddComponent<TweenAlpha>().duration = 1f;
            return bubble;
        }

        private static UIChatMessageItem ChatItem(string name, Transform parent)
        {
            UIChatMessageItem item = Host.Add<UIChatMessageItem>(name, parent);
            item.avatar = Host.Add<UITexture>("Avatar", item.transform);
            item.labelName = Host.Add<UILabel>("Name", item.transform);
            item.labelMessage = Host.Add<UILabel>("Message", item.transform);
            // The message label is set to a fixed width of 200, while the name label keeps its
            // default.
            item.labelMessage.width = 200;
            item.bubble = Host.Add<UISprite>("Bubble", item.transform);
            item.buttonMute = Host.Add<UIButton>("Mute", item.transform);
            item.spriteMute = Host.Add<UISprite>("Muted", item.transform);
            return item;
        }

        /// <summary>The photo magazine's prefab: today's cover with the share button.</summary>
        public static GameObject Magazine()
        {
            GameObject magazine = new GameObject("Magazine");
            // The object is registered as soon as it exists, and the rest of the method fills in
            // that same object.
            UnityEngine.Resources.Register(CyroNor.PhotoMagazineWindow.PREFAB_PATH, magazine);
            CyroNor.PhotoMagazineWindow window = magazine.AddComponent<CyroNor.PhotoMagazineWindow>();
            window.content = Host.Add<CyroNor.PhotoMagazineContent>("Content", magazine.transform);
            // The content's UIWidget is sized to 640 by 480.
            window.content.GetComponent<UIWidget>().width = 640;
            window.content.GetComponent<UIWidget>().height = 480;
            // The day, month and year labels are children of the content, not of the window.
            Host.Add<UILabelDay>("Day", window.content.transform);
            Host.Add<UILabelMonth>("Month", window.content.transform);
            Host.Add<UILabelYear>("Year", window.content.transform);
            return magazine;
        }

        /// <summary>The wallet's window prefab.</summary>
        public static GameObject Wallet()
        {
            GameObject wallet = new GameObject("Wallet");
            // The global:: prefix is needed because, inside MainScene, the bare name Wallet would
            // mean this method rather than the Wallet type.
            UnityEngine.Resources.Register(global::Wallet.PREFAB_PATH, wallet);
            wallet.AddComponent<UIDialogWindow>();
            // The UIDialogWindow and the UIWalletWindow share the wallet object, and amount is the
            // Amount input on a child.
            wallet.AddComponent<UIWalletWindow>().amount = Host.Add<UIInput>("Amount", wallet.transform);
            return wallet;
        }
    }
}
