using System;
using UnityEngine;

public enum GameState
{
    START,
    PUT,
    DEMAND,
    ACCEPT,
    DRAW,
    CARRIAGE,
    LIFELINE,
    PLAY,
    NEXT,
    ACCEPT_DEMAND,
    FINISH,
    NONE
}
public enum PlayDirection
{
    Forward,
    Backward
}
/// <summary>
/// Count equals the number of real functions (7) and can size arrays or bound loops; None sits
/// after Count and is outside that range.
/// </summary>
public enum FunctionType
{
    Draw,
    SkipTurn,
    DemandRank,
    DemandSuit,
    WildCard,
    Reverse,
    DontOverlain,
    Count,
    None
}
public enum GameType
{
    QUICKGAME,
    CAMPAIGN,
    MULTIPLAYER,
    TUTORIAL,
    LEAUGE,
    FRIENDS,
    HELL,
    NONE
}
public enum PlayerType
{
    HUMAN,
    CPU
}
/// <summary>
/// Count is 2, the number of real levels; None follows it and is excluded from any loop bounded by
/// Count.
/// </summary>
public enum Difficulty
{
    Easy,
    Hard,
    Count,
    None
}
public enum GameResult
{
    Unknown,
    Lost,
    Won
}
public enum FxType
{
    Stars,
    Confetti,
    Count,
    None
}
public enum BoosterType
{
    Peek, 
    Skip
}
public enum ChallengeType
{
    WinXQuickMatch,
    WinXLeaugeMatch,
    WinXCampaignMatch
}
public enum DeckPreset
{
    Default,
    Kingdom,
    Count,
    None
}
/// <summary>
/// COUNT is 4, one past ACE, and marks the end of the rank range.
/// </summary>
public enum DeckProgressRanks
{
    JACK,
    QUEEN,
    KING,
    ACE,
    COUNT
}
/// <summary>
/// Count is 8 and covers Undefined as well, since Undefined comes before it.
/// </summary>
public enum PopupType
{
    Info,
    Grant,
    Levelup,
    Add,
    PlayerInfo,
    Undefined,
    RateApp,
    RewardBox,
    Count,
    None
}
public enum LoginType
{
    Android,
    IOS,
    Playfab
}
public enum Labels
{
    LOGIN,
    REGISTER
}
public enum QuestType
{
    WIN_CAMPAIGN,
    WIN_QUICK_MATCH,
    MAKE_STREAK,
    WIN_AND_DRAW_LESS_THAN,
    DEFEAT_BOSS
}
public enum EncouragementType
{
    YOU_ROCK,
    SUPER_COMBO,
    AWESOME,
    UNSTOPPABLE,
    FABULOUS
}
public enum Music
{
    Theme,
    Game
}
public enum LoginScrType
{
    Register,
    Login,
    PasswordForgot,
    Count,
    None
}
/// <summary>
/// Count is 7; members added before Count shift it, while None stays outside the range.
/// </summary>
public enum CurrencyType
{
    Silver,
    Gold,
    Lives,
    Ads,
    CampaignCap,
    QuestsCap,
    LifeSaver,
    Count,
    None
}
/// <summary>
/// Random is -1 so it never collides with a real costume index; Man00 is pinned at 0 and the rest
/// count up from there, giving Count = 45. Inserting a costume anywhere before Count shifts every
/// later value and Count itself.
/// </summary>
public enum CostumePreset
{
    Random = -1,

    Man00 = 0,
    

    Man01,
    Man02,
    Man03,
    Man04,
    Man05,

    Woman00,
    Woman01,
    Woman02,
    Woman03,
    Woman04,
    Woman05,
    Woman06,
    Woman07,

    Artist,
    Chinese,
    Devil,
    Goblin,
    Hippie,
    Indian,
    Jude,
    Mongol,
    Mouse,
    Muslim,
    Ninja,
    Ogre,
    Pirate,
    Racer,
    RedHaired,
    Samurai,

    Kitty,
    PinkLady,
    RedheadLady,
    Profesor,
    Rogue,
    PinupGirl,
    Madam,
    Angel,
    Ribbon,
    Geisha,
    Vampire,
    Zombie,
    Witch,
    Frankie,
    Skeleton,

    Count,
    None,
}

/// <summary>
/// Count is 5; any new part must go before it to stay inside the counted range.
/// </summary>
public enum CostumePart
{
    Hair,
    Eyes,
    Mouth,
    Glass,
    Face,
    Count,
}
public enum ColorNames
{
    Verdigris,
    LightBlue,
    Grey,
}
public enum Rarity
{
    COMMON,
    UNCOMMON,
    RARE,
    EPIC,
    EXCLUSIVE
}
/// <summary>
/// COUNT is 4, the number of chapters, and comes after every real chapter.
/// </summary>
public enum ChapterType
{
    ASIA,
    HORROR,
    FANTASY,
    PIRATES,
    COUNT
}
// Photon ENUMS

