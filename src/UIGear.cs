/*
 * Shows the transmission coefficients of the player, or of a friend being viewed, on sliders, and
 * sends edited values back. Slider i stands for coefficient i+1. Index 0 is skipped on read and
 * sent back as a fixed 1.0. Values are clamped to 0.9–1.1 and mapped linearly onto the slider's
 * 0–1 range. Select opens a confirm dialog: Yes sends the request, and No reloads the stored
 * values into the sliders.
 */
using UnityEngine;
using System.Collections.Generic;
using CyroNor.Utils;
using CyroNor.TunerLife;
using CyroNor.Analytics;

public class UIGear : GameEvent
{
    public Texture dialogIcon;
    public UISlider[] sliders;
    public GameObject buttonContainer;

    DC_CarData car;

    const float MIN_VALUE = 0.9f;
    const float MAX_VALUE = 1.1f;


    public override void OnGameEvent(ClientEvent eName, params object[] args)
    {
        switch(eName)
        {
            case ClientEvent.PlayerDataChanged :
                UpdateGear();
                break;
        }
    }

    public void UpdateGear()
    {
        DC_User playerData = ( Player.curFriend != null ) ? Player.curFriend : Player.GetUser();
        bool editable = (Player.curFriend == null);

        List<float> coefs = playerData.userInfo.carTransmissionCoefs;
	
        for(int i = 0; i < sliders.Length; ++i)
        {
            int gearIndex = i + 1;
            // A slider is hidden when its gear is missing from the list or its coefficient is zero
            // or less.
            if(gearIndex < coefs.Count && coefs[gearIndex] > 0.0f)
            {
                sliders[i].value = GearToSlider(coefs[gearIndex]);
                sliders[i].gameObject.SetActive(true);
            }
            else
            {
                sliders[i].gameObject.SetActive(false);
            }
            // A friend's values are shown but cannot be edited.
            sliders[i].enabled = editable;           
        }

        if(buttonContainer != null)
            buttonContainer.SetActive(editable);
    }

    public void Select()
    {
        DC_DialogData data = new DC_DialogData();
        data.title = LocaleManager.GetString("SET_MAX_SPEED_WIN_HEADER");
        data.text  = LocaleManager.GetString("SET_MAX_SPEED_WIN_TEXT");
        data.price = LocaleManager.GetString("SET_MAX_SPEED_WIN_PRICE");

        data.icon = dialogIcon;
        data.iconBorder = false;

        data.textYes = LocaleManager.GetString("BTN_MSG_WINDOW_APPLY");
        data.textNo  = LocaleManager.GetString("BTN_MSG_WINDOW_CANCEL");

        data.callBackYes = SetTransmissions;
        data.callBackNo = ResetSpeed;

        GameEventDispatcher.GameEvent(ClientEvent.WindowDialogShow,data);
    }

    void SetTransmissions()
    {
        List<float> coefs = new List<float>(sliders.Length + 1);

        coefs.Add(1.0f);
        for(int i = 0; i < sliders.Length; ++i)
        {
            // Only visible sliders are sent, so the array length is the number of active gears
            // plus one.
            if(sliders[i].gameObject.activeSelf)
            {
                coefs.Add(SliderToGear(sliders[i].value));
            }
        }

        Request.SetTransmissions(coefs.ToArray());
        GATracker.TrackEvent("Common", "Transmission change", null, 0);
    }
	
    void ResetSpeed()
    {
        UpdateGear();
    }

    float GearToSlider(float value)
    {
        if(value < MIN_VALUE)
            value = MIN_VALUE;
        else if(value > MAX_VALUE)
            value = MAX_VALUE;

        // E.g. 1.05 gives (1.05-0.9)/0.2 = 0.75; values outside the range end at 0 or 1.
        return (value - MIN_VALUE) / (MAX_VALUE - MIN_VALUE);
    }

    float SliderToGear(float slider_value)
    {
        // The inverse of GearToSlider: 0.75 gives 0.9 + 0.75*0.2 = 1.05.
        return MIN_VALUE + slider_value * (MAX_VALUE - MIN_VALUE);
    }
}
