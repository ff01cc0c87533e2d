/*
 * One item in the styling carousel. It shows a paint or disk with its price and loads its icon,
 * and each frame it scales, offsets and fades itself by its distance from the panel center. On
 * mouse release it checks whether it is the item the SpringPanel targets. If so, it raises a view
 * event, and for a bought disk also a set event, then enables its button. Select passes the item
 * to the styling dialog.
 */
using UnityEngine;
using System.Collections;
using CyroNor;
using CyroNor.TunerLife;

public class UIStylingItem : MonoBehaviour {
	const string IMAGE_PATH = "%model%.png";
	
	public UILabel   	labelName;
	public UILabel   	labelPrice;
	public UITexture 	texture;
	public UIButton  	button;
	public GameObject 	bought;
	public Transform	scale;
	
	public DC_ShopPart shopItem;
	
	// private
	StylingState 	state;
	string 			iconName;
	UIWidget 		widget;
	UIButton 		buttonBox;
	UIWidget 		mButtonWidget;

  public void SetData(DC_ShopPart part, StylingState state)
  {
		widget = this.GetComponent<UIWidget>();
    button.enabled = false;

    shopItem = part;
    this.state = state;

    labelName.text  = shopItem.name;
    labelPrice.text = TextUtil.GetPrice(shopItem.attrs);

    // The object name is 1000 plus the euro price; e.g. a price of 250 gives 1250.
    this.name = (1000+shopItem.attrs.priceEU).ToString();

		mButtonWidget = button.GetComponent<UIWidget>();

    // A cached icon is used directly and no load takes place.
    if(shopItem.icon != null)
    {
      texture.mainTexture = shopItem.icon;
      return;
    }

    if(state == StylingState.Paints)
    {
      // E.g. colorID 5 loads ClientPath + colors/color5.png.
      iconName = "colors/color"+shopItem.attrs.colorID.ToString();
    }
    if(state == StylingState.Disks)
    {
      iconName = "disks/wheel"+shopItem.attrs.diskID.ToString();
    }

		LoadItemImage ();
	}
	
	void LoadItemImage ()
	{
		string path = AppConfig.ClientPath + IMAGE_PATH.Replace("%model%",iconName);
		ImageLoader.Load (path, texture, true);
	}
	
	IEnumerator WaitForLoadTexture(string url,UITexture uiTexture)
  {
    WWW loader = new WWW(url);
    yield return loader;

    if (loader.error == null)
    {
      Texture2D tex = new Texture2D(2,2);
      loader.LoadImageIntoTexture(tex);
			loader.Dispose();
						
      uiTexture.mainTexture = tex;
      uiTexture.width  = tex.width;
      uiTexture.height = tex.height;
			
			shopItem.icon = tex;
    }
    else
		{
      Debug.Log("Error shopItem loader :"+url);
		}
  }

  public void Select()
  {
    UIStylingWindow.state = state;
    GameEventDispatcher.GameEvent(ClientEvent.StylingDialogShow,shopItem);
  }

  void Update()
  {
    if(!UIStyling.show) return;

    if (Input.GetMouseButtonUp(0))
    {
      // Both sides get +0.5 and are truncated, so an item at local x 120 matches a target x of
      // -120, since both give -119.
      if((int)(-(transform.localPosition.x)+0.5f) == (int)(transform.parent.parent.GetComponent<SpringPanel>().target.x+0.5f))
      {
        // was chosen
        if(state == StylingState.Paints)
        {
          GameEventDispatcher.GameEvent(ClientEvent.StylingColorView,shopItem.attrs.colorID);
        }
        if(state == StylingState.Disks)
        {
          GameEventDispatcher.GameEvent(ClientEvent.StylingDiskView,shopItem.attrs.diskID);

          if(bought.activeSelf)
            GameEventDispatcher.GameEvent(ClientEvent.StylingDiskSet,shopItem.attrs.diskID);
        }
        button.enabled = true;
      }
      else
      {
        // was pulled
        button.enabled = false;
      }
    }

    float parentX = transform.parent.parent.localPosition.x;
    float posX = parentX + transform.localPosition.x;

    float maxRot = 0.25f;
    // Scale drops by 0.25 per 180 units from the center; e.g. 360 away gives 0.5. It is clamped at
    // 0.3 below.
    float scaleVal = 1.0f-(Mathf.Abs(posX)/180.0f*maxRot);
    float scaleColor = scaleVal;

    if(scaleVal < 0.3f)
	{
	scaleVal = 0.3f;
	}

    scale.localScale = new Vector3(scaleVal,scaleVal,1.0f);
    // Shrunk items are pushed toward the center by the square of the lost scale times 360; e.g.
    // scale 0.5 moves 90 units.
    float maxOff = 1.0f - scaleVal;
		
	float maxDist = 360.0f;
	if (posX > 0) maxDist = -maxDist;
    scale.localPosition = new Vector3(maxOff*maxOff*maxDist,0,0);

    // Alpha follows the unclamped scale, squared below 0.3 with its sign kept, so far items fade
    // faster; negative values clamp to 0.
    widget.alpha = Mathf.Max(0.0f,(scaleColor >= 0.3f) ? scaleColor : scaleColor*Mathf.Abs(scaleColor));
    // The button fades in between scale 0.8 and 0.9; e.g. 0.85 gives alpha 0.5.
    mButtonWidget.alpha = (scaleVal > 0.9f) ? 1.0f : Mathf.Max(0.0f,(scaleVal-0.8f)/0.1f);
  }
}
