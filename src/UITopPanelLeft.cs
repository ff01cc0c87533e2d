/*
 * Shows the player's car name, level, reputation, energy and both currency balances, refreshed on
 * start and on player data or RUR changes. It keeps the last balances it saw. From the second
 * refresh on, each change raises a BubbleShow event with the difference at the matching pivot.
 */
using UnityEngine;
using CyroNor.TunerLife;
using CyroNor.Utils;
using CyroNor;

public class UITopPanelLeft : GameEvent {
  public UIPanel panel;
  public UITexture avatar;
  public UILabel labelCarName;
  public UILabel labelLevel;
  public UILabel labelReputation;
  public UILabel labelEnergy;
  public UILabel labelMoneyRUR;
  public UILabel labelMoneyEUR;
  public UISlider barReputation;
  public UISlider barEnergy;
  public Transform pivotRUR;
  public Transform pivotEUR;

  private DC_User playerData;
  private int moneyRU = -1;
  private int moneyEU = -1;

  void Start()
  {
    UpdateData();
  }

  public override void OnGameEvent (ClientEvent eName, params object[] args)
  {
    switch(eName)
    {
      case ClientEvent.PlayerDataChanged :
        UpdateData();
        break;
      case ClientEvent.PlayerRURChanged :
        UpdateData();
        break;
    }
  }

  void UpdateData()
  {
    // The -1 start values mean no balances are recorded yet, so the first refresh shows no
    // bubbles.
    if(playerData != null && Player.UserInfo != null && moneyEU != -1 && moneyRU != -1)
    {
      int diffRU = Player.UserInfo.moneyRU - moneyRU;

      if(diffRU != 0)
      {
        GameEventDispatcher.GameEvent(ClientEvent.BubbleShow,diffRU,pivotRUR);
      }

      int diffEU = Player.UserInfo.moneyEU - moneyEU;

      if(diffEU != 0)
      {
        GameEventDispatcher.GameEvent(ClientEvent.BubbleShow,diffEU,pivotEUR);
      }
    }

    this.playerData = Player.Data;

    if(playerData == null || playerData.userInfo == null)
    {
      return;
    }

    moneyEU 		= playerData.userInfo.moneyEU;
    moneyRU 		= playerData.userInfo.moneyRU;

    labelCarName.text    = LocaleManager.GetString(playerData.userInfo.carName);

    int lvl 			 = Global.CalculateUserLevel(playerData.userInfo.reputation);
    // Progress runs from the current level's limit to the next one, starting at 0 for level 1 or
    // below; e.g. limits 1000 and 3000 with reputation 2000 give a bar of 0.5.
    int repPrev 		 = (lvl <= 1) ? 0 : Global.CalculateUserLevelLimit(lvl);
    int repNext 		 = Global.CalculateUserLevelLimit(lvl+1);

    labelLevel.text      = LocaleManager.GetString("TOPPANEL_LEVEL")+" "+lvl;

    barReputation.value  = (float)(playerData.userInfo.reputation-repPrev)/(repNext-repPrev);
    // Values of 10000 or more are shown in thousands using integer division; e.g. 12345 shows as
    // 12K.
    labelReputation.text = ((playerData.userInfo.reputation < 10000) ? playerData.userInfo.reputation+"" : Mathf.RoundToInt((playerData.userInfo.reputation/1000))+"K") + " / " + ((repNext < 10000) ? repNext+"" : Mathf.RoundToInt((repNext/1000))+"K");

    // Energy is treated as a percentage out of 100.
    barEnergy.value      = playerData.userInfo.energy/100.0f;
    labelEnergy.text     = playerData.userInfo.energy+"%";

    labelMoneyRUR.text   = TextUtil.GetRUR(playerData.userInfo.moneyRU);
    labelMoneyEUR.text   = TextUtil.GetEUR(playerData.userInfo.moneyEU);

    ImageLoader.Load(playerData.networkInfo.photo_small,avatar,false);
  }

  public void WalletShow() {
    GameEventDispatcher.GameEvent(ClientEvent.WalletShow);
  }

  public void RadioShow() {
    GameEventDispatcher.GameEvent(ClientEvent.RadioShow);
  }
}
