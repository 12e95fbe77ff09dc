// Stand-in for the PlayFab title (the game's server): accounts, currencies, catalogs, statistics, friends and cloud scripts, held in process and saved as JSON under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using PlayFab.ClientModels;
using PlayFab.Json;
using UnityEngine;
using Random = System.Random;

namespace PlayFab.Internal
{
    internal static class Title
    {
        // Periodic statistics count their periods from this Monday.
        private static readonly DateTime _resetEpoch = new DateTime(2018, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        private static readonly JsonSerializer _argsSerializer = JsonSerializer.Create(new JsonSerializerSettings { Converters = { new StringEnumConverter() } });
        private static Random _random;
        private static double _lastClock;
        private static TitleConfig _config;
        private static TitleState _state;
        private static string _path;
        private static Account _player;

        public static TitleConfig Config => _config ??= JsonConvert.DeserializeObject<TitleConfig>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "PlayFab", "title.json")));

        public static bool LoggedIn
        {
            get
            {
                Load();
                return _player != null;
            }
        }

        // The title's clock runs with the game's simulated clock: real time plus all simulated time this title has seen.
        private static DateTime Now
        {
            get
            {
                double t = Time.RealTime;
                _state.ClockOffset += t >= _lastClock ? t - _lastClock : t;
                _lastClock = t;
                return DateTime.UtcNow.AddSeconds(_state.ClockOffset);
            }
        }

        private static Account Player => _player ?? throw Fail(PlayFabErrorCode.NotAuthenticated, "Must be logged in to call this method");

        // A new persistentDataPath is a new title (and no one logged in).
        public static void Load()
        {
            string path = Path.Combine(Application.persistentDataPath, "PlayFabTitle.json");
            if (path == _path)
            {
                return;
            }
            _path = path;
            _player = null;
            _lastClock = Time.RealTime;
            // Fixed seed: a fresh title draws the same ids, quests and campaigns, so runs repeat.
            _random = new Random(1);
            _state = File.Exists(path) ? JsonConvert.DeserializeObject<TitleState>(File.ReadAllText(path)) : new TitleState();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_path));
            File.WriteAllText(_path, JsonConvert.SerializeObject(_state, Formatting.Indented));
        }

        private static PlayFabException Fail(PlayFabErrorCode code, string message, string detailKey = null)
        {
            return new PlayFabException(code, message, detailKey);
        }

        private static bool Same(string a, string b)
        {
            return a != null && b != null && string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        private static string Hash(string password)
        {
            return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(password ?? string.Empty)));
        }

        #region Accounts
        public static LoginResult LoginWithDevice(string deviceId, bool create)
        {
            if (string.IsNullOrEmpty(deviceId))
            {
                throw Fail(PlayFabErrorCode.InvalidParams, "AndroidDeviceId is required", "AndroidDeviceId");
            }
            Account account = _state.Accounts.Find(a => a.DeviceId == deviceId);
            if (account == null)
            {
                if (!create)
                {
                    throw Fail(PlayFabErrorCode.AccountNotFound, "User not found");
                }
                account = NewAccount();
                account.DeviceId = deviceId;
            }
            return SignIn(account);
        }

        public static LoginResult LoginWithPassword(string username, string email, string password)
        {
            Account account = _state.Accounts.Find(a => Same(a.Username, username) || Same(a.Email, email)) ?? throw Fail(PlayFabErrorCode.AccountNotFound, "User not found");
            if (account.PasswordHash != Hash(password))
            {
                throw email == null ? Fail(PlayFabErrorCode.InvalidUsernameOrPassword, "Invalid username or password")
                    : Fail(PlayFabErrorCode.InvalidEmailOrPassword, "Invalid email address or password");
            }
            return SignIn(account);
        }

        /// <summary>
        /// Every Facebook login fails here, whatever token is given. The service accepts a token
        /// that Facebook validates.
        /// </summary>
        public static LoginResult LoginWithFacebook()
        {
            throw Fail(PlayFabErrorCode.InvalidFacebookToken, "Invalid Facebook access token");
        }

        public static RegisterPlayFabUserResult Register(RegisterPlayFabUserRequest r)
        {
            CheckCredentials(r.Username, r.Password, r.Email, r.RequireBothUsernameAndEmail ?? true);
            if (r.DisplayName != null)
            {
                CheckDisplayName(r.DisplayName, null);
            }
            Account account = NewAccount();
            account.Username = r.Username;
            account.Email = r.Email;
            account.PasswordHash = Hash(r.Password);
            account.DisplayName = r.DisplayName;
            // Only SessionTicket is filled. The service also returns the new PlayFabId and
            // Username.
            return new RegisterPlayFabUserResult { SessionTicket = SignIn(account).SessionTicket };
        }

        public static AddUsernamePasswordResult AddUsernamePassword(AddUsernamePasswordRequest r)
        {
            Account account = Player;
            if (account.Username != null)
            {
                throw Fail(PlayFabErrorCode.AccountAlreadyLinked, "This account already has a username");
            }
            CheckCredentials(r.Username, r.Password, r.Email, true);
            account.Username = r.Username;
            account.Email = r.Email;
            account.PasswordHash = Hash(r.Password);
            return new AddUsernamePasswordResult { Username = r.Username };
        }

        public static UpdateUserTitleDisplayNameResult UpdateDisplayName(string name)
        {
            CheckDisplayName(name, Player);
            Player.DisplayName = name;
            return new UpdateUserTitleDisplayNameResult { DisplayName = name };
        }

        public static LinkAndroidDeviceIDResult LinkDevice(string deviceId, bool force)
        {
            Account account = Player;
            if (string.IsNullOrEmpty(deviceId))
            {
                throw Fail(PlayFabErrorCode.InvalidParams, "AndroidDeviceId is required", "AndroidDeviceId");
            }
            Account other = _state.Accounts.Find(a => a.DeviceId == deviceId && a != account);
            if (other != null && !force)
            {
                throw Fail(PlayFabErrorCode.LinkedAccountAlreadyClaimed, "This device is linked to another account");
            }
            if (other != null)
            {
                other.DeviceId = null;
            }
            account.DeviceId = deviceId;
            return new LinkAndroidDeviceIDResult();
        }

        public static UnlinkAndroidDeviceIDResult UnlinkDevice(string deviceId)
        {
            Account account = Player;
            if (account.DeviceId == null || (deviceId != null && deviceId != account.DeviceId))
            {
                throw Fail(PlayFabErrorCode.DeviceNotLinked, "This device is not linked to the account");
            }
            account.DeviceId = null;
            return new UnlinkAndroidDeviceIDResult();
        }

        /// <summary>
        /// No account here can hold a Facebook link, so a logged-in player always gets
        /// AccountNotLinked.
        /// </summary>
        public static UnlinkFacebookAccountResult UnlinkFacebook()
        {
            Account account = Player;
            throw Fail(PlayFabErrorCode.AccountNotLinked, "No Facebook account is linked to " + account.PlayFabId);
        }

        public static SendAccountRecoveryEmailResult SendRecoveryEmail(string email)
        {
            Account account = _state.Accounts.Find(a => Same(a.Email, email)) ?? throw Fail(PlayFabErrorCode.AccountNotFound, "No account has this e-mail address");
            // Nothing is sent: the request is only written to the Unity log, whereas the service
            // e-mails the player.
            Debug.Log("PlayFab: account recovery e-mail sent to " + account.Email + " for " + account.Username);
            return new SendAccountRecoveryEmailResult();
        }

        public static GetAccountInfoResult GetAccountInfo()
        {
            _ = Player;
            // The result is empty, unlike the service, which returns the player's AccountInfo.
            return new GetAccountInfoResult();
        }

        private static Account NewAccount()
        {
            string id;
            do
            {
                id = _random.Next().ToString("X8") + _random.Next().ToString("X8");
            }
            while (_state.Accounts.Any(a => a.PlayFabId == id));
            var account = new Account { PlayFabId = id };
            foreach (var currency in Config.Currencies)
            {
                account.Currencies[currency.Key] = currency.Value.Start;
            }
            foreach (StartItem item in Config.StartItems)
            {
                Grant(account, item.Catalog, item.ItemId, null, 0);
            }
            _state.Accounts.Add(account);
            return account;
        }

        private static LoginResult SignIn(Account account)
        {
            _player = account;
            // No method of this class checks the ticket. The account passed in becomes the single
            // logged-in player, replacing any other.
            return new LoginResult { SessionTicket = account.PlayFabId + "-" + Guid.NewGuid().ToString("N") };
        }

        private static void CheckCredentials(string username, string password, string email, bool requireEmail)
        {
            if (username == null || username.Length < 3 || username.Length > 20 || !username.All(char.IsLetterOrDigit))
            {
                throw Fail(PlayFabErrorCode.InvalidUsername, "Username must be 3 to 20 letters or digits", "Username");
            }
            if (password == null || password.Length < 6 || password.Length > 100)
            {
                throw Fail(PlayFabErrorCode.InvalidPassword, "Password must be 6 to 100 characters", "Password");
            }
            if ((requireEmail || email != null) && (email == null || !email.Contains('@')))
            {
                throw Fail(PlayFabErrorCode.InvalidEmailAddress, "Email address is not valid", "Email");
            }
            if (_state.Accounts.Any(a => Same(a.Username, username)))
            {
                throw Fail(PlayFabErrorCode.UsernameNotAvailable, "Username not available", "Username");
            }
            if (_state.Accounts.Any(a => Same(a.Email, email)))
            {
                throw Fail(PlayFabErrorCode.EmailAddressNotAvailable, "Email address not available", "Email");
            }
        }

        private static void CheckDisplayName(string name, Account owner)
        {
            if (name == null || name.Length < 3 || name.Length > 25)
            {
                throw Fail(PlayFabErrorCode.InvalidParams, "Display name must be 3 to 25 characters", "DisplayName");
            }
            if (_state.Accounts.Any(a => a != owner && Same(a.DisplayName, name)))
            {
                throw Fail(PlayFabErrorCode.NameNotAvailable, "Name not available", "DisplayName");
            }
        }

        private static UserAccountInfo AccountInfo(Account a)
        {
            return new UserAccountInfo
            {
                Username = a.Username,
                AndroidDeviceInfo = a.DeviceId == null ? null : new UserAndroidDeviceInfo { AndroidDeviceId = a.DeviceId }
            };
        }

        private static PlayerProfileModel Profile(Account a, PlayerProfileViewConstraints c)
        {
            return new PlayerProfileModel
            {
                PlayerId = a.PlayFabId,
                DisplayName = c == null || c.ShowDisplayName ? a.DisplayName : null,
                AvatarUrl = c == null || c.ShowAvatarUrl ? a.AvatarUrl : null
            };
        }

        public static EmptyResponse UpdateAvatarUrl(string url)
        {
            Player.AvatarUrl = url;
            return new EmptyResponse();
        }

        public static GetPlayerCombinedInfoResult CombinedInfo(GetPlayerCombinedInfoRequestParams p)
        {
            Account a = Player;
            // Only six request flags are read. Any other flag in the request parameters is
            // ignored.
            var payload = new GetPlayerCombinedInfoResultPayload
            {
                AccountInfo = p.GetUserAccountInfo ? AccountInfo(a) : null,
                UserInventory = p.GetUserInventory ? Inventory(a) : null,
                UserVirtualCurrency = p.GetUserVirtualCurrency ? Balances(a) : null,
                UserVirtualCurrencyRechargeTimes = p.GetUserVirtualCurrency ? RechargeTimes(a) : null,
                UserReadOnlyData = p.GetUserReadOnlyData ? new Dictionary<string, UserDataRecord>(a.ReadOnlyData) : null,
                PlayerStatistics = p.GetPlayerStatistics ? a.Statistics.Keys.Select(n => Stat(a, n)).Where(s => s != null).ToList() : null,
                PlayerProfile = p.GetPlayerProfile ? Profile(a, null) : null
            };
            return new GetPlayerCombinedInfoResult { InfoResultPayload = payload };
        }
        #endregion

        #region Currencies and items
        private static int Balance(Account a, string code)
        {
            Recharge(a, code);
            return a.Currencies.TryGetValue(code, out int balance) ? balance : 0;
        }

        // A currency below its RechargeMax regains one unit per RechargeTime seconds since it went below.
        private static void Recharge(Account a, string code)
        {
            if (!Config.Currencies.TryGetValue(code, out CurrencyConfig c) || c.RechargeMax <= 0)
            {
                return;
            }
            int balance = a.Currencies.GetValueOrDefault(code);
            DateTime now = Now;
            if (balance >= c.RechargeMax)
            {
                a.RechargeStart.Remove(code);
                return;
            }
            if (!a.RechargeStart.TryGetValue(code, out DateTime start))
            {
                a.RechargeStart[code] = now;
                return;
            }
            int gained = (int)((now - start).TotalSeconds / c.RechargeTime);
            if (gained > 0)
            {
                a.Currencies[code] = Math.Min(c.RechargeMax, balance + gained);
                a.RechargeStart[code] = start.AddSeconds((double)gained * c.RechargeTime);
                Recharge(a, code);
            }
        }

        private static int Modify(Account a, string code, int amount)
        {
            if (code == null || !Config.Currencies.ContainsKey(code))
            {
                throw Fail(PlayFabErrorCode.InvalidVirtualCurrency, "Unknown virtual currency " + code);
            }
            int balance = Balance(a, code) + amount;
            if (balance < 0)
            {
                throw Fail(PlayFabErrorCode.InsufficientFunds, "Insufficient funds in " + code);
            }
            a.Currencies[code] = balance;
            Recharge(a, code);
            return balance;
        }

        private static Dictionary<string, int> Balances(Account a)
        {
            return Config.Currencies.Keys.ToDictionary(c => c, c => Balance(a, c));
        }

        private static Dictionary<string, VirtualCurrencyRechargeTime> RechargeTimes(Account a)
        {
            var times = new Dictionary<string, VirtualCurrencyRechargeTime>();
            DateTime now = Now;
            foreach (var c in Config.Currencies.Where(c => c.Value.RechargeMax > 0))
            {
                Recharge(a, c.Key);
                int seconds = a.RechargeStart.TryGetValue(c.Key, out DateTime start) ? (int)Math.Ceiling(c.Value.RechargeTime - (now - start).TotalSeconds) : 0;
                // SecondsToRecharge is left unset, though the service fills it beside
                // RechargeTime.
                times[c.Key] = new VirtualCurrencyRechargeTime { RechargeMax = c.Value.RechargeMax, RechargeTime = now.AddSeconds(seconds) };
            }
            return times;
        }

        public static ModifyUserVirtualCurrencyResult ModifyCurrency(string code, int amount, int sign)
        {
            if (amount <= 0)
            {
                throw Fail(PlayFabErrorCode.InvalidParams, "Amount must be positive", "Amount");
            }
            Modify(Player, code, sign * amount);
            // Only BalanceChange is filled. The service's result also carries the new Balance, the
            // currency code and the player id.
            return new ModifyUserVirtualCurrencyResult { BalanceChange = sign * amount };
        }

        public static GetUserInventoryResult GetInventory()
        {
            // No items are listed because Inventory stays unset. The service returns the player's
            // item instances alongside the currencies.
            return new GetUserInventoryResult { VirtualCurrency = Balances(Player), VirtualCurrencyRechargeTimes = RechargeTimes(Player) };
        }

        private static List<ItemInstance> Inventory(Account a)
        {
            return a.Inventory.Select(i => JsonConvert.DeserializeObject<ItemInstance>(JsonConvert.SerializeObject(i))).ToList();
        }

        private static CatalogEntry FindItem(string catalog, string itemId)
        {
            return (catalog != null && Config.Catalogs.TryGetValue(catalog, out var items) ? items.Find(i => i.ItemId == itemId) : null)
                ?? throw Fail(PlayFabErrorCode.ItemNotFound, "Item " + itemId + " not found in catalog " + catalog);
        }

        private static StoreConfig FindStore(string catalog, string storeId)
        {
            return storeId != null && Config.Stores.TryGetValue(storeId, out StoreConfig store) && store.Catalog == catalog
                ? store : throw Fail(PlayFabErrorCode.StoreNotFound, "Store " + storeId + " not found in catalog " + catalog);
        }

        // A bundle entry credits its currencies instead of going into the inventory.
        private static ItemInstance Grant(Account a, string catalog, string itemId, string currency, uint price)
        {
            CatalogEntry entry = FindItem(catalog, itemId);
            var item = new ItemInstance
            {
                ItemId = itemId,
                ItemInstanceId = (++_state.NextItemId).ToString("X16"),
                CatalogVersion = catalog,
                DisplayName = entry.DisplayName ?? itemId,
                UnitCurrency = currency,
                UnitPrice = price,
                BundleContents = new List<string>(),
                CustomData = entry.CustomData == null ? null : new Dictionary<string, string>(entry.CustomData)
            };
            if (entry.Bundle == null)
            {
                a.Inventory.Add(item);
            }
            foreach (var credit in entry.Bundle ?? new Dictionary<string, int>())
            {
                Modify(a, credit.Key, credit.Value);
                item.BundleContents.Add(credit.Key);
            }
            return item;
        }

        public static GetStoreItemsResult GetStore(string catalog, string storeId)
        {
            _ = Player;
            StoreConfig store = FindStore(catalog, storeId);
            return new GetStoreItemsResult
            {
                Store = store.Items.Select(id => new StoreItem { ItemId = id, VirtualCurrencyPrices = new Dictionary<string, uint>(FindItem(catalog, id).Prices) }).ToList()
            };
        }

        public static PurchaseItemResult Purchase(PurchaseItemRequest r)
        {
            Account a = Player;
            CatalogEntry entry = FindItem(r.CatalogVersion, r.ItemId);
            if (r.StoreId != null && !FindStore(r.CatalogVersion, r.StoreId).Items.Contains(r.ItemId))
            {
                throw Fail(PlayFabErrorCode.ItemNotFound, "Item " + r.ItemId + " is not sold in store " + r.StoreId);
            }
            if (r.VirtualCurrency == null || !Config.Currencies.ContainsKey(r.VirtualCurrency) || !entry.Prices.TryGetValue(r.VirtualCurrency, out uint price))
            {
                throw Fail(PlayFabErrorCode.WrongVirtualCurrency, "Item " + r.ItemId + " is not sold for " + r.VirtualCurrency);
            }
            if (price != r.Price)
            {
                throw Fail(PlayFabErrorCode.WrongPrice, "Item " + r.ItemId + " costs " + price + " " + r.VirtualCurrency);
            }
            Modify(a, r.VirtualCurrency, -(int)price);
            return new PurchaseItemResult { Items = new List<ItemInstance> { Grant(a, r.CatalogVersion, r.ItemId, r.VirtualCurrency, price) } };
        }

        public static ConsumeItemResult Consume(string instanceId, int count)
        {
            Account a = Player;
            ItemInstance item = a.Inventory.Find(i => i.ItemInstanceId == instanceId) ?? throw Fail(PlayFabErrorCode.ItemNotFound, "Item instance " + instanceId + " not found");
            if (count <= 0 || (item.RemainingUses ?? 0) < count)
            {
                throw Fail(PlayFabErrorCode.NoRemainingUses, "Item " + item.ItemId + " has no " + count + " uses left");
            }
            item.RemainingUses -= count;
            if (item.RemainingUses == 0)
            {
                a.Inventory.Remove(item);
            }
            // The result is empty. The service returns the instance id and the uses left.
            return new ConsumeItemResult();
        }
        #endregion

        #region Statistics, leaderboards, friends, data
        private static uint Period(string name)
        {
            return Config.StatisticResetDays.TryGetValue(name, out int days) ? (uint)((Now - _resetEpoch).TotalDays / days) : 0;
        }

        private static DateTime? NextReset(string name)
        {
            return Config.StatisticResetDays.TryGetValue(name, out int days) ? _resetEpoch.AddDays((Period(name) + 1) * days) : null;
        }

        // The value of the current period, null when the player has none.
        private static StatisticValue Stat(Account a, string name)
        {
            return a.Statistics.TryGetValue(name, out StatisticValue s) && s.Version == Period(name) ? s : null;
        }

        private static void SetStat(Account a, string name, int value)
        {
            a.Statistics[name] = new StatisticValue { StatisticName = name, Value = value, Version = Period(name) };
        }

        private static void AddStat(Account a, string name, int delta)
        {
            StatisticValue s = Stat(a, name);
            if (s != null || delta != 0)
            {
                SetStat(a, name, (s?.Value ?? 0) + delta);
            }
        }

        public static UpdatePlayerStatisticsResult UpdateStatistics(List<StatisticUpdate> updates)
        {
            Account a = Player;
            foreach (StatisticUpdate u in updates)
            {
                SetStat(a, u.StatisticName, u.Value);
            }
            return new UpdatePlayerStatisticsResult();
        }

        private static List<PlayerLeaderboardEntry> Leaderboard(string statistic, PlayerProfileViewConstraints c, out DateTime? nextReset, bool withPlayer = false)
        {
            Account player = Player;
            nextReset = NextReset(statistic);
            var rows = _state.Accounts.Select(a => (account: a, stat: Stat(a, statistic))).Where(x => x.stat != null || (withPlayer && x.account == player));
            return rows.OrderByDescending(x => x.stat?.Value ?? 0).Select((x, i) => new PlayerLeaderboardEntry
            {
                PlayFabId = x.account.PlayFabId,
                DisplayName = x.account.DisplayName,
                Position = i,
                StatValue = x.stat?.Value ?? 0,
                Profile = Profile(x.account, c)
            }).ToList();
        }

        public static GetLeaderboardResult GetLeaderboard(GetLeaderboardRequest r)
        {
            List<PlayerLeaderboardEntry> board = Leaderboard(r.StatisticName, r.ProfileConstraints, out DateTime? reset);
            return new GetLeaderboardResult { Leaderboard = board.Skip(r.StartPosition).Take(r.MaxResultsCount ?? 10).ToList(), NextReset = reset };
        }

        public static GetLeaderboardAroundPlayerResult GetLeaderboardAroundPlayer(GetLeaderboardAroundPlayerRequest r)
        {
            List<PlayerLeaderboardEntry> board = Leaderboard(r.StatisticName, r.ProfileConstraints, out DateTime? reset, true);
            int count = r.MaxResultsCount ?? 10;
            int index = board.FindIndex(e => e.PlayFabId == Player.PlayFabId);
            int start = Math.Max(0, Math.Min(index - count / 2, board.Count - count));
            return new GetLeaderboardAroundPlayerResult { Leaderboard = board.Skip(start).Take(count).ToList(), NextReset = reset };
        }

        public static AddFriendResult AddFriend(AddFriendRequest r)
        {
            Account a = Player;
            // Friends can be found only by username here. The service also accepts a PlayFab id,
            // an e-mail or a display name.
            Account friend = _state.Accounts.Find(f => Same(f.Username, r.FriendUsername)) ?? throw Fail(PlayFabErrorCode.AccountNotFound, "User not found");
            if (a.Friends.Contains(friend.PlayFabId))
            {
                throw Fail(PlayFabErrorCode.UsersAlreadyFriends, "Users are already friends");
            }
            a.Friends.Add(friend.PlayFabId);
            return new AddFriendResult { Created = true };
        }

        public static RemoveFriendResult RemoveFriend(string id)
        {
            if (!Player.Friends.Remove(id))
            {
                throw Fail(PlayFabErrorCode.AccountNotFound, "No friend with id " + id);
            }
            return new RemoveFriendResult();
        }

        public static GetFriendsListResult GetFriends()
        {
            var friends = Player.Friends.Select(id => _state.Accounts.Find(a => a.PlayFabId == id)).Where(f => f != null);
            return new GetFriendsListResult { Friends = friends.Select(f => new FriendInfo { FriendPlayFabId = f.PlayFabId, Username = f.Username }).ToList() };
        }

        public static GetUserDataResult GetReadOnlyData()
        {
            _ = Player;
            // The result is empty even though the account keeps read-only data records. The
            // service returns them in Data.
            return new GetUserDataResult();
        }

        public static GetTitleDataResult GetTitleData()
        {
            _ = Player;
            // No title data is returned, whereas the service returns the title's key-value data.
            return new GetTitleDataResult();
        }

        public static GetTimeResult GetTime()
        {
            _ = Player;
            // The time is shifted by the simulated clock offset, so it can run ahead of real UTC,
            // unlike the service's server time.
            return new GetTimeResult { Time = Now };
        }

        public static WriteEventResponse WriteEvent()
        {
            _ = Player;
            // The event is not stored or forwarded anywhere.
            return new WriteEventResponse();
        }

        public static T RefuseReceipt<T>()
        {
            _ = Player;
            // Every receipt is refused for a logged-in player, and its content is not looked at.
            throw Fail(PlayFabErrorCode.InvalidReceipt, "The store receipt is not valid");
        }

        public static GetTitleNewsResult GetNews()
        {
            _ = Player;
            return new GetTitleNewsResult { News = Config.News.Take(10).Select(n => new TitleNewsItem { NewsId = n.NewsId, Title = n.Title, Body = n.Body.ToString(Formatting.None) }).ToList() };
        }

        private static T Data<T>(Account a, string key) where T : JToken
        {
            return a.ReadOnlyData.TryGetValue(key, out UserDataRecord r) ? (T)JsonConvert.DeserializeObject<JToken>(r.Value, new JsonSerializerSettings { DateParseHandling = DateParseHandling.None }) : null;
        }

        private static void SetData(Account a, string key, JToken value)
        {
            // Only Value is set. The service also stamps LastUpdated and Permission on each
            // record.
            a.ReadOnlyData[key] = new UserDataRecord { Value = value.Type == JTokenType.String ? (string)value : value.ToString(Formatting.None) };
        }
        #endregion

        #region Cloud script
        public static ExecuteCloudScriptResult Execute(ExecuteCloudScriptRequest r)
        {
            Account a = Player;
            JObject args = r.FunctionParameter == null ? new JObject() : JObject.FromObject(r.FunctionParameter, _argsSerializer);
            JObject answer;
            // The cloud script functions are the fixed cases below rather than scripts uploaded to
            // the title.
            switch (r.FunctionName)
            {
                case "onValidateVersion":
                    answer = new JObject { ["messageValue"] = _state.Maintenance ? "test" : _state.Version };
                    break;
                case "onQuestsAdd":
                    answer = AddQuests(a);
                    break;
                case "onRemoveQuest":
                    answer = RemoveQuest(a, (string)args["quest"]?["type"]);
                    break;
                case "onQuestsRewardClaim":
                    answer = ClaimQuestsReward(a);
                    break;
                case "onCreateCampaignData":
                    answer = new JObject { ["campaign"] = Data<JObject>(a, "CURRENT_CAMPAIGN") ?? CreateCampaign(a) };
                    break;
                case "onCustomizePlayer":
                    SetCostume(a, args["userCostume"]);
                    SetData(a, "DECK_PRESET", args["selectedDeck"]);
                    answer = new JObject();
                    break;
                case "onUpdateCostume":
                    SetCostume(a, args["userCostume"]);
                    answer = new JObject();
                    break;
                case "onUpdateChallengeProgress":
                    answer = UpdateQuest(a, args["quest"] as JObject);
                    break;
                case "onMatchEnd":
                    answer = MatchEnd(a, args);
                    break;
                default:
                    throw Fail(PlayFabErrorCode.InvalidParams, "No function named " + r.FunctionName + " was found to execute", "FunctionName");
            }
            return new ExecuteCloudScriptResult { FunctionResult = JsonWrapper.ToPlain(answer) };
        }

        // New quests from the title's templates, one CS charge each, up to the CS RechargeMax quests.
        private static JObject AddQuests(Account a)
        {
            JArray quests = Data<JArray>(a, "CURRENT_QUESTS") ?? new JArray();
            var free = Config.QuestTemplates.Where(t => !quests.Any(q => Same((string)q["type"], (string)t["type"]))).ToList();
            while (quests.Count < Config.Currencies["CS"].RechargeMax && free.Count > 0 && Balance(a, "CS") > 0)
            {
                JObject template = free[_random.Next(free.Count)];
                free.Remove(template);
                var quest = (JObject)template.DeepClone();
                quest["currProgress"] = 0;
                quests.Add(quest);
                Modify(a, "CS", -1);
            }
            JObject reward = Data<JObject>(a, "CURRENT_QUESTS_REWARD") ?? NewQuestsReward(0);
            SetData(a, "CURRENT_QUESTS", quests);
            SetData(a, "CURRENT_QUESTS_REWARD", reward);
            return new JObject { ["quests"] = quests, ["reward"] = reward };
        }

        private static JObject NewQuestsReward(int id)
        {
            var reward = (JObject)Config.QuestRewards[id % Config.QuestRewards.Count].DeepClone();
            reward["id"] = id;
            reward["currProgress"] = 0;
            return reward;
        }

        // A finished quest leaves the list and moves the quests reward on by one.
        private static JObject RemoveQuest(Account a, string type)
        {
            JArray quests = Data<JArray>(a, "CURRENT_QUESTS") ?? new JArray();
            JToken quest = quests.FirstOrDefault(q => Same((string)q["type"], type));
            if (quest != null)
            {
                quests.Remove(quest);
                SetData(a, "CURRENT_QUESTS", quests);
                JObject reward = Data<JObject>(a, "CURRENT_QUESTS_REWARD");
                if (reward != null && (int)quest["currProgress"] >= (int)quest["cap"])
                {
                    reward["currProgress"] = Math.Min((int)reward["cap"], (int)reward["currProgress"] + 1);
                    SetData(a, "CURRENT_QUESTS_REWARD", reward);
                }
            }
            return new JObject { ["removed"] = quest != null };
        }

        private static JObject ClaimQuestsReward(Account a)
        {
            JObject reward = Data<JObject>(a, "CURRENT_QUESTS_REWARD");
            if (reward == null || (int)reward["currProgress"] < (int)reward["cap"])
            {
                return new JObject { ["sc"] = 0, ["gc"] = 0 };
            }
            Modify(a, "SC", (int)reward["sc"]);
            Modify(a, "GC", (int)reward["gc"]);
            SetData(a, "CURRENT_QUESTS_REWARD", NewQuestsReward((int)reward["id"] + 1));
            return new JObject { ["sc"] = reward["sc"], ["gc"] = reward["gc"] };
        }

        private static JObject UpdateQuest(Account a, JObject sent)
        {
            JArray quests = Data<JArray>(a, "CURRENT_QUESTS") ?? new JArray();
            JToken quest = quests.FirstOrDefault(q => Same((string)q["type"], (string)sent?["type"]));
            if (quest != null)
            {
                quest["currProgress"] = Math.Min((int)quest["cap"], (int)sent["currProgress"]);
                SetData(a, "CURRENT_QUESTS", quests);
            }
            return new JObject { ["quest"] = quest };
        }

        // Length and boss from the title's lists; a boss the player does not own yet when there is one.
        private static JObject CreateCampaign(Account a)
        {
            int length = Config.CampaignLengths[_random.Next(Config.CampaignLengths.Count)];
            var bosses = Config.CampaignBosses.Where(b => !a.Inventory.Any(i => i.CatalogVersion == "CostumePresets" && i.ItemId == b)).ToList();
            if (bosses.Count == 0)
            {
                bosses = Config.CampaignBosses;
            }
            var campaign = new JObject
            {
                ["length"] = length,
                ["currProgress"] = 0,
                ["opponent"] = bosses[_random.Next(bosses.Count)],
                ["stars"] = new JArray(new int[length])
            };
            SetData(a, "CURRENT_CAMPAIGN", campaign);
            return campaign;
        }

        private static void SetCostume(Account a, JToken costume)
        {
            SetData(a, "AVATAR_PRESET", costume);
            a.AvatarUrl = costume.ToString(Formatting.None);
        }

        private static JObject MatchEnd(Account a, JObject args)
        {
            AddStat(a, "EXP", (int?)args["exp"] ?? 0);
            AddStat(a, "WON", (int?)args["won"] ?? 0);
            AddStat(a, "MATCHES", (int?)args["matchCount"] ?? 0);
            AddStat(a, "Ads Viewed", (int?)args["rewardClaimedCount"] ?? 0);
            AddStat(a, "TOP_50_WEEKLY", (int?)args["playerScore"] ?? 0);
            SetStat(a, "WInStreak", (int?)args["playerStreak"] ?? 0);
            Modify(a, "SC", Math.Max(0, (int?)args["score"] ?? 0));

            foreach (var medal in (args["medal"] as JObject)?.Properties() ?? Enumerable.Empty<JProperty>())
            {
                bool known = Config.Catalogs["CostumePresets"].Any(i => i.ItemId == medal.Name);
                if (known && !a.Inventory.Any(i => i.CatalogVersion == "CostumePresets" && i.ItemId == medal.Name))
                {
                    Grant(a, "CostumePresets", medal.Name, null, 0);
                }
            }
            foreach (JToken deck in (args["deckReward"] as JArray) ?? new JArray())
            {
                string preset = (string)deck["Preset"];
                if (Config.Catalogs["DeckPresets"].Any(i => i.ItemId == preset))
                {
                    ItemInstance item = a.Inventory.Find(i => i.CatalogVersion == "DeckPresets" && i.ItemId == preset) ?? Grant(a, "DeckPresets", preset, null, 0);
                    item.CustomData ??= new Dictionary<string, string>();
                    item.CustomData["ITEM_PROGRESS"] = deck["Progress"].ToString(Formatting.None);
                }
            }

            JArray quests = Data<JArray>(a, "CURRENT_QUESTS");
            if (quests != null && args["playerChallenges"] is JArray challenges)
            {
                foreach (JToken quest in quests.Where(q => challenges.Any(c => Same((string)c, (string)q["type"]))))
                {
                    int progress = Same((string)quest["type"], "make_streak") ? (int?)args["playerStreak"] ?? 0 : (int)quest["currProgress"] + 1;
                    quest["currProgress"] = Math.Min((int)quest["cap"], progress);
                }
                SetData(a, "CURRENT_QUESTS", quests);
            }

            int stage = (int?)args["stageIndex"] ?? 0;
            JObject campaign = Data<JObject>(a, "CURRENT_CAMPAIGN");
            if (stage > 0 && campaign != null && stage <= (int)campaign["length"])
            {
                campaign["currProgress"] = Math.Max((int)campaign["currProgress"], stage);
                campaign["stars"][stage - 1] = Math.Max((int)campaign["stars"][stage - 1], (int?)args["star"] ?? 0);
                SetData(a, "CURRENT_CAMPAIGN", campaign);
                if ((int)campaign["currProgress"] >= (int)campaign["length"])
                {
                    a.ReadOnlyData.Remove("CURRENT_CAMPAIGN");
                    Modify(a, "CN", -Math.Min(1, Balance(a, "CN")));
                }
            }
            return new JObject();
        }
        #endregion
    }

    internal class TitleConfig
    {
        public string TitleId;
        public bool Maintenance;
        public string Version;
        public Dictionary<string, CurrencyConfig> Currencies;
        public List<StartItem> StartItems;
        public Dictionary<string, List<CatalogEntry>> Catalogs;
        public Dictionary<string, StoreConfig> Stores;
        public Dictionary<string, int> StatisticResetDays;
        public List<NewsConfig> News;
        public List<JObject> QuestTemplates;
        public List<JObject> QuestRewards;
        public List<int> CampaignLengths;
        public List<string> CampaignBosses;
    }

    internal class CurrencyConfig
    {
        public int Start;
        public int RechargeTime;
        public int RechargeMax;
    }

    internal class StartItem
    {
        public string Catalog;
        public string ItemId;
    }

    internal class CatalogEntry
    {
        public string ItemId;
        public string DisplayName;
        public Dictionary<string, uint> Prices = new Dictionary<string, uint>();
        public Dictionary<string, int> Bundle;
        public Dictionary<string, string> CustomData;
    }

    internal class StoreConfig
    {
        public string Catalog;
        public List<string> Items;
    }

    internal class NewsConfig
    {
        public string NewsId;
        public string Title;
        public JObject Body;
    }

    // The maintenance switch and current version start from title.json and are edited in the saved title.
    internal class TitleState
    {
        public bool Maintenance = Title.Config.Maintenance;
        public string Version = Title.Config.Version;
        public List<Account> Accounts = new List<Account>();
        public int NextItemId;
        public double ClockOffset;
    }

    internal class Account
    {
        public string PlayFabId;
        public string Username;
        public string Email;
        public string PasswordHash;
        public string DisplayName;
        public string DeviceId;
        public string AvatarUrl;
        public Dictionary<string, int> Currencies = new Dictionary<string, int>();
        public Dictionary<string, DateTime> RechargeStart = new Dictionary<string, DateTime>();
        public List<ItemInstance> Inventory = new List<ItemInstance>();
        public Dictionary<string, StatisticValue> Statistics = new Dictionary<string, StatisticValue>();
        public Dictionary<string, UserDataRecord> ReadOnlyData = new Dictionary<string, UserDataRecord>();
        public List<string> Friends = new List<string>();
    }
}
