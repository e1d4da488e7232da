// Stand-in for Stan's Assets plug-ins: Google Analytics, GoogleDoc localization, the Singleton
// pattern, Android toast / social share / AdMob / +1 button, Ultimate Mobile billing and game
// services. Everything runs locally and prints what the device would show or send.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SA.Analytics.Google
{
    public class Client
    {
        public void SendEventHit(string category, string action, string label, int value = -1, bool interactionHit = false)
        {
            Engine.Log("GA event: " + category + " / " + action + " / " + label + " / " + value + (interactionHit ? " (interaction)" : ""));
        }

        public void SendTransactionHit(string transactionId, string affiliation, string currencyCode, float revenue, float tax, float shipping)
        {
            Engine.Log("GA transaction: " + transactionId + " " + revenue + " " + currencyCode + " (tax " + tax + ", shipping " + shipping + ")");
        }
    }

    public static class Manager
    {
        public static readonly Client Client = new Client();

        public static void StartTracking()
        {
            Engine.Log("GA: tracking started");
        }
    }
}

namespace SA.GoogleDoc
{
    public enum LangCode
    {
        Ar, bg, cs, da, nl, en, fi, fr, de, el, iw, id, it, ja, ko, no, pl, pt, ro, ru, sr, sk, es, sv, th, tr, uk, vi, zhCN, zhTW, hu
    }

    public static class Localization
    {
        static LangCode language = LangCode.en;

        static Localization()
        {
            Engine.Resetting += () => language = LangCode.en;
        }

        public static void SetLanguage(LangCode code)
        {
            language = code;
            Engine.Log("Localization: language " + language);
        }

        // No string table ships, so the key is the text.
        public static string GetLocalizedString(string key)
        {
            return key;
        }
    }
}

namespace SA.Common.Pattern
{
    public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        static T instance;

        static Singleton()
        {
            Engine.Resetting += () => instance = null;
        }

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<T>();
                    if (instance == null)
                    {
                        GameObject go = new GameObject(typeof(T).Name);
                        instance = go.AddComponent<T>();
                        DontDestroyOnLoad(go);
                    }
                }
                return instance;
            }
        }
    }
}

namespace SA.Android.Toast
{
    // Only so that `using SA.Android.Toast;` compiles (an empty namespace is not visible from another assembly).
    internal static class NamespaceMarker
    {
    }
}

public static class AndroidToast
{
    public static void ShowToastNotification(string text)
    {
        Engine.Log("Toast: " + text);
    }
}

public static class AndroidSocialGate
{
    public static void StartShareIntent(string caption, string message, Texture2D texture, string packageNamePattern)
    {
        Engine.Log("Share via '" + packageNamePattern + "': " + caption + " - " + message + " - " + PictureSize(texture));
    }

    public static void StartGooglePlusShare(string message, Texture2D texture)
    {
        Engine.Log("Google+ share: " + message + " - " + PictureSize(texture));
    }

    static string PictureSize(Texture2D texture)
    {
        return texture == null ? "no picture" : "picture " + texture.width + "x" + texture.height;
    }
}

public class AndroidAdMobController : SA.Common.Pattern.Singleton<AndroidAdMobController>
{
    public event Action OnRewardedVideoLoaded;
    public event Action<string, int> OnRewarded;
    public event Action OnRewardedVideoAdClosed;

    bool rewardedVideoLoaded;

    public void LoadRewardedVideo()
    {
        rewardedVideoLoaded = true;
        Engine.Log("AdMob: rewarded video loaded");
        // Loading finishes inside the call and raises OnRewardedVideoLoaded before
        // LoadRewardedVideo returns, whereas AdMob loads over the network and answers later, so a
        // handler subscribed after this call misses the event here.
        OnRewardedVideoLoaded?.Invoke();
    }

    public void ShowRewardedVideo()
    {
        if (!rewardedVideoLoaded)
        {
            Engine.Log("AdMob: no rewarded video loaded");
            return;
        }
        rewardedVideoLoaded = false;
        Engine.Log("AdMob: rewarded video played");
        // The reward is always 1 of type coins, whereas AdMob passes the type and amount
        // configured for the ad unit.
        OnRewarded?.Invoke("coins", 1);
        // Read again: a reward handler may have unsubscribed its close handler.
        OnRewardedVideoAdClosed?.Invoke();
    }

    public void ShowBanner()
    {
        Engine.Log("AdMob: banner shown");
    }

