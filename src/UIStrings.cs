/*
 * Holds the game's interface text as static string properties and offers a lookup by name over
 * them. Code elsewhere assigns each property. GetPopertyValue uppercases a name, finds the
 * matching property by reflection and returns its text, or an empty string when no property has
 * that name. EnumToString sends a Translation member through the same lookup by its name, so the
 * enum and the property list are linked only by matching spelling. The properties are the whole
 * shared store, and a property must be assigned before it is read through the lookup.
 */
using System;
using System.Reflection;

/// <summary>
/// Text strings for our game. Is used as front for localization
/// </summary>

public static class UIStrings
{
    /// <summary>
    /// Each property here is a static auto-property with a public setter, so its value starts as
    /// null and stays null until some code assigns it. Reading a property directly then gives null,
    /// while reading it through GetPopertyValue needs it to be set first.
    /// </summary>
    public static string DEFAULT_PLAYER_NAME { get; set; }

    /// <summary>
    /// Property names double as lookup keys: GetPopertyValue matches them by exact name after
    /// uppercasing its input. Renaming one here breaks every string and enum lookup that uses the
    /// old name, and those lookups then return an empty string rather than failing.
    /// </summary>
    public static string BTN_PLAY { get; set; }
    public static string BTN_STATISTICS { get; set; }
    public static string BTN_SHOP { get; set; }
    public static string BTN_RULES { get; set; }
    public static string BTN_TOP_50 { get; set; }
    
    public static string BTN_SKIRMISH { get; set; }
    public static string BTN_CHALLENGES { get; set; }
    public static string BTN_CAMPAIGN { get; set; }
    public static string BTN_MULTIPLAYER { get; set; }
    public static string BTN_MATCHMAKER { get; set; }
    public static string BTN_HOST { get; set; }
    public static string BTN_JOIN { get; set; }
    
    public static string BTN_RANK { get; set; }
    public static string BTN_FRIENDS { get; set; }
    public static string BTN_LEAGUE { get; set; }
    public static string BTN_FB_LINK { get; set; }
    public static string BTN_FB_UNLINK { get; set; }

    public static string HEADER_MAIN_MENU { get; set; }
    public static string WIP_TITLE { get; set; }
    public static string WIP_BODY { get; set; }

    public static string LVL { get; set; }
    public static string EXP_POINTS { get; set; }

    public static string NAME_INPUT { get; set; }
    public static string NAME_OR_EMAIL_INPUT { get; set; }
    public static string PASSWORD_INPUT { get; set; }
    public static string EMAIL_INPUT { get; set; }

    public static string EMAIL { get; set; }

    public static string APP_QUIT_TITLE { get; set; }
    public static string APP_QUIT_BODY { get; set; }

    /// <summary>
    /// LANGUAGE_PL and LANGUAGE_EN have no member in Translation, so EnumToString cannot reach
    /// them; they are read directly or by passing their name as a string to GetPopertyValue.
    /// </summary>
    public static string LANGUAGE_PL { get; set; }
    public static string LANGUAGE_EN { get; set; }

    public static string VERSION { get; set; }
    public static string PROGRAMMING { get; set; }
    public static string GRAPHICS { get; set; }
    public static string CONTACT { get; set; }

    public static string UPDATE_AVAILABLE { get; set; }
    public static string UPDATE_AVAILABLE_MESSAGE { get; set; }
    public static string TECHNICAL_MAINTENANCE { get; set; }
    public static string TECHNICAL_MAINTENANCE_MESSAGE { get; set; }
    public static string NO_CONNECTION { get; set; }
    public static string NO_CONNECTION_MESSAGE { get; set; }

    public static string LOGIN { get; set; }
    public static string REGISTER { get; set; }
    public static string FORGOT_PASSWORD { get; set; }
    public static string RESET_PASSWORD { get; set; }
    public static string EMAIL_SEND { get; set; }

