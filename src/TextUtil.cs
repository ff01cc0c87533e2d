/*
 * Formats prices and car and part stats into display text. Prices go through Global.MoneyFormatter
 * with "N", giving thousands separators and no decimals. Units and templates come from
 * LocaleManager keys, with %value% replaced by the number. Prices exist in two currencies labelled
 * by MONEY_RUR and MONEY_EUR, and each price helper picks one from which fields are non-zero.
 * Speeds are shown in miles when the locale is en.
 */
using System;
using UnityEngine;
using CyroNor.TunerLife;

public class TextUtil {
	
	// Коэффициенты роста цены улучшений.
    static float[] mGradesPriceCoefs ={ 0.2f, 0.3f, 0.5f, 1f, 1.1f };
	
    static float[] mGradesParamCoefs ={ 0.3f, 0.6f, 1f, 1.1f };
	
	public static string FormatPriceValue(int value)
    {
        return value.ToString("N", CyroNor.TunerLife.Global.MoneyFormatter);
    }
	
	public static string GetRUR(int value)
	{
        return value.ToString("N", CyroNor.TunerLife.Global.MoneyFormatter) + " " + CyroNor.Utils.LocaleManager.GetString("MONEY_RUR");
	}
	
	public static string GetEUR(int value)
	{
        return value.ToString("N", CyroNor.TunerLife.Global.MoneyFormatter) + " " + CyroNor.Utils.LocaleManager.GetString("MONEY_EUR");
	}
	

	/// <summary>
	/// Shows the RUR price only when the EUR price is zero.
	/// </summary>
	public static string GetPriceUpgradeFull(DC_ShopAttrData data)
	{
		if (data.priceEU==0)
		{
			return GetPriceInt(data.priceRU);
		}
		return GetPriceEUR(data.priceEU);
	}

	/// <summary>
	/// Grade must index mGradesPriceCoefs, so 0 to 4. Grade 3, the second-to-last index, always
	/// shows a price of 1 in EUR. Otherwise a zero EUR price scales the RUR price by the grade
	/// coefficient, adding 0.5 before truncating: 1000 gives 300 at grade 1 and 1100 at grade 4. A
	/// non-zero EUR price is shown unchanged.
	/// </summary>
	public static string GetPriceUpgrade(DC_ShopAttrData data, int grade)
	{
		if (grade==mGradesPriceCoefs.Length-2)
			return GetPriceEUR(1);
	
		if (data.priceEU==0)
		{
			float coef = mGradesPriceCoefs[grade];
			
			int p = (int)(data.priceRU * coef + 0.5f);
			
			return GetPriceInt(p);
		}
		
		return GetPriceEUR(data.priceEU);
	}

	public static string GetPriceInt(int value)
    {
        return value.ToString("N", CyroNor.TunerLife.Global.MoneyFormatter) + " " + CyroNor.Utils.LocaleManager.GetString("MONEY_RUR");
    }
	
	/// <summary>
	/// EUR takes priority, and when both prices are set they are joined: 5 and 20000 give "5
	/// &lt;EUR label&gt; + 20,000 &lt;RUR label&gt;". With neither price set the text is 0 in RUR.
	/// </summary>
	public static string GetPrice(DC_CarData data)
    {
		if (data.priceEU>0)
        {
            string price = data.priceEU.ToString("N", CyroNor.TunerLife.Global.MoneyFormatter) + " " + CyroNor.Utils.LocaleManager.GetString("MONEY_EUR");
            if (data.priceRU>0)
                price += " + " + data.priceRU.ToString("N", CyroNor.TunerLife.Global.MoneyFormatter) + " " + CyroNor.Utils.LocaleManager.GetString("MONEY_RUR");
            return price;
        }

		if (data.priceRU>0)
            return data.priceRU.ToString("N", CyroNor.TunerLife.Global.MoneyFormatter) + " " + CyroNor.Utils.LocaleManager.GetString("MONEY_RUR");

        return "0 " + CyroNor.Utils.LocaleManager.GetString("MONEY_RUR");
	}
	
	/// <summary>
	/// Opposite priority to the car overload: a non-zero RUR price wins, otherwise the EUR price is
	/// shown even when it is zero.
	/// </summary>
	public static string GetPrice(DC_ShopAttrData data)
    {
		if (data.priceRU!=0)
            return data.priceRU.ToString("N", CyroNor.TunerLife.Global.MoneyFormatter) + " " + CyroNor.Utils.LocaleManager.GetString("MONEY_RUR");

        return data.priceEU.ToString("N", CyroNor.TunerLife.Global.MoneyFormatter) + " " + CyroNor.Utils.LocaleManager.GetString("MONEY_EUR");
	}

	public static string GetPriceEUR(int value)
    {
        return value.ToString("N", CyroNor.TunerLife.Global.MoneyFormatter) + " " + CyroNor.Utils.LocaleManager.GetString("MONEY_EUR");
    }
	
	public static string GetCarSlotPrice(DC_UserInfo data)
    {
        return data.carSlotPrice.ToString("N", CyroNor.TunerLife.Global.MoneyFormatter) + " " + CyroNor.Utils.LocaleManager.GetString("MONEY_EUR");
    }
    
	public static string GetPCS(DC_ShopCar data)
	{
		// Only positive stock amounts are shown; zero or less gives empty text.
		if (data.amount>0)
			return CyroNor.Utils.LocaleManager.GetString("CARSHOP_PCS").Replace("%value%", data.amount.ToString());
		return string.Empty;
	}
    
