// Stand-in for the UI kit's UILabel: a widget showing text.
public class UILabel : UIWidget
{
    public string text = string.Empty;
}
