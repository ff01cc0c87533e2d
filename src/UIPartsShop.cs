using UnityEngine;

/// <summary>The parts list: one UIPartsShopItem per part of the shop, filled again when the player's data changes.</summary>
public class UIPartsShop : GameEvent
{
    public UIPartsShopItem itemTemplate;
    public Transform rootList;

    void Start()
    {
        itemTemplate.gameObject.SetActive(false);
        Fill();
    }

    public override void OnGameEvent(ClientEvent eName, params object[] args)
    {
        if (eName == ClientEvent.PlayerDataChanged)
            Fill();
    }

    private void Fill()
    {
        ShopModule shop = FindObjectOfType<ShopModule>();
        if (shop == null || Player.UserInfo == null)
            return;
        Lib.RemoveObjects(rootList);
        foreach (DC_ShopPart part in shop.data.parts)
        {
            // The part's carItem is the player's own item of that part, if the car has it.
            part.carItem = null;
            foreach (DC_CarItem item in Player.UserInfo.carItems)
                if (item.itemid == part.itemid)
                {
                    part.carItem = item;
                    item.attrs = part.attrs;
                }
            UIPartsShopItem row = Lib.AddObject<UIPartsShopItem>(itemTemplate, rootList, true);
            // Each row is named after its part, so that it can be told apart from the others.
            row.name = "Part" + part.itemid;
            row.SetData(part);
        }
        rootList.GetComponent<UIGrid>().repositionNow = true;
    }
}