    public void HideBanner()
    {
        Engine.Log("AdMob: banner hidden");
    }

    public void LoadInterstitialAd()
    {
        Engine.Log("AdMob: interstitial loaded");
    }

    public void ShowInterstitialAd()
    {
        Engine.Log("AdMob: interstitial shown");
    }
}

// The Google +1 button at one place on the screen.
public class AN_PlusButton
{
    readonly string url;
    readonly string position;
    bool shown;

    public AN_PlusButton(string url, string position)
    {
        this.url = url;
        this.position = position;
    }

    public void Show()
    {
        if (shown)
        {
            return;
        }
        shown = true;
        Engine.Log("+1 button shown " + position + " for " + url);
    }

    public void Hide()
    {
        if (!shown)
        {
            return;
        }
        shown = false;
        Engine.Log("+1 button hidden " + position);
    }
}

// ---- Ultimate Mobile: in-app billing ----

public class UM_InAppProduct
{
    public string id;
    public string Title;
    public string Description;
    public string LocalizedPrice;
    public string ActualPrice;
    public string CurrencyCode;
    public bool IsConsumable;
    public string IOSId;
    public string AndroidId;
}

public class UM_BillingConnectionResult
{
    public bool isSuccess;
}

public class UM_PurchaseResult
{
    public bool isSuccess;
    public UM_InAppProduct product;
}

public static class UM_ExampleStatusBar
{
    public static string text
    {
        set { Engine.Log("Status bar: " + value); }
    }
}

public class UM_InAppPurchaseManager
{
    // The store's products; the host fills this at start-up.
    public static readonly List<UM_InAppProduct> InAppProducts = new List<UM_InAppProduct>();
    public static readonly UM_InAppPurchaseManager instance = new UM_InAppPurchaseManager();
    public static UM_InAppPurchaseManager Client { get { return instance; } }

    public event Action<UM_BillingConnectionResult> OnServiceConnected;
    public event Action<UM_PurchaseResult> OnPurchaseFinished;

    bool connected;
    static bool succeedNextPurchase;

    static UM_InAppPurchaseManager()
    {
        Engine.Resetting += () =>
        {
            InAppProducts.Clear();
            instance.OnServiceConnected = null;
            instance.OnPurchaseFinished = null;
            instance.connected = false;
            succeedNextPurchase = false;
        };
    }

    // TEST-ONLY: a test calls this to make the next purchase answer paid. Nothing else sets it.
    public static void SucceedNextPurchaseForTest()
    {
        succeedNextPurchase = true;
    }

    public void Connect()
    {
        connected = true;
        Engine.Log("Billing connected, products: " + string.Join(", ", InAppProducts.Select(p => p.id + " (" + p.LocalizedPrice + ")")));
        // Connecting always succeeds at once without contacting any store, while the real billing
        // service answers asynchronously and can report failure.
        OnServiceConnected?.Invoke(new UM_BillingConnectionResult { isSuccess = true });
    }

    public void Purchase(string id)
    {
        UM_InAppProduct product = InAppProducts.Find(p => p.id == id);
        bool paid = connected && product != null && succeedNextPurchase;
        if (paid)
        {
            succeedNextPurchase = false;
        }
        Engine.Log("Billing: purchase of " + id + (paid ? " paid" : " not paid"));
        // An unknown id still answers with a product carrying that id.
        OnPurchaseFinished?.Invoke(new UM_PurchaseResult { isSuccess = paid, product = product ?? new UM_InAppProduct { id = id } });
    }
}

// ---- Ultimate Mobile: game services (sign-in, leaderboards) ----

public enum UM_ConnectionState
{
    DISCONNECTED,
    CONNECTED
}

public enum UM_TimeSpan
{
    ALL_TIME
}

public enum UM_CollectionType
{
    PUBLIC
}

public class UM_Player
{
    public string Name;
}

public class UM_Score
{
    public long LongScore;
}

public class UM_Error
{
    public int Code;
    public string Description;
}

public class UM_Leaderboard
{
    public string Id;
    internal List<UM_Score> Scores = new List<UM_Score>();

    public List<UM_Score> GetScoresList(UM_TimeSpan span, UM_CollectionType collection)
    {
        // span and collection are ignored, so the list is whatever LoadTopScores filled, with none
        // of the time-span or public/friends filtering a game service applies.
        return Scores;
    }
}

