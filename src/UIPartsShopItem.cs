/*
 * Fills one parts shop entry from a DC_ShopPart and turns a click into a buy, upgrade or fast
 * install dialog. SetData sets the price text, power or mass line, icon, level points, install
 * state and sale badge. It stores the part and price string, which Select and the dialog callbacks
 * reuse. A part with a carItem counts as installed on the car; one without is offered for
 * purchase. An icon that is not cached is loaded by string ID and cached on the part by SetIcon.
 */
using UnityEngine;
using System.Collections.Generic;
using CyroNor;
using CyroNor.TunerLife;
using CyroNor.Utils;

public class UIPartsShopItem : MonoBehaviour
{
    const string PART_IMAGE_PATH = "shopitems/%model%.png";
    public UILabel labelName;
    public UILabel labelPrice;
    public UILabel labelPower;
    public UILabel labelExp;
    public UITexture texture;
    public UIButton button;
    public GameObject upgrade;
    public GameObject points;
    public GameObject installedIcon;
    public List<GameObject> lightPoints;
    public Transform rootSaleIcon;
	
    // private
    DC_ShopPart	part;
    string iconName;
    string price;
	
    // Set item data
    public void SetData(DC_ShopPart part)
    {
        this.part = part;
        // It is enabled again on each call because the grade check further down may disable it.
        button.enabled = true;
        installedIcon.SetActive(part.carItem != null);

        if(part.carItem == null)
        {
            if(part.attrs.canUpgrade == 0)
            {
                price = TextUtil.GetPriceUpgradeFull(part.attrs);
            }
            else
            {
                price = TextUtil.GetPriceUpgrade(part.attrs, 0);
            }
        }
        else
        {
            // An installed part shows an installed text in place of a price.
            price = LocaleManager.GetString("SHOP_ITEM_INSTALLED");
        }
        labelName.text = part.name;
        labelPrice.text = price;

        //== exp
        if(part.carItem != null && part.carItem.mexp > 0)
            labelExp.text =  LocaleManager.GetString("UNDERHOOD_ITEM_EXP").Replace("%value%", part.carItem.exp.ToString() + "/" + part.carItem.mexp.ToString());
        else
            labelExp.text = string.Empty;

        // A price that contains the euro money label gets the euro color markup in front of it.
        if(!string.IsNullOrEmpty(labelPrice.text) && labelPrice.text.Contains(LocaleManager.GetString("MONEY_EUR")))
            labelPrice.text = Global.EUR_COLOR_TEXT + labelPrice.text;

        // Mass is checked after power, so a part with both shows its mass, and one with neither
        // gets an empty line. Grade -1 is passed for parts that are not on the car.
        if(part.attrs.enginePower > 0)
        {
            int grade = -1;
            if(part.carItem != null)
            {
                grade = part.carItem.grade;
            }

            labelPower.text = TextUtil.GetPartPower(grade, part.attrs);
        }

        if(part.attrs.mass > 0)
        {
            labelPower.text = TextUtil.GetPartMass(part.attrs);
        }
		
        if(part.attrs.enginePower == 0 && part.attrs.mass == 0)
        {
            labelPower.text = string.Empty;
        }


        if(part.icon != null)
	{
		texture.mainTexture = part.icon;
	}
	else if (part.carItem != null )
	{
	    iconName = part.stringID;
	    // E.g. stringID abc gives AssetsPath + shopitems/abc.png.
	    string path = AppConfig.AssetsPath + PART_IMAGE_PATH.Replace("%model%", iconName);
		
	    ImageLoader.Load(path, SetIcon);
	}
	else
	{
	    iconName = part.stringID;
	    string path = AppConfig.AssetsPath + PART_IMAGE_PATH.Replace("%model%", iconName);
		
	    ImageLoader.Load(path, SetIcon);
	}


        points.SetActive(part.carItem != null);
        if(part.carItem != null)
        {
	    bool breakable = part.carItem.isBreakable;
	    // An unbreakable installed part is forced to grade 3 and shows no points.
	    if(!breakable)
	    {
		part.carItem.grade = 3;
		points.SetActive(false);
	    }
	    else
	    {
		points.SetActive(true);
		int n = 0;
		// Points light up to and including index lvl; e.g. lvl 1 lights the first two.
		foreach(var p in lightPoints)
		{
		    p.SetActive(part.carItem.lvl >= n);
		    n++;
		}
	    }

	    if(part.carItem.grade == 3)
	    {
		// && binds before ||, so at grade 3 the button is disabled unless the part is upgradable
		// and timeLeft is nonzero.
		if(part.carItem.timeLeft == 0 && part.carItem.attrs.canUpgrade != 0 || part.carItem.attrs.canUpgrade == 0)
		    button.enabled = false;
	    }
	}

        // While a part is installing, the upgrade indicator replaces the icon and an installing
        // text replaces the price.
        if(part.carItem != null && part.carItem.timeLeft > 0)
        {
            upgrade.SetActive(true);
            texture.gameObject.SetActive(false);

            labelPrice.text = LocaleManager.GetString("SHOP_ITEM_INSTALLING");
        }
        else
        {
            upgrade.SetActive(false);
            texture.gameObject.SetActive(true);
        }

        TextUtil.SetSaleIcon(part.attrs.onSale, rootSaleIcon);
    }
	
