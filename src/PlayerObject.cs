/*
 * Network-side player record whose local UI actions are sent as RPCs to the master client, which
 * alone forwards them to Gameplay. When Photon instantiates the object, its instantiation data
 * supplies the name, human flag, serialized avatar and extra lives, which Init copies into the
 * public fields. On the master, Init also registers the player with Gameplay once.
 */
using UnityEngine;

public class PlayerObject : Photon.PunBehaviour {
	public string PlayerName;
	public byte Id;
	public bool Human;
	private bool _ready = false;
	public bool Ready { get { return _ready; } set { _ready = value; } }
	public int ExtraLives;
	public int SlotId;
	public NetworkAvatar NetAvatar = new NetworkAvatar();
    private bool _wasRegistered;

    public new void Start() {
		gameObject.name = PlayerName;
	}

    void Update()
    {

    }

    public override void OnPhotonInstantiate(PhotonMessageInfo info)
    {
            base.OnPhotonInstantiate(info);
            Debug.Log("@OnPhotonInstantiate");
        object[] data = this.photonView.instantiationData;
            // Instantiation data must be ordered as name, human flag, avatar bytes, extra lives,
            // or a cast throws. The byte cast keeps only the low eight bits of the view id, so
            // view 1001 gives Id 233.
            Init((byte)photonView.viewID, (string)data[0], (bool)data[1], Serialization.Deserialize<NetworkAvatar>((byte[])data[2]), (int)data[3]);

        print("Player id: " + PhotonNetwork.player.ID + " : OwnerId: " + photonView.ownerId + " : ViewId: " + photonView.viewID);
    }

    public void Init(byte id, string playerName, bool human, NetworkAvatar avatar, int extraLives) {
		Id = id;
        gameObject.name = playerName;
        PlayerName = playerName;
        Human = human;
        NetAvatar = avatar;
        ExtraLives = extraLives;
        Ready = true;
    
        // Registration happens only on the master. If PlayerManager.Instance is null, the flag
        // stays false, so a later Init can still register; repeated Inits never register twice.
        if (PhotonNetwork.isMasterClient)
        {
            if (!_wasRegistered && PlayerManager.Instance != null)
            {
                _wasRegistered = true;
                Gameplay.RegisterPlayer(this);
            }
        }
    }

	public void OnCardDrop(Rank rank, Suit suit)
    {
        // Rank and suit travel as RPC arguments; the master attributes the drop using this view's
        // Id.
        photonView.RPC("CmdCardDrop", PhotonTargets.MasterClient, rank, suit);
    }

    public void OnAcceptButtonClick()
    {
        photonView.RPC("CmdAccpetButton", PhotonTargets.MasterClient);
    }

    public void OnGetCardButtonClick()
    {
        photonView.RPC("CmdGetButton", PhotonTargets.MasterClient);
    }

    public void OnSkipAnimationClick() {
        photonView.RPC("CmdSkipAnimation", PhotonTargets.MasterClient);
    }

    [PunRPC]
    public void CmdAccpetButton()
    {
        // The check makes a direct call on a non-master client do nothing.
        if (PhotonNetwork.isMasterClient)
        {
            Gameplay.OnAcceptButtonClick();
        }
    }

    [PunRPC]
    public void CmdGetButton()
    {
        if (PhotonNetwork.isMasterClient)
        {
            Gameplay.OnGetCardButtonClick();
        }
    }

    [PunRPC]
    public void CmdSkipAnimation()
    {
        if (PhotonNetwork.isMasterClient)
        {
            Gameplay.OnSkipAnimationClick();
        }
    }

    [PunRPC]
	public void CmdRestartButton() {
        Debug.Log("Try restart");
        if (PhotonNetwork.isMasterClient)
        {
            Gameplay.Restart(true);
        }
    }

    [PunRPC]
	public void CmdCardDrop(Rank rank, Suit suit) {
        if (PhotonNetwork.isMasterClient)
        { 
            Gameplay.PutCard(Id, rank, suit);
        }
    }

    [PunRPC]
	public void CmdSuitRequestButtonClick(Suit suit) {
        if (PhotonNetwork.isMasterClient)
        {
            Gameplay.OnSuitRequestButtonClick(suit);
        }
    }

    [PunRPC]
	public void CmdRankRequestButtonClick(Rank rank) {
        if (PhotonNetwork.isMasterClient)
        {
            Gameplay.OnRankRequestButtonClick(rank);
        }
    }

    [PunRPC]
	public void CmdOnBoosterClick(BoosterType boosterType) {
        if (PhotonNetwork.isMasterClient)
        {
            Gameplay.OnBoosterClick(boosterType);
        }
    }

	public PlayerAvatar GetAvatar() {
		return NetAvatar.GetPlayerAvatar();
	}

    [PunRPC]
	public void CmdSendReady() {
        Ready = true;
	}

    [PunRPC]
    public void CmdOnTestClick()
    {
        if (PhotonNetwork.isMasterClient)
        {
            Gameplay.OnTestClick();
        }
    }
}
