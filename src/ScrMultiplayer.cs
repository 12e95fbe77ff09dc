/*
 * Online multiplayer screen that relabels its buttons, makes sure a Photon network manager exists
 * and connects it on Show, and tears that manager down on back. Matchmaking starts a random PvP
 * game through the main menu, with the manager's auto-matchmaking as the start action, so it
 * depends on Show having created the manager.
 */
using UnityEngine;

public class ScrMultiplayer : Scr {

    [SerializeField] private PhotonNetworkManager _networkManagerPrefab;

    #region REGION_MAIN_METHODS

    public override void Show() {
        base.Show();

        _btnMatchMakingText.text = UIStrings.BTN_MATCHMAKER.ToUpper();
        _btnLeagueText.text = UIStrings.BTN_LEAGUE.ToUpper();
        _btnFriendsText.text = UIStrings.BTN_FRIENDS.ToUpper();

        // A manager is created from the prefab only when none exists. Connect is then given two
        // callbacks: hiding the loading indicator, and this screen's OnBack.
        if (PhotonNetworkManager.Instance == null) {
            Instantiate(_networkManagerPrefab);
        }

        PhotonNetworkManager.Instance.Connect(Loader.HideLoadingIndicator, OnBack);

        // Logs a custom PlayFab event that carries this screen's GameObject name.
        Singleton<PlayFabManager>.Instance.WritePlayerEvent("player_custom_event", new System.Collections.Generic.Dictionary<string, object>() { {"Event", name} } );
    }

    public override void Hide() {
        base.Hide();
    }

    /// <summary>
    /// Does not call base OnBack. It disconnects and destroys the manager's GameObject, so the next
    /// Show builds a fresh one, then goes straight to the main screen.
    /// </summary>
    public override void OnBack() {

        if (PhotonNetworkManager.Instance != null) {
            PhotonNetworkManager.Instance.Disconnect();
            Destroy(PhotonNetworkManager.Instance.gameObject);
        }
        
        _menu.ShowScr(ScrType.Main);
    }

    public override bool OnlyConnected() {
        return true;
    }

    public override bool OnlyLoggedIn() {
        return true;
    }
    #endregion


    #region REGION_UI_METHODS

    public void OnFriendClick() {
        ((MainMenu)_menu).ShowScr(ScrType.Friends);
    }


    // Перейти в страницу Лига
    public void OnLeagueClick() {
        ((MainMenu)_menu).ShowScr(ScrType.League);
    }
    
    [SerializeField] TMPro.TextMeshProUGUI _btnMatchMakingText;
    [SerializeField] TMPro.TextMeshProUGUI _btnLeagueText;
    [SerializeField] TMPro.TextMeshProUGUI _btnFriendsText;

    // Запустить подбор игроков
    public void StartMatchMaker() {

        ((MainMenu)_menu).OnStartGame(new PvP(PvP.ModeType.Random), PhotonNetworkManager.Instance.AutoMatchmaching);

    }

    // Нажатие кнопок " ? "
    public void OnInfoClick() {
    }
    #endregion
}