public class UM_LeaderboardResult
{
    public bool IsSucceeded;
    public UM_Leaderboard Leaderboard;
    public UM_Error Error;
}

public class UM_GameServiceManager
{
    public static UM_GameServiceManager Instance { get; private set; } = new UM_GameServiceManager();

    public static event Action OnPlayerConnected;
    public static event Action OnPlayerDisconnected;
    public static event Action<UM_LeaderboardResult> ActionScoresListLoaded;

    public UM_ConnectionState ConnectionSate { get; private set; } = UM_ConnectionState.DISCONNECTED;
    public UM_Player Player { get; private set; }

    // Every score submitted, per leaderboard id.
    readonly Dictionary<string, List<long>> boards = new Dictionary<string, List<long>>();

    static UM_GameServiceManager()
    {
        Engine.Resetting += () =>
        {
            Instance = new UM_GameServiceManager();
            OnPlayerConnected = null;
            OnPlayerDisconnected = null;
            ActionScoresListLoaded = null;
        };
    }

    public void Connect()
    {
        if (ConnectionSate == UM_ConnectionState.CONNECTED)
        {
            return;
        }
        ConnectionSate = UM_ConnectionState.CONNECTED;
        // Sign-in always succeeds synchronously with the fixed name LocalPlayer and raises
        // OnPlayerConnected before Connect returns, unlike a platform sign-in, which can fail or
        // wait for the user.
        Player = new UM_Player { Name = "LocalPlayer" };
        Engine.Log("Game services: " + Player.Name + " connected");
        OnPlayerConnected?.Invoke();
    }

    public void SubmitScore(string leaderboardId, long score)
    {
        if (!boards.TryGetValue(leaderboardId, out List<long> scores))
        {
            scores = new List<long>();
            boards[leaderboardId] = scores;
        }
        // Every submitted score is kept, so one player's repeated runs fill the top list, whereas
        // Google Play Games and Game Center keep only each player's best score per leaderboard.
        scores.Add(score);
        Engine.Log("Game services: score " + score + " submitted to " + leaderboardId);
    }

    // Answers through ActionScoresListLoaded on the next frame, as the service answers later; not
    // after the engine was reset.
    public void LoadTopScores(string leaderboardId, int maxResults, UM_TimeSpan span, UM_CollectionType collection)
    {
        UM_LeaderboardResult result = new UM_LeaderboardResult();
        if (ConnectionSate != UM_ConnectionState.CONNECTED)
        {
            result.Error = new UM_Error { Code = 1, Description = "player not connected" };
        }
        else
        {
            result.IsSucceeded = true;
            result.Leaderboard = new UM_Leaderboard { Id = leaderboardId };
            result.Leaderboard.Scores = Best(leaderboardId, maxResults).Select(s => new UM_Score { LongScore = s }).ToList();
        }
        Action<float> answer = null;
        answer = dt =>
        {
            Engine.Ticked -= answer;
            if (Instance == this)
                ActionScoresListLoaded?.Invoke(result);
        };
        Engine.Ticked += answer;
    }

    public void ShowLeaderBoardsUI()
    {
        Engine.Log("Leaderboards (" + boards.Count + " with scores):");
        foreach (string id in boards.Keys)
        {
            PrintBoard(id);
        }
    }

    public void ShowLeaderBoardUI(string leaderboardId)
    {
        PrintBoard(leaderboardId);
    }

    // Best first: highest scores, or lowest for the time boards.
    List<long> Best(string leaderboardId, int max)
    {
        if (!boards.TryGetValue(leaderboardId, out List<long> scores))
        {
            return new List<long>();
        }
        // The sort order depends only on whether the id contains Time: scores 57 and 42 list as
        // 42, 57 on such a board and as 57, 42 otherwise. On the real services the order comes
        // from each leaderboard's own configuration.
        IEnumerable<long> ordered = leaderboardId.Contains("Time") ? scores.OrderBy(s => s) : scores.OrderByDescending(s => s);
        return ordered.Take(max).ToList();
    }

    void PrintBoard(string leaderboardId)
    {
        if (ConnectionSate != UM_ConnectionState.CONNECTED)
        {
            Engine.Log("Leaderboard " + leaderboardId + ": sign in first");
            return;
        }
        List<long> best = Best(leaderboardId, 10);
        Engine.Log("Leaderboard " + leaderboardId + ": " + (best.Count == 0 ? "no scores" : string.Join(", ", best)));
    }
}
