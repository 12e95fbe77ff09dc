/*
 * Gives access to the popup panels: the serialized list of Popup components is searched by
 * PopupType, and each Show method casts the match to its concrete popup class and forwards the
 * content. Most Show methods first hide the loading indicator so it does not cover the popup.
 * ShowPopUp queues bare types instead, and a single coroutine shows the next one only when no
 * listed popup is visible. PlayFab errors that mean the session is invalid start a new login
 * instead of showing a popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using System;

public class PopUpManager : Singleton<PopUpManager>
{
    public int EventId;

    [SerializeField]
    private List<Popup> _popupList;
    private Queue<PopupType> _popupQueue = new Queue<PopupType>();
    /// <summary>
    /// Handle of the running queue coroutine, or null when none is running. This is the guard that
    /// keeps only one drainer alive.
    /// </summary>
    private Coroutine _popupQueueCoroutine;

    protected PopUpManager(){}

    public void Start(){

        HideAll();
    }


    private void HideAll(){

        foreach (Popup popup in _popupList)
            popup.Hide();
        
    }

        public Popup FindPopupByType(PopupType type)
    {


        // Returns the first popup in list order whose type matches, so with duplicates the
        // earliest one wins. When nothing matches it returns null, and the `as` casts in the
        // callers then fail with a NullReferenceException.
        return _popupList.Find((x) => x.GetPopupType() == type);
    }

    public void ShowInfo(string title, string body, Action callback = null)
    {
        Loader.HideLoadingIndicator();
        (FindPopupByType(PopupType.Info) as InfoPopup).ShowInfo(title,body, callback);


    }



    public void ShowConfirm(string title, string body, Action callback, Action declineCallback = null, bool onlyAccept = false)
    {
        Loader.HideLoadingIndicator();
        (FindPopupByType(PopupType.Info) as InfoPopup).ShowConfirm(title,body,callback, declineCallback, onlyAccept);


    }

    

    public void ShowPlayFabError(PlayFab.PlayFabError error)
    {
        ShowPlayFabError(error, null);
    }
    public void ShowPlayFabError(PlayFab.PlayFabError error, Action callback)
    {
        Loader.HideLoadingIndicator();
        Debug.Log("@ShowPlayFabError");
        // Both codes mean the session is no longer valid, so the player goes through login again.
        // On this path no popup is shown and the callback is not invoked.
        if (error.Error == PlayFab.PlayFabErrorCode.NotAuthenticated || error.Error == PlayFab.PlayFabErrorCode.InvalidSessionTicket)
        {
            Loader.Instance.Login();
        }
        else
        {
            (FindPopupByType(PopupType.Info) as InfoPopup).ShowPlayFabError(error, callback);
        }

    }


    public void ShowGrantCostumesPopup(List<CostumePreset> grants)
    {
        Loader.HideLoadingIndicator();
        (FindPopupByType(PopupType.Grant) as GrantPopup).ShowCostumePresets(grants);
    }

    public void ShowGrantCostumePopup(CostumePreset grant)
    {
        Loader.HideLoadingIndicator();
        (FindPopupByType(PopupType.Grant) as GrantPopup).ShowCostumePreset(grant);
    }


    public void ShowDeckPresetRewardPopup(List<DeckPreset> grants)
    {
        Loader.HideLoadingIndicator();
        (FindPopupByType(PopupType.Grant) as GrantPopup).ShowDeckPresetReward(grants);
    }



    public void ShowRewardPopup(Item item)
    {
        Loader.HideLoadingIndicator();
    }
    
    public void ShowCurrencyPopup(CurrencyType type, int amount)
    {
        Loader.HideLoadingIndicator();
        (FindPopupByType(PopupType.Grant) as GrantPopup).ShowCurrency(type, amount);
    }


    public void ShowRateAppPopup()
    {
        Loader.HideLoadingIndicator();
        (FindPopupByType(PopupType.RateApp) as RateAppPopup).Show();
    }

    public void ShowCurrenciesPopup(Dictionary<CurrencyType, int> currencies)
    {
        Loader.HideLoadingIndicator();
        (FindPopupByType(PopupType.Grant) as GrantPopup).ShowCurriencies(currencies);
    }

    public void ShowLevelUpPopup(uint currExp, uint scoreForMatch)
    {
        Loader.HideLoadingIndicator();
        (FindPopupByType(PopupType.Levelup) as LevelUpPopup).Show(currExp, scoreForMatch);
    }


    public bool IsAnyPopupShown()
    {
        // True as soon as any listed popup reports itself visible; an empty list gives false.
        if (_popupList.Exists(x=>x.IsVisible()))
            return true;

        return false;
    }


    public void ShowAddPopup(Action<string> callback)
    {
        (FindPopupByType(PopupType.Add) as AddPopup).Show(callback);
    }

    public void ShowPlayerInfoPopup(string name, string id)
    {
        (FindPopupByType(PopupType.PlayerInfo) as PlayerInfoPopup).Show(name, id);
    }

    public void ShowPopUp(PopupType type)
    {
        _popupQueue.Enqueue(type);

        // Start the drainer only when none is running; a running drainer will pick this type up
        // from the queue.
        if (_popupQueueCoroutine == null)
        {
            _popupQueueCoroutine = StartCoroutine(PopupQueueShow());
        }

    }

    public IEnumerator PopupQueueShow()
    {

        while (_popupQueue.Count > 0)
        {

            // Wait one frame while any popup is open, so queued popups appear one after another
            // rather than stacked.
            if (IsAnyPopupShown())
            {
                yield return null;
                continue;
            }

            PopupType type = _popupQueue.Dequeue();
            FindPopupByType(type).Show();
        }

        // Cleared before exiting so the next ShowPopUp starts a fresh coroutine.
        _popupQueueCoroutine = null;
        yield break;
    }

    


    public void ShowRewardBoxPopup(Dictionary<CurrencyType, int> currencies)
    {
        Loader.HideLoadingIndicator();
        (FindPopupByType(PopupType.RewardBox) as RewardBoxPopup).Show(currencies);
    }
}
