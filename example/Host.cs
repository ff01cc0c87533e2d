using UnityEngine;
using UnityEngine.SceneManagement;
using CyroNor.Social;
using Services;

namespace Example
{
    /// <summary>Plays the engine's part: starts the servers on loopback and registers the scenes and prefabs.</summary>
    public static class Host
    {
        public static GameServer Game;
        public static ResourceServer Resources;
        public static int GamePort;

        /// <summary>Starts a game server, or with gamePort joins the one running there as player networkid.</summary>
        public static void Start(int gamePort = 0, string networkid = null)
        {
            Game = null;
            if (gamePort == 0)
            {
                Game = new GameServer();
                Game.Start(0);
                gamePort = Game.Port;
            }
            GamePort = gamePort;
            Resources = new ResourceServer();
            Resources.Start(0);
            if (Game != null)
                Game.PhotoAddress = Resources.Address;
            SocialNetwork.Provider = new StandInSocialNetwork(Game != null ? Game.World : GameServer.ReadWorld(), Resources.Address, networkid);
            SceneManager.Register("Main", MainScene.Build);
            MainScene.Wallet();
            MainScene.Magazine();
            SceneManager.Register("Styling", StylingScene.Build);
            SceneManager.Register("Race", RaceScene.Build);
            StylingScene.AppPrefab = App();
            UnityEngine.Resources.Register("App", StylingScene.AppPrefab);
            StylingScene.AppPrefab.SetActive(true);
        }

        public static void Stop()
        {
            Engine.Clear();
            if (Game != null)
                Game.Stop();
            Resources.Stop();
        }

        /// <summary>Adds a new object with the component T under parent.</summary>
        public static T Add<T>(string name, Transform parent) where T : Component
        {
            GameObject go = new GameObject(name);
            if (parent != null)
                go.transform.SetParent(parent);
            return go.AddComponent<T>();
        }

        /// <summary>The app object carrying MainApp, set to the servers' addresses, with the dialog and message windows that every scene uses.</summary>
        public static GameObject App()
        {
            GameObject app = new GameObject("App");
            app.SetActive(false);
            MainApp main = app.AddComponent<MainApp>();
            main.serverHost = "127.0.0.1";
            main.serverPort = GamePort;
            main.resourceServerAddress = Resources.Address;
            main.clientServerAddress = Resources.Address;
            main.uploadServerAddress = Resources.Address;
            main.locale = "en";
            MainScene.Dialog(app.transform);
            MainScene.MessageWindow(app.transform);
            return app;
        }
    }
}