public interface IPunObservable
{
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
}
/// <summary>
/// Each named bit stands alone, so values combine with bitwise OR; GameAndActor is 1 | 2 = 3. The
/// byte base leaves room for eight bits.
/// </summary>
[Flags]
public enum PropertyTypeFlag : byte
{
    None = 0,
    Game = 1 << 0,
    Actor = 1 << 1,
    GameAndActor = Game | Actor,
}
public interface IPunPrefabPool
{
    GameObject Instantiate(string prefabId, Vector3 position, Quaternion rotation);
    void Destroy(GameObject gameObject);
}
public enum AuthModeOption
{
    Auth,
    AuthOnce,
    AuthOnceWss
}
internal enum JoinType
{
    /// <summary>Join a room by name ("just join") or create a room by name ("create room", fails if it exists already)</summary>
    CreateRoom,
    /// <summary>Join a room by name or fail.</summary>
    JoinRoom,
    /// <summary>Join a random, matching room or fail.</summary>
    JoinRandomRoom,
    /// <summary>Join or create a named room.</summary>
    JoinOrCreateRoom
}
/// <summary>
/// Available options for joining rooms, seen from a client.
/// Used in PhotonNetwork.JoinRoom() and joining on Connect, defining how (or if) the user joins a room.
/// </summary>
public enum JoinMode : byte
{
    /// <summary>Just join the room</summary>
    Default = 0,

    /// <summary>Creates a room if it doesn't exist yet. Room expects users (e.g. players start the same level).</summary>
    CreateIfNotExists = 1,

    /// <summary>Supports minimal rejoin, keeping the actor's properties.</summary>
    JoinOrRejoin = 2,

    /// <summary>Fails if not rejoining (e.g. missing old/previous actor).</summary>
    RejoinOnly = 3
}
/// <summary>
/// Lobby type defines how it "behaves". Consider it static for now.
/// The type will define if the server sends room lists for a lobby, how mathces are made and so forth.
/// </summary>
public enum LobbyType : byte
{
    /// <summary>Lists rooms but does not help creating random matches.</summary>
    Default = 0,
    /// <summary>Lets you filter rooms by SqlLobbyFilter parameter, which is like a "where" clause in SQL.</summary>
    SqlLobby = 2,
    /// <summary>Improved matchmaking with "random" as main focus. Room names are not actually sent to clients.</summary>
    AsyncRandomLobby = 3
}
/// <summary>
/// Values are explicit bytes, so reordering the members does not change what each one is worth.
/// </summary>
public enum MatchmakingMode : byte
{
    /// <summary>
    /// Fills up rooms (oldest first) to get players into as few rooms as possible. <b>Default</b>.
    /// </summary>
    /// <remarks>
    /// When players apply for a (fully random) room, the server starts by filling the oldest room with the least players.
    /// This is the default behaviour.
    /// </remarks>
    FillRoom = 0,

    /// <summary>
    /// Distributes players across available rooms sequentially but takes filter into account.
    /// </summary>
    /// <remarks>
    /// When players apply for a (fully random) room, the server will sequentially apply them to existing rooms
    /// but takes the room's filter into account. As example: Each room could get a unique filter value to
    /// distribute users into separate rooms. In this case, any jointing player gets a random number and a room
    /// with matching filter value (or no filter) will be picked by the server.
    /// </remarks>
    SerialMatching = 1,

    /// <summary>
    /// Will fill up a room (like FillRoom) but place new players in a random spot (not necessarily the end of a room's list of players).
    /// </summary>
    /// <remarks>
    /// Note that this does not shuffle the rooms but the list of players in the picked room. This means it will fill up
    /// the oldest room, too. Consider the MatchmakingMode.RandomMatching option to use all available rooms equally.
    /// </remarks>
    RandomMatching = 2,
}
/// <summary>
/// PayloadEncryption takes the implicit 0 and DatagramEncryption is pinned at 10, so adding a
/// member after PayloadEncryption gives it 1, not 11.
/// </summary>
public enum EncryptionMode
{
    PayloadEncryption,

    /// <summary>
    /// Encrypts messages at the datagram level, before sending. This includes ACKs, pings and acceleration packages.
    /// </summary>
    DatagramEncryption = 10,
}
/// <summary>
/// Byte keys 0, 1 and 2; they must stay distinct from each other.
/// </summary>
public static class EncryptionDataParameters
{
    public const byte Mode = 0;
    public const byte Secret1 = 1;
    public const byte Secret2 = 2;
}
/// <summary>
/// Enumeration of available Ownership options including pre-defined behaviour.
/// </summary>
public enum OwnershipOption
{
    /// <summary>
    /// Can't change ownership.
    /// </summary>
    Fixed = 0,
    /// <summary>
    /// PV ownership goes without request, when an actor with higher priority joins.
    /// </summary>
    Takeover = 1,
    /// <summary>
    /// Ownership can be taken away from the current owner who must approve but
    /// if the owner doesn't approve within some time, requesting actor gets ownership anyways.
    /// </summary>
    Request = 2,
}
/// <summary>
/// These are plain sequential values, not flags: PositionAndRotation is 3, while OnlyPosition |
/// OnlyRotation is only 1.
/// </summary>
public enum OnSerializeTransform
{
    OnlyPosition = 0,
    OnlyRotation = 1,
    OnlyScale = 2,
    PositionAndRotation = 3,
    All = 4
}
public enum ConnectionState
{
    Disconnected,
    Connecting,
    Connected,
    Disconnecting,
    InitializingApplication,
}
public enum ConnectionType
{
    Local,
    Online,
    None
}
public enum OnSerializeRigidBody
{
    OnlyVelocity = 0,
    OnlyAngularVelocity = 1,
    All = 2
}
public enum PhotonLogLevel
{
    ErrorsOnly,
    Informational,
    Full
}
/// <summary>
/// Others is 0, so a default ReceiverGroup value means Others.
/// </summary>
public enum ReceiverGroup : byte
{
    /// <summary>Default group for events and RPCs. <b>All</b> other actors will receive the message, but not the one who sent it.</summary>
    Others = 0,

    /// <summary>Everyone gets the message.</summary>
    All = 1,

    /// <summary>The Master Client only.</summary>
    MasterClient = 2,
}