    public static string ACCOUNT_NOT_FOUND { get; set; }
    public static string ACCOUNT_BANNED { get; set; }
    public static string INVALID_PASSWORD { get; set; }
    public static string INVALID_USERNAME { get; set; }
    public static string INVALID_USERNAME_CHAR { get; set; }
    public static string WRONG_PASSWORD { get; set; }
    public static string EMAIL_NOT_AVAILABLE { get; set; }
    public static string USERNAME_NOT_AVAILABLE { get; set; }
    public static string WRONG_LOGIN { get; set; }
    public static string PLEASE_CHANGE_LOGIN { get; set; } 

    public static string WARNING { get; set; }
    public static string NO_EMAIL_WARNING { get; set; }
    public static string LOGIN_ERROR { get; set; }
    public static string MUST_BE_LOGIN_IN { get; set; }
    public static string ALREADY_LOGIN_IN { get; set; }
    public static string CONTACT_US { get; set; }
    public static string LOGIN_REQ { get; set; }
    public static string CONGRATULATION { get; set; }
    public static string UNLOCKED_AVATAR { get; set; }
    public static string UNLOCKED_CARD { get; set; }
    public static string FB_LINKED { get; set; }
    public static string FB_UNLINKED { get; set; }
    public static string RATE_APP_TITLE { get; set; }
    public static string RATE_APP_BODY { get; set; }
    public static string RATE_US { get; set; }

    public static string LINK_ADVICE_TITLE { get; set; }
    public static string LINK_ADVICE_BODY { get; set; }

    public static string BUY_LIFE { get; set; }
    public static string CONFIRM_BUY_LIFE { get; set; }
    public static string BUY_LIFESAVER { get; set; }
    public static string CONFIRM_BUY_LIFESAVER { get; set; }
    public static string LIFESAVER_TITLE { get; set; }
    public static string LIFESAVER_USE { get; set; }
    public static string NEXT_CAMPAIGN { get; set; }
    public static string CAMPAIGN_INFO_TITLE { get; set; }
    public static string CAMPAIGN_INFO_BODY { get; set; }

    public static string NO_COINS { get; set; }
    public static string BUY_OR_WIN_COINS { get; set;}
    public static string NO_LIVES { get; set; }
    public static string BUY_LIVES_OR_WAIT { get; set;}

    public static string UNLOCK_AVATAR { get; set; }
    public static string CONFIRM_UNLOCK_AVATAR { get; set; }
    public static string BUY_BUNDLE { get; set; }
    public static string CONFIRM_BUY_BUNDLE { get; set; }
    public static string CLOSE_APP { get; set; }
    public static string ERROR { get; set; }
    public static string REJECT_AVATAR { get; set; }
    public static string CONFIRM_REJECT { get; set; }
    public static string EXIT { get; set; }
    public static string EXIT_CONFIRM { get; set; }


    public static string LAN_PLAYER_SEARCH { get; set; }
    public static string LAN_WAITING { get; set; }
    public static string LAN_START { get; set; }
    public static string HOST_NOT_FOUND { get; set; }
    public static string LAN_INFO { get; set; }
    public static string STOP_LAN { get; set; }

    public static string CONNECTION_LOST { get; set; }
    public static string CONNECTION_MAKE_SURE { get; set; }
    public static string CONNECTION_ABANDON { get; set; }

    public static string SORRY { get; set; }
        
    public static string NO_MORE_FRIENDS { get; set; }
    public static string ADD_FRIEND_TITLE { get; set; }
    public static string ENTER_NAME { get; set; }
    public static string ADD_FRIENDS { get; set; }
    public static string CREATE_ROOM { get; set; }
    public static string NO_FRIENDS { get; set; }
    public static string USERS_ALREADY_FRIENDS { get; set; }
    public static string CANT_ADD_YOURSELF { get; set; }

    public static string TOP50_INFO_TITLE { get; set; }
    public static string TOP50_INFO_BODY { get; set; }

    public static string NO_MORE_CCU { get; set; }

    public static string NEW_QUEST_IN { get; set; }
    public static string QUESTS_INFO { get; set; }
    public static string MM_NO_PLAYERS_TITLE  { get; set; }
    public static string MM_NO_PLAYERS_BODY { get; set; }

