/*
 * Shows the tournament button when the server reports a tournament. It also shows a video ads
 * button, which a coroutine turns on once offers and ads are both available. The coroutine polls
 * every 10 seconds until the button is active. It is stopped on destroy or pause and started again
 * on resume. After ads are shown, the button is hidden and polling resumes after a 60 second wait.
 */
using UnityEngine;
using System.Collections;

using CyroNor.TunerLife;
using CyroNor.Utils;

public class UITopPanelRight : GameEvent {
  public GameObject buttonTournament;
  public GameObject buttonVideoAds;
  
  Coroutine _CheckAdsAvailableCoroutine = null;


  void Start()
  {
    if(buttonTournament != null)
    {
      buttonTournament.SetActive(Global.Server.Tournament.Available);
    }
    
    if(buttonVideoAds != null)
    {
      buttonVideoAds.SetActive(false);
      _CheckAdsAvailableCoroutine = StartCoroutine(CheckAdsAvailableCoroutine(0.0f));
    }
  }

  void OnDestroy() {
    StopCheckAdsAvailableCoroutine();
  }

  void OnApplicationPause(bool paused) {
    if(paused)
      StopCheckAdsAvailableCoroutine();
    else if(buttonVideoAds != null)
      _CheckAdsAvailableCoroutine = StartCoroutine(CheckAdsAvailableCoroutine(0.0f));
  }

  void StopCheckAdsAvailableCoroutine() {
    if(_CheckAdsAvailableCoroutine != null) {
      StopCoroutine(_CheckAdsAvailableCoroutine);
      _CheckAdsAvailableCoroutine = null;
    }
  }

  IEnumerator CheckAdsAvailableCoroutine(float start_timeout = 0.0f) {
    if(start_timeout > 0.0f)
      yield return new WaitForSeconds(start_timeout);

    var waiter = new WaitForSeconds(10.0f);
    // The first check happens only after one 10 second wait, so the button stays hidden for at
    // least that long.
    while(!buttonVideoAds.activeSelf) {
      yield return waiter;
      buttonVideoAds.SetActive(Global.Server.Offers.Available && AppodealController.AdsAvailable);
    }
    // Cleared so that StopCheckAdsAvailableCoroutine does nothing once a run has finished.
    _CheckAdsAvailableCoroutine = null;
  }

  public override void OnGameEvent (ClientEvent eName, params object[] args)
  {
    switch(eName)
    {
      case ClientEvent.ResponseCalendarEvents :
        if(buttonTournament != null)
        {
          buttonTournament.SetActive(Global.Server.Tournament.Available);
        }
        break;
    }
  }

  public void RadioShow()
  {
    GameEventDispatcher.GameEvent(ClientEvent.SoundOptionShow);
  }

  public void ShowTournamentWindow()
  {
    TournamentRatingWindow.Show();
  }
  
  public void ShowVideoAdsWindow() {
    VideoAdsWindow.Show(OnAdsShown);
  }
  
  void OnAdsShown() {
    if(buttonVideoAds != null)
      buttonVideoAds.SetActive(false);
    _CheckAdsAvailableCoroutine = StartCoroutine(CheckAdsAvailableCoroutine(60.0f));
  }
}