    void SetIcon(DataImage	data)
    {
        // The texture is cached on the part so that later SetData calls use it directly.
        part.icon = data.texture;
        texture.mainTexture = part.icon;
    }
	
    // Display details
    public void Select()
    {
        DC_DialogData	data = new DC_DialogData();
		
        data.icon = part.icon;
		
        if(part.carItem == null)
        {
            data.text = part.note;
            data.title = part.name;
            data.price = price;

            data.textYes = LocaleManager.GetString("BTN_MSG_WINDOW_BUY");
            data.textNo = LocaleManager.GetString("BTN_MSG_WINDOW_CANCEL");

            data.callBackYes = Upgrade;

            GameEventDispatcher.GameEvent(ClientEvent.WindowDialogShow,data);
        }
        else
        {
            // While an install is running, the dialog offers a fast install at the user's
            // carItemInstallPrice.
            if(part.carItem.timeLeft > 0)
            {
                Player player = (Player)GameObject.FindObjectOfType(typeof(Player));

                data.title = LocaleManager.GetString("ITEM_FAST_INSTALL_TITLE");
                data.text = LocaleManager.GetString("ITEM_FAST_INSTALL_INFO").Replace("%item%",part.name);
                data.price = TextUtil.GetPriceEUR(player.userInfo.carItemInstallPrice);

                data.textYes = LocaleManager.GetString("BTN_MSG_WINDOW_FASTINSTALL");
                data.textNo = LocaleManager.GetString("BTN_MSG_WINDOW_CANCEL");
		
                data.callBackYes = Install;
		
                GameEventDispatcher.GameEvent(ClientEvent.WindowDialogShow,data);
            }
            else
            {
                // Otherwise a dialog opens only while exp is below its positive maximum; other
                // installed parts open nothing.
                if(part.carItem.exp >= 0 && part.carItem.mexp > 0 && part.carItem.mexp > part.carItem.exp)
                {
                    data.text = LocaleManager.GetString("SHOP_UPGRADE_TEXT");
                    data.title = part.name;
                    data.price = TextUtil.GetPriceEUR(Player.instance.userInfo.carItemInstallPrice);
										
                    data.textYes = LocaleManager.GetString("BTN_MSG_WINDOW_BUY");
                    data.textNo = LocaleManager.GetString("BTN_MSG_WINDOW_CANCEL");
										
                    data.callBackYes = Upgrade;

                    GameEventDispatcher.GameEvent(ClientEvent.WindowDialogShow,data);
                }
            }
        }

    }
	
    // Upgrade
    void Upgrade()
    {
        // A part that is not installed is bought by item id; an installed one is upgraded.
        if(part.carItem == null)
        {
            Request.ShopBuy(part.itemid);
        }
        else
        {
            Request.UpgradeCarItem(part);
        }
    }
	
    void Install()
    {
        Request.FastInstall(part);
    }
}