    public static string RULE_DRAW { get; set; }
    public static string RULE_REVERSE  { get; set; }
    public static string RULE_SKIPTURN { get; set; }
    public static string RULE_WILDCARD { get; set; }
    public static string RULE_DEMANDSUIT { get; set; }
    public static string RULE_DEMANDRANK { get; set; }
    public static string RULE_DRAW_DESC { get; set; }
    public static string RULE_REVERSE_DESC { get; set; }
    public static string RULE_SKIPTURN_DESC { get; set; }
    public static string RULE_WILDCARD_DESC { get; set; }
    public static string RULE_DEMANDSUIT_DESC { get; set; }
    public static string RULE_DEMANDRANK_DESC { get; set; }

    public static string TUTORIAL { get; set; }
    public static string WANNA_PLAY_TUTORIAL { get; set; }
    public static string FINISH_TUTORIAL { get; set; }
    public static string FINISH_TUTORIAL_CONFIRM { get; set; }
    public static string SKIP { get; set; }
    public static string NEXT { get; set; }

    /// <summary>
    /// Tutorial strings come as _TITLE and _BODY pairs, and each half is a separate key. Assigning
    /// one half does not make a lookup of the other succeed.
    /// </summary>
    public static string TUTORIAL_INTRODUCTION_TITLE { get; set; }
    public static string TUTORIAL_INTRODUCTION_BODY { get; set; }

    public static string TUTORIAL_SORT_TITLE { get; set; }
    public static string TUTORIAL_SORT_BODY { get; set; }

    public static string TUTORIAL_DISCARD_TITLE { get; set; }
    public static string TUTORIAL_DISCARD_BODY { get; set; }

    public static string TUTORIAL_TIP_TITLE { get; set; }
    public static string TUTORIAL_TIP_BODY { get; set; }

    public static string TUTORIAL_ACCEPT_TITLE { get; set; }
    public static string TUTORIAL_ACCEPT_BODY { get; set; }

    public static string TUTORIAL_DEMAND_TITLE { get; set; }
    public static string TUTORIAL_DEMAND_BODY { get; set; }

    public static string TUTORIAL_PANEL_TITLE { get; set; }
    public static string TUTORIAL_PANEL_BODY { get; set; }

    public static string TUTORIAL_ICON_TITLE { get; set; }
    public static string TUTORIAL_ICON_BODY { get; set; }

    public static string TUTORIAL_DRAW_TITLE { get; set; }
    public static string TUTORIAL_DRAW_BODY { get; set; }

    public static string TUTORIAL_TAKE_TITLE { get; set; }
    public static string TUTORIAL_TAKE_BODY { get; set; }
    
    public static string TUTORIAL_SCROLLING_TITLE { get; set; }
    public static string TUTORIAL_SCROLLING_BODY { get; set; }

    public static string TUTORIAL_COMBINE_TITLE { get; set; }
    public static string TUTORIAL_COMBINE_BODY { get; set; }
        
    public static string TUTORIAL_REVERSE_TITLE { get; set; }
    public static string TUTORIAL_REVERSE_BODY { get; set; }

    public static string TUTORIAL_CLEAR_TITLE { get; set; }
    public static string TUTORIAL_CLEAR_BODY { get; set; }

    public static string TUTORIAL_BLOCK_TITLE { get; set; }
    public static string TUTORIAL_BLOCK_BODY { get; set; }

    public static string TUTORIAL_FREE_TITLE { get; set; }
    public static string TUTORIAL_FREE_BODY { get; set; }

    public static string TUTORIAL_LIFELINE_TITLE { get; set; }
    public static string TUTORIAL_LIFELINE_BODY { get; set; }

    public static string TUTORIAL_FINISH_TITLE { get; set; }
    public static string TUTORIAL_FINISH_BODY { get; set; }

    public static string CHALLENGE_WIN_CAMPAIGN { get; set; }
    public static string CHALLENGE_WIN_QUICK_MATCH { get; set; }
    public static string CHALLENGE_MAKE_STREAK { get; set; }
    public static string CHALLENGE_WIN_AND_DRAW_LESS_THAN { get; set; }
    public static string CHALLENGE_DEFEAT_BOSS { get; set; }