	public static string GetMaxSpeed(DC_ShopCar data)
	{
		// For the en locale the km/h value is divided by 1.609344 and truncated, so 250 shows as
		// 155.
		int kmspeed = data.maxSpeed;
        if (AppConfig.locale == "en")
            kmspeed = (int)(kmspeed / Global.KM_PER_MILE);
		return CyroNor.Utils.LocaleManager.GetString("CARSHOP_SPEED_VALUE").Replace("%value%", kmspeed.ToString());
	}
	
	public static string GetMaxSpeed(DC_CarData data)
	{
		int kmspeed = data.maxSpeed;
        if (AppConfig.locale == "en")
            kmspeed = (int)(kmspeed / Global.KM_PER_MILE);
        return CyroNor.Utils.LocaleManager.GetString("CARSHOP_SPEED_VALUE").Replace("%value%", kmspeed.ToString());
    }

	public static string GetMaxSpeedInt(int value)
	{
        int kmspeed = value;
        if (AppConfig.locale == "en")
            kmspeed = (int)(kmspeed / Global.KM_PER_MILE);
        return CyroNor.Utils.LocaleManager.GetString("CARSHOP_SPEED_VALUE").Replace("%value%", kmspeed.ToString());
    }

	public static string GetTimeTo100(DC_ShopCar data)
	{
		return CyroNor.Utils.LocaleManager.GetString("CARSHOP_ACCELERATION_VALUE").Replace("%value%", data.timeTo100kph.ToString());
	}
	
	/// <summary>
	/// The shop-car variants prefix a label key, while the DC_CarData variants return only the
	/// value.
	/// </summary>
	public static string GetEnginePower(DC_ShopCar data)
	{
		return CyroNor.Utils.LocaleManager.GetString("SHOP_POWER_LABEL") + " " + CyroNor.Utils.LocaleManager.GetString("SHOP_POWER_VALUE").Replace("%value%", data.enginePower.ToString());
	}
	
	public static string GetEnginePower(DC_CarData data)
	{
		return CyroNor.Utils.LocaleManager.GetString("SHOP_POWER_VALUE").Replace("%value%", data.enginePower.ToString());
	}
	
	public static string GetEngineMoment(DC_ShopCar data)
	{
		return CyroNor.Utils.LocaleManager.GetString("SHOP_TORQUE_LABEL") + " " + CyroNor.Utils.LocaleManager.GetString("SHOP_TORQUE_VALUE").Replace("%value%", ((int)data.engineMoment).ToString());
	}
	
	public static string GetEngineMoment(DC_CarData data)
	{
		return CyroNor.Utils.LocaleManager.GetString("SHOP_TORQUE_VALUE").Replace("%value%", ((int)data.engineMoment).ToString());
	}
	
	public static string GetMass(DC_ShopCar data)
	{
		return CyroNor.Utils.LocaleManager.GetString("SHOP_MASS_LABEL") + " " + CyroNor.Utils.LocaleManager.GetString("SHOP_MASS_VALUE").Replace("%value%", data.mass.ToString());
	}
	
	public static string GetMass(DC_CarData data)
	{
		return CyroNor.Utils.LocaleManager.GetString("SHOP_MASS_VALUE").Replace("%value%", data.mass.ToString());
	}

	public static string GetPartProfit(DC_ShopAttrData data)
	{
		// F0 and N0 use the current culture, not MoneyFormatter.
		return CyroNor.Utils.LocaleManager.GetString("UNDERHOOD_ITEM_PROFIT").Replace("%value%", data.reputation.ToString("F0"));
	}
	
	public static string GetPartPower(int grade, DC_ShopAttrData data)
	{
		return CyroNor.Utils.LocaleManager.GetString("UNDERHOOD_ITEM_POWER").Replace("%value%", data.enginePower.ToString("N0"));
	}
	
	public static string GetPartMass(DC_ShopAttrData data)
	{
		return CyroNor.Utils.LocaleManager.GetString("UNDERHOOD_ITEM_WEIGHT").Replace("%value%", Mathf.Round(data.mass).ToString());
	}

    /// <summary>
    /// The price is a locale entry keyed by rpm, for example UNDERHOOD_RPM_PRICE_7000. A zero value
    /// hides the price with an empty string.
    /// </summary>
    public static string GetBuyRPM(int rpm)
    {
        int value = CyroNor.Utils.LocaleManager.GetInt("UNDERHOOD_RPM_PRICE_" + rpm);
        if(value == 0)
        {
            return string.Empty;
        }
        return value.ToString("N", CyroNor.TunerLife.Global.MoneyFormatter) + " " + CyroNor.Utils.LocaleManager.GetString("MONEY_EUR");
    }

    /// <summary>
    /// When sale is set, calls Lib.RemoveObjects on rootIcon, then Lib.AddObject with the SaleSign
    /// prefab loaded from Resources. A false value leaves rootIcon untouched.
    /// </summary>
    public static void SetSaleIcon(bool sale, Transform rootIcon)
    {
        if (sale)
        {
            Lib.RemoveObjects(rootIcon);
            GameObject go = Resources.Load<GameObject>("Icons/SaleSign");
            Lib.AddObject(go, rootIcon);
        }
    }
}
