/*
 * Awake copies the inspector settings into AppConfig, creates and connects Global.Server, and adds
 * Response (bound to that server), Player, ShopModule and Wallet to this persistent object before
 * logging in. Login fills Server.dataLogin from the social provider's current user, sends
 * user.login and asks for the player's info.
 */
using UnityEngine;
using CyroNor;
using CyroNor.Social;
using CyroNor.TunerLife;
using CyroNor.TunerLife.Net;

/// <summary>
/// The start: keeps itself across scenes, sets AppConfig from its settings, connects to the game
/// server and logs in as the social network's current user.
/// </summary>
public class MainApp : MonoBehaviour
{
    public static bool sound = true;

    public string serverHost = "127.0.0.1";
    public int serverPort;
    public string resourceServerAddress;
    public string clientServerAddress;
    public string uploadServerAddress;
    public string locale = "en";

    void Awake()
    {
        // The object survives scene loads, so its components and the connection stay alive in
        // every scene.
        DontDestroyOnLoad(gameObject);

        AppConfig.serverHost = serverHost;
        AppConfig.serverPort = serverPort;
        AppConfig.ResourceServerAddress = resourceServerAddress;
        AppConfig.ClientServerAddress = clientServerAddress;
        AppConfig.UploadServerAddress = uploadServerAddress;
        AppConfig.locale = locale;

        Global.Server = new Server();
        Global.Server.Connect(AppConfig.serverHost, AppConfig.serverPort);

        gameObject.AddComponent<Response>().Init(Global.Server);
        gameObject.AddComponent<Player>();
        gameObject.AddComponent<ShopModule>();
        gameObject.AddComponent<Wallet>();

        Login();
    }

    void OnDestroy()
    {
        // Closes the connection when this object is destroyed, such as on quitting.
        if (Global.Server != null)
            Global.Server.Close();
    }

    public void Login()
    {
        SocialUserProfile user = SocialNetwork.Provider.CurrentUser;
        Server.dataLogin["networkid"] = user.id;
        Server.dataLogin["networktype"] = SocialNetwork.NetworkType.ToString();
        Server.dataLogin["name"] = user.name;
        Global.Server.Request("user.login", Server.dataLogin);
        Request.GetUserInfo();
    }
}