    public static string GAME_CANT_DO_MUST_WAIT { get; set; }
    public static string GAME_TURNS { get; set; }
    public static string GAME_MORE { get; set; }
    public static string GAME_WAIT_FOR { get; set; }
    public static string GAME_PUT_MORE { get; set; }
    public static string GAME_HAS_CARD { get; set; }
    public static string GAME_PUT_OR_GET { get; set; }
    public static string GAME_CARD { get; set; }
    public static string GAME_CARDS { get; set; }
    public static string GAME_PUT_OR_WAIT { get; set; }
    public static string GAME_NO_CARDS { get; set; }
    public static string GAME_CANT_PUT_GET { get; set; }
    public static string GAME_CANT_PUT_WAIT { get; set; }
    public static string GAME_PUT_NO_MORE { get; set; }
    public static string GAME_NEW_CARDS { get; set; }
    public static string GAME_PUT_OR_CONTINUE { get; set; }
    public static string GAME_PUT_OR_GET_REST { get; set; }

    public static string GAME_ACCEPT { get; set; }
    public static string GAME_CANT_PUT_CONTINUE { get; set; }
    public static string GAME_GIVE_REQUEST { get; set; }
    public static string GAME_RESULT { get; set; }
    public static string GAME_OPPONENT_LEFT { get; set; }


    /// <summary>
    /// These are the last properties in the class. Any property added after them needs a
    /// Translation member of identical spelling if it is to be reached through EnumToString.
    /// </summary>
    public static string PRIVACY_POLICY { get; set; }
    public static string UPDATED_POLICY { get; set; }
    public static string TERMS_OF_USE { get; set; }
    

    /// <summary>
    /// Returns the text of the property whose name equals the uppercased source, or string.Empty
    /// when there is none. Example: "btn_play" becomes "BTN_PLAY", which matches that property, so
    /// its current value is returned. "no_such_key" becomes "NO_SUCH_KEY", GetProperty finds
    /// nothing, and the empty string comes back.
    /// </summary>
    public static string GetPopertyValue(string source)
    {
        // Uppercasing lets callers pass keys in any letter case, since every property name is
        // written in upper case. A null source throws here, before any lookup happens.
        string key = source.ToUpper();
        // GetProperty with only a name searches public instance and static properties and matches
        // the whole name exactly. A key that matches only part of a name, or is spelled
        // differently, yields null.
        PropertyInfo prop = typeof(UIStrings).GetProperty(key);
        // An unknown key is not treated as an error: the caller gets an empty string, so a
        // misspelled key shows up as blank text rather than an exception.
        if (prop == null)
            return string.Empty;

        // For a static property, GetValue ignores its target argument, so passing the key string
        // here has no effect on which value is read. The null second argument means the property
        // takes no index.
        object text = prop.GetValue(key, null);
        // The value is the property's current string. If it has never been assigned it is null,
        // and calling ToString on it throws NullReferenceException, so assignment must happen
        // before any lookup by name.
        return text.ToString();
    }

    /// <summary>
    /// Converts a Translation member to its text by using the member's name as the key. For
    /// example, Translation.BTN_SHOP becomes "BTN_SHOP" and returns the current value of BTN_SHOP.
    /// The result follows GetPopertyValue's rules: an empty string when no property has that name,
    /// and an exception when the property is unassigned. A number cast to Translation that names no
    /// member turns into a digit string such as "500", which matches no property and yields an
    /// empty string.
    /// </summary>
    public static string EnumToString(Translation translation)
    {
        return GetPopertyValue(translation.ToString());
    }


    /// <summary>
    /// Mirrors the property names so callers pick a string through a member name the compiler
    /// checks. The link to the properties is purely by spelling and is checked only at run time by
    /// the lookup. Member order and numeric values play no part in it.
    /// </summary>
    public enum Translation
    {
        DEFAULT_PLAYER_NAME,

