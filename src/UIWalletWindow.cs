using UnityEngine;

/// <summary>The wallet's window: converts the typed amount of EU to RU.</summary>
public class UIWalletWindow : MonoBehaviour
{
    public UIInput amount;

    public void Convert()
    {
        int eu;
        if (!int.TryParse(amount.value, out eu) || eu <= 0)
            return;
        Wallet.Convert(eu);
        GetComponent<UIDialogWindow>().Hide();
    }
}
