/*
 * Fills the panel from the DC_DialogData of a WindowDialogShow event and shows it. Yes and No both
 * hide the panel, then run the matching callback from that data if one was given.
 */
using UnityEngine;

/// <summary>The dialog for WindowDialogShow: Yes runs callBackYes, No runs callBackNo, both close it.</summary>
public class UIDialog : GameEvent
{
    public UIPanel panel;
    public UILabel labelTitle;
    public UILabel labelText;
    public UILabel labelPrice;
    public UITexture icon;
    public UILabel labelYes;
    public UILabel labelNo;

    private DC_DialogData mData;

    void Start()
    {
        if (mData == null)
            panel.gameObject.SetActive(false);
    }

    public override void OnGameEvent(ClientEvent eName, params object[] args)
    {
        if (eName != ClientEvent.WindowDialogShow)
            return;
        mData = (DC_DialogData)args[0];
        labelTitle.text = mData.title;
        labelText.text = mData.text;
        labelPrice.text = mData.price;
        icon.mainTexture = mData.icon;
        labelYes.text = mData.textYes;
        labelNo.text = mData.textNo;
        panel.gameObject.SetActive(true);
    }

    public void Yes()
    {
        Close(mData.callBackYes);
    }

    public void No()
    {
        Close(mData.callBackNo);
    }

    /// <summary>
    /// The panel is hidden before the callback runs, so a callback that raises WindowDialogShow
    /// again leaves the new dialog open rather than closing it.
    /// </summary>
    private void Close(System.Action callBack)
    {
        panel.gameObject.SetActive(false);
        if (callBack != null)
            callBack();
    }
}