        BTN_PLAY,
        BTN_STATISTICS,
        BTN_SHOP,
        BTN_RULES,
        BTN_TOP_50,
        BTN_SKIRMISH,
        BTN_CHALLENGES,
        BTN_CAMPAIGN,
        BTN_MULTIPLAYER,
        BTN_MATCHMAKER,
        BTN_HOST,
        BTN_JOIN,
        BTN_RANK,
        BTN_FRIENDS,
        BTN_LEAGUE,
        BTN_FB_LINK,
        BTN_FB_UNLINK,

        HEADER_MAIN_MENU,
        WIP_TITLE,
        WIP_BODY,

        LVL,
        EXP_POINTS,

        NAME_INPUT,
        NAME_OR_EMAIL_INPUT,
        PASSWORD_INPUT,
        EMAIL_INPUT,

        EMAIL,

        APP_QUIT_TITLE,
        APP_QUIT_BODY,

        VERSION,
        PROGRAMMING,
        GRAPHICS,
        CONTACT,

        UPDATE_AVAILABLE,
        UPDATE_AVAILABLE_MESSAGE,
        TECHNICAL_MAINTENANCE,
        TECHNICAL_MAINTENANCE_MESSAGE,
        NO_CONNECTION,
        NO_CONNECTION_MESSAGE,

        LOGIN,
        REGISTER,
        FORGOT_PASSWORD,
        RESET_PASSWORD,
        EMAIL_SEND,

        ACCOUNT_NOT_FOUND,
        ACCOUNT_BANNED,
        INVALID_PASSWORD,
        INVALID_USERNAME,
        INVALID_USERNAME_CHAR,
        WRONG_PASSWORD,
        EMAIL_NOT_AVAILABLE,
        USERNAME_NOT_AVAILABLE,
        WRONG_LOGIN,
        PLEASE_CHANGE_LOGIN,

        WARNING,
        NO_EMAIL_WARNING,
        LOGIN_ERROR,
        MUST_BE_LOGIN_IN,
        ALREADY_LOGIN_IN,
        CONTACT_US,
        LOGIN_REQ,
        CONGRATULATION,
        UNLOCKED_AVATAR,
        UNLOCKED_CARD,
        FB_LINKED,
        FB_UNLINKED,
        RATE_APP_TITLE,
        RATE_APP_BODY,
        RATE_US,

        LINK_ADVICE_TITLE,
        LINK_ADVICE_BODY,

        BUY_LIFE,
        CONFIRM_BUY_LIFE,
        BUY_LIFESAVER,
        CONFIRM_BUY_LIFESAVER,
        LIFESAVER_TITLE,
        LIFESAVER_USE,
        NEXT_CAMPAIGN,
        CAMPAIGN_INFO_TITLE,
        CAMPAIGN_INFO_BODY,

        NO_COINS,
        BUY_OR_WIN_COINS,
        NO_LIVES,
        BUY_LIVES_OR_WAIT,

        UNLOCK_AVATAR,
        CONFIRM_UNLOCK_AVATAR,
        BUY_BUNDLE,
        CONFIRM_BUY_BUNDLE,
        CLOSE_APP,
        ERROR,
        REJECT_AVATAR,
        CONFIRM_REJECT,
        EXIT,
        EXIT_CONFIRM,

        LAN_PLAYER_SEARCH,
        LAN_WAITING,
        LAN_START,
        HOST_NOT_FOUND,
        LAN_INFO,
        STOP_LAN,

        CONNECTION_LOST,
        CONNECTION_MAKE_SURE,
        CONNECTION_ABANDON,

        SORRY,
        NO_MORE_FRIENDS,
        ADD_FRIEND_TITLE,
        ENTER_NAME,
        ADD_FRIENDS,
        CREATE_ROOM,
        NO_FRIENDS,

        USERS_ALREADY_FRIENDS,
        CANT_ADD_YOURSELF,

        TOP50_INFO_TITLE,
        TOP50_INFO_BODY,

        NO_MORE_CCU,

        NEW_QUEST_IN,
        QUESTS_INFO,
        MM_NO_PLAYERS_TITLE,
        MM_NO_PLAYERS_BODY,

