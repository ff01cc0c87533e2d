// Stand-in for the UI kit's UISprite: an atlas sprite, filled partly by fillAmount.
public class UISprite : UIWidget
{
    public float fillAmount = 1f;
}
