/// <summary>The sound option opened by RadioShow and SoundOptionShow: turns MainApp.sound off and on.</summary>
public class UISoundOption : GameEvent
{
    public UIPanel panel;
    public UIToggle toggle;

    void Start()
    {
        panel.gameObject.SetActive(false);
    }

    public override void OnGameEvent(ClientEvent eName, params object[] args)
    {
        // RadioShow and SoundOptionShow open the same panel.
        if (eName != ClientEvent.SoundOptionShow && eName != ClientEvent.RadioShow)
            return;
        // The toggle is read from MainApp.sound on each open, so a change made elsewhere shows up.
        toggle.value = MainApp.sound;
        panel.gameObject.SetActive(true);
    }

    public void Toggle()
    {
        // Flips the setting and writes it back so the toggle and MainApp.sound stay equal.
        MainApp.sound = !MainApp.sound;
        toggle.value = MainApp.sound;
    }

    public void Close()
    {
        panel.gameObject.SetActive(false);
    }
}