        /// <summary>
        /// Each RULE_ member has a matching _DESC member. They are separate keys, and the lookup
        /// never derives one from the other.
        /// </summary>
        RULE_DRAW,
        RULE_REVERSE,
        RULE_SKIPTURN,
        RULE_WILDCARD,
        RULE_DEMANDSUIT,
        RULE_DEMANDRANK,
        RULE_DRAW_DESC,
        RULE_REVERSE_DESC,
        RULE_SKIPTURN_DESC,
        RULE_WILDCARD_DESC,
        RULE_DEMANDSUIT_DESC,
        RULE_DEMANDRANK_DESC,

        TUTORIAL,
        WANNA_PLAY_TUTORIAL,
        FINISH_TUTORIAL,
        FINISH_TUTORIAL_CONFIRM,
        SKIP,
        NEXT,

        TUTORIAL_INTRODUCTION_TITLE,
        TUTORIAL_INTRODUCTION_BODY,

        TUTORIAL_SORT_TITLE,
        TUTORIAL_SORT_BODY,

        TUTORIAL_DISCARD_TITLE,
        TUTORIAL_DISCARD_BODY,

        TUTORIAL_TIP_TITLE,
        TUTORIAL_TIP_BODY,

        TUTORIAL_ACCEPT_TITLE,
        TUTORIAL_ACCEPT_BODY,

        TUTORIAL_DEMAND_TITLE,
        TUTORIAL_DEMAND_BODY,

        TUTORIAL_PANEL_TITLE,
        TUTORIAL_PANEL_BODY,

        TUTORIAL_ICON_TITLE,
        TUTORIAL_ICON_BODY,

        TUTORIAL_DRAW_TITLE,
        TUTORIAL_DRAW_BODY,

        TUTORIAL_TAKE_TITLE,
        TUTORIAL_TAKE_BODY,

        TUTORIAL_SCROLLING_TITLE,
        TUTORIAL_SCROLLING_BODY,

        TUTORIAL_COMBINE_TITLE,
        TUTORIAL_COMBINE_BODY,

        TUTORIAL_REVERSE_TITLE,
        TUTORIAL_REVERSE_BODY,

        TUTORIAL_CLEAR_TITLE,
        TUTORIAL_CLEAR_BODY,

        TUTORIAL_BLOCK_TITLE,
        TUTORIAL_BLOCK_BODY,

        TUTORIAL_FREE_TITLE,
        TUTORIAL_FREE_BODY,

        TUTORIAL_LIFELINE_TITLE,
        TUTORIAL_LIFELINE_BODY,

        TUTORIAL_FINISH_TITLE,
        TUTORIAL_FINISH_BODY,

        CHALLENGE_WIN_CAMPAIGN,
        CHALLENGE_WIN_QUICK_MATCH,
        CHALLENGE_MAKE_STREAK,
        CHALLENGE_WIN_AND_DRAW_LESS_THAN,
        CHALLENGE_DEFEAT_BOSS,

        GAME_CANT_DO_MUST_WAIT,
        GAME_TURNS,
        GAME_MORE,
        GAME_WAIT_FOR,
        GAME_PUT_MORE,
        GAME_HAS_CARD,
        GAME_PUT_OR_GET,
        GAME_CARD,
        GAME_CARDS,
        GAME_PUT_OR_WAIT,
        GAME_NO_CARDS,
        GAME_CANT_PUT_GET,
        GAME_CANT_PUT_WAIT,
        GAME_PUT_NO_MORE,
        GAME_NEW_CARDS,
        GAME_PUT_OR_CONTINUE,
        GAME_PUT_OR_GET_REST,

        GAME_ACCEPT,
        GAME_CANT_PUT_CONTINUE,
        GAME_GIVE_REQUEST,
        GAME_RESULT,
        GAME_OPPONENT_LEFT,


        PRIVACY_POLICY,
        UPDATED_POLICY,
        /// <summary>
        /// TERMS_OF_USE is the last member and has no trailing comma. A member added after it needs
        /// a comma here and a property of the same name above.
        /// </summary>
        TERMS_OF_USE
    }

}
