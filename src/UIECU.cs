/*
 * Shows the current car's engine control unit tuning as two fill bars and a price, and opens
 * confirm dialogs to apply or revert the chip. UpdateECU runs on car or player data changes and
 * caches the car in a field. Chip and Revert do nothing until that has happened at least once.
 * Each dialog's Yes callback sends the buy or reset request.
 */
using UnityEngine;
using CyroNor.Utils;
using CyroNor.TunerLife;

public class UIECU : GameEvent
{
	public UIButton buttonApply;
	public UISprite bar1;
	public UISprite bar2;
	public UILabel labelPrice;
	public Texture dialogIcon;
	
	public Transform rootSaleIcon;
	
	// private
	DC_CarData car;
	
    public override void OnGameEvent (ClientEvent eName, params object[] args)
    {
        switch(eName)
        {
            case ClientEvent.CarCurrentUpdated :
            case ClientEvent.PlayerDataChanged :
                UpdateECU();
                break;
        }
    }
	
	// Update ecu
	public void UpdateECU()
	{
		car = Player.instance.currentCar;
		
		labelPrice.text 			 = LocaleManager.GetString("CPU_CHIP_APPLY_WIN_PRICE");

		// Effective moment is the base plus momentBonus percent of the base; e.g. base 200 and
		// bonus 10 give 200 + 0.01*10*200 = 220.
		float ecuPower 	= car.momentBase + 0.01f*car.momentBonus*car.momentBase;
		
		// Both bars map a moment into the span from momentModel to momentAbsoluteMax; e.g. model
		// 200, absolute max 300 and power 220 give 0.2. bar2 shows where momentMax lies in the
		// same span.
		bar1.fillAmount = (ecuPower-car.momentModel)/(car.momentAbsoluteMax-car.momentModel);
		bar2.fillAmount = (car.momentMax-car.momentModel)/(car.momentAbsoluteMax-car.momentModel);
		
		
		//SALE ECU
		DC_GlobalInfo ecu = Player.instance.calendar.GetInfo("customize.buyMoment");
		// A sale entry in the calendar replaces the localized price text with its own price.
		if( ecu != null )
		{
			rootSaleIcon.gameObject.SetActive(true);
 			TextUtil.SetSaleIcon(true, rootSaleIcon);
			labelPrice.text = TextUtil.GetEUR(ecu.param.price);
		}
		else if( rootSaleIcon != null )
			rootSaleIcon.gameObject.SetActive(false);

		// When a friend's garage is being viewed, the apply button and price are hidden.
		if(Player.curFriend != null)
		{
			buttonApply.gameObject.SetActive(false);
			labelPrice.gameObject.SetActive(false);
		}
		else
		{
			buttonApply.gameObject.SetActive(true);
			labelPrice.gameObject.SetActive(true);

			// Apply stays enabled only while momentMax is above the effective moment.
			buttonApply.enabled = (car.momentMax > ecuPower);
			buttonApply.SetState(buttonApply.enabled ? UIButtonColor.State.Normal : UIButtonColor.State.Disabled, false);
		}
	}
	
	// Open chip winow
	public void Chip()
	{
		if(car == null) return;
		
		DC_DialogData data = new DC_DialogData();
		data.title = LocaleManager.GetString("CPU_CHIP_APPLY_WIN_HEADER");
		data.text  = LocaleManager.GetString("CPU_CHIP_APPLY_WIN_TEXT");
		// The dialog shows whatever UpdateECU last wrote to the label, sale price included.
		data.price = labelPrice.text;

		data.textYes = LocaleManager.GetString("BTN_MSG_WINDOW_APPLY");
		data.callBackYes = SendChip;

		data.icon     = dialogIcon;
		data.iconBorder = false;
		
		data.textNo = LocaleManager.GetString("BTN_MSG_WINDOW_CANCEL");
		
        GameEventDispatcher.GameEvent(ClientEvent.WindowDialogShow,data);
	}
	
	// Open revert winow
	public void Revert()
	{
		if(car == null) return;
		
		DC_DialogData data = new DC_DialogData();
		data.title = LocaleManager.GetString("CPU_CHIP_REVERT_WIN_HEADER");
		data.text  = LocaleManager.GetString("CPU_CHIP_REVERT_WIN_TEXT");
		data.price = LocaleManager.GetString("CPU_CHIP_REVERT_WIN_PRICE");

		data.textYes = LocaleManager.GetString("UNDERHOOD_CPU_BTN_REVERT");
		data.callBackYes = SendRevert;

		data.icon     = dialogIcon;
		data.iconBorder = false;
		
		data.textNo = LocaleManager.GetString("BTN_MSG_WINDOW_CANCEL");

        	GameEventDispatcher.GameEvent(ClientEvent.WindowDialogShow,data);
	}
	
	void SendChip()
	{
		Request.BuyMomentBonus();
	}
	
	void SendRevert()
	{
		Request.ResetMomentBonus();
	}
}
