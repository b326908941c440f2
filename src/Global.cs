using System;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using System.Collections;
using UnityEngine.Purchasing;
using Trollpants.CloudOnce;
using Trollpants.CloudOnce.Achievements;
using Trollpants.CloudOnce.Scores;
using Trollpants.CloudOnce.Utility;
using Trollpants.CloudOnce.DataStorage;
using InControl;
using SmartLocalization;
using SmartLocalization.Changers;
using UnityEngine.Events;
#if UNITY_ANDROID
using UnityEngine.Networking;
#endif

public class Global : MonoBehaviour
{
    public List<string> LanguageKeys;
    public List<SmartCultureInfo> Languages;
    public Dictionary<string, Font> languageFonts;
    public static bool Mirrored { get { return LanguageManager.Instance.CurrentlyLoadedCulture.isRightToLeft; } }

    public static int CurrentLevel = 0;
    public static bool PlayingFreePlay = false;
    public static string[] NationCodes;   

    public static bool PlayerHasBall, OpponentHasBall;
    public static int CurrentOpponent;
    public static bool[] OpponentsHad;
    public static int OpponentsLeft;
    public static Referee Referee;

    public static string LastCommittedLanguage;

    public static int NumberOfRefills, NumberOfRestarts, NumberOfDeaths;

    private static Global instance = null;
    public static bool MarketConnected;
    public static bool BillingUnsupported;
    public static IAPManager iapManager;

    private static bool paused;

    public static string SocialMedium;

    private void Awake()
    {
        NationCodes = new string[] { "ALB", "ARG", "AUT", "BEL", "BRA", "CHE", "CHL", "COL", "CZE", "DEU", "ENG", "ESP", "FRA", "GRC",
            "HRV", "HUN", "IRL", "ISL", "ITA", "NIR", "NLD", "POL", "PRT", "ROU", "RUS", "SVK", "SWE", "TUR", "UKR", "URY", "USA", "WAL", "WIL" };
        LanguageKeys = LanguageManager.Instance.GetAllKeys();
        Languages = LanguageManager.Instance.GetSupportedLanguages();

        languageFonts = new Dictionary<string, Font>();
        languageFonts.Add("ar", Resources.Load<Font>("MyriadArabic"));
        languageFonts.Add("zh-CHS", Resources.Load<Font>("SimHei"));
        languageFonts.Add("ja", languageFonts["zh-CHS"]);
        languageFonts.Add("ko", Resources.Load<Font>("NanumGothic"));

        if (instance != null && instance != this)
        {
            if (Music != null)
            {
                instance.Music = Music;
                instance.Music.volume = Storage.Music * 0.7f;
            }
            GameObject.Destroy(gameObject);
        }
        else
        {
            if (transform.parent != null)
            {
                Debug.LogError("Storage object should be a root GameObject!");
            }
            DontDestroyOnLoad(gameObject);
            if (instance == null)
            {
                ReadStorage();
            }
            MarketConnected = false;
            PlayingFreePlay = false;
            CurrentOpponent = -1;
            ClearOpponents();
            instance = this;
        }       

        //In App Purchase init:
        iapManager = new IAPManager();

        LanguageManager.Instance.ChangeLanguage(Storage.Language);
        
    }

    public static void ClearOpponents()
    {
        OpponentsHad = new bool[NationCodes.Length];
        for(int i = 0; i < OpponentsHad.Length; i++)
        {
            OpponentsHad[i] = false;
        }
        OpponentsLeft = OpponentsHad.Length;
    }

    public static void SetNewOpponent()
    {
        if (OpponentsLeft == 1 || OpponentsHad == null)
        {
            ClearOpponents();
        }
        int newOpponent = -1;
        while (newOpponent < 0 || newOpponent >= OpponentsHad.Length || newOpponent == Storage.PlayNation || newOpponent == CurrentOpponent || OpponentsHad[newOpponent])
        {
            newOpponent = (int)(UnityEngine.Random.value * OpponentsHad.Length);
        }
        OpponentsHad[newOpponent] = true;
        OpponentsLeft--;
        CurrentOpponent = newOpponent;
    }

    public static void NextLanguage()
    {
        int index = 0;
        for (int i = 0; i < instance.Languages.Count; i++) {
            if (instance.Languages[i].languageCode == Storage.Language)
            {
                index = i;
                break;
            }
        }
        index = (index + 1) % instance.Languages.Count;
        LanguageManager.Instance.ChangeLanguage(instance.Languages[index]);
        Storage.Language = instance.Languages[index].languageCode;
        CommitStorage();
    }

    public static void NextNation()
    {
        Storage.PlayNation = (Storage.PlayNation + 1) % NationCodes.Length;
        HumanPlayer player = GameObject.FindObjectOfType<HumanPlayer>();
        if (player != null)
        {
            player.SetNation(NationCodes[Storage.PlayNation]);
        }
    }

    public static bool Paused
    {
        get
        {
            return paused;
        }
        set
        {
            CommitStorage();
            paused = value;
            Time.timeScale = paused ? 0 : 1;
            if (instance.Music != null)
            {
                instance.Music.volume = Storage.Music * 0.7f * (paused ? 0.33f : 1f);
            }
            PauseMenu pauseMenu = GameObject.FindObjectOfType<PauseMenu>();
            if (pauseMenu != null)
            {
                pauseMenu.Menu.SetActive(value);
            }

            InControlManager inControl = FindObjectOfType<InControlManager>();
            if (inControl != null)
            {
                TouchManager tm = inControl.GetComponent<TouchManager>();
                if (tm != null)
                {
                    tm.controlsEnabled = false;
                    tm.enableControlsOnTouch = !value;
                }
            }
        }
    }

    private void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            WriteStorage();
            if (GoogleAnalyticsV4.instance)
            {
                GoogleAnalyticsV4.instance.StopSession();
            }
        }
        else
        {
            if (GoogleAnalyticsV4.instance)
            {
                GoogleAnalyticsV4.instance.StartSession();
            }
        }
    }

    private void OnApplicationQuit()
    {
        if (GoogleAnalyticsV4.instance)
        {
            GoogleAnalyticsV4.instance.StopSession();
        }
        WriteStorage();
    }

    private void OnLevelWasLoaded(int level)
    {
        WriteStorage();
    }

    public static bool PostToTwitter(string message, string url = null, Texture2D imageTex2D = null)
    {
        return false;
    }

    public static bool PostToFacebook(string message, string url = null, Texture2D imageTex2D = null)
    {
        return false;
    }

    public static bool PostToSinaWeibo(string message, string url = null, Texture2D imageTex2D = null)
    {
        return false;
    }

    //Billing

    public static void PurchaseCompleted(Product p)
    {
        Analytics.Transaction(p.definition.id, p.metadata.localizedPrice, p.metadata.isoCurrencyCode, p.receipt, null);
        if (GoogleAnalyticsV4.instance)
        {
            GoogleAnalyticsV4.instance.LogItem(p.transactionID == null? "0":p.transactionID, p.metadata.localizedTitle,
                p.definition.id, p.definition.type.ToString(), (double)p.metadata.localizedPrice, 1, p.metadata.isoCurrencyCode);
        }
        if (p.definition.id.StartsWith("level_pack_ad_free"))
        {
            Storage.Payed = 1;
            UIDialog.Queue("ThankYou".L(), "PurchaseConfirmed".L(), false, null);
            if(MenuLogic.instance != null)
            {
                MenuLogic.instance.UpdatePrice();
            }
        }
    }

    public static void PurchaseFailed(Product p, PurchaseFailureReason r)
    {
        UIDialog.Queue("PurchaseFailedTitle".L(), "PurchaseFailedText".L() + r.ToString(), false, null);
    }

    public static void StartPurchase()
    {
        Product prod = IAPManager.controller.products.WithID("level_pack_ad_free");
        if( prod != null && prod.availableToPurchase)
            IAPManager.controller.InitiatePurchase(prod);
    }

    public static void RestorePurchase()
    {
        if (MarketConnected)
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.OSXPlayer)
            {
                // ... begin restoring purchases
                Debug.Log("RestorePurchases started ...");

                // Fetch the Apple store-specific subsystem.
                var apple = iapManager.extensions.GetExtension<IAppleExtensions>();
                // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
                // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
                apple.RestoreTransactions((result) => {
                    if (result)
                    {
                        Storage.Payed = 1;
                    }
                });
            }
            else
            {
                Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
            }
        }
    }

    public AudioSource Music;

    public static AudioSource MusicSource
    {
        get { return instance == null ? null : instance.Music; }
    }

    private static Action<bool> lx;

    public static void CheckGameNetwork(bool force)
    {
        if(Storage.UseGameServices != -1 && Storage.UseGameServices != 1 && force)
        {
        }
    }

    [System.Serializable]
    public struct Data
    {
        public int ScoreEasy;
        public int ScoreNormal; 
        public int ScoreHard;
        public string PlayerName;
        public int Music;
        public int Sound;
        public int Controls;
        public int Difficulty;
        public string Language;
        public int Payed; //1 = no ads / no croissant limit
        public int PlayNation;
        public bool AchGoal;
        public int NewBalls;
        public bool AchNewBalls;
        public bool AchAggressive;
        public float MilesWalked;
        public bool AchMarathon;
        public bool AchChampion;
        public int UseGameServices;
        public int[] Croissants;
        public bool[] CroissantGone; //3 per level
        public int HighestLevelPlayed;
        public int LastLevelPlayed;
        public int QualityLevel;
        public int AdsShown;
        public int PushNotifications;

        public int GetScore()
        {
            if (Difficulty == 0) return ScoreEasy;
            if (Difficulty == 1) return ScoreNormal;
            return ScoreHard;
        }

        public void SetScore(int value)
        {
            if (Difficulty == 0) ScoreEasy = value;
            else if (Difficulty == 1) ScoreNormal = value;
            else ScoreHard = value;
        }
    }

    public static Data Storage;

    public void SetDefaults()
    {
        Storage = new Data();
        Storage.ScoreEasy = 0;
        Storage.ScoreNormal = 0;
        Storage.ScoreHard = 0;
        Storage.PlayerName = "Player";
        Storage.Music = 1;
        Storage.Sound = 1;
        Storage.Controls = 0;
        ControlSchemes.Changed();
        Storage.Difficulty = 1;
        Storage.Language = GetDefaultLanguageString();
        Storage.Payed = 0;
        Storage.PlayNation = 0;

        for(int i = 0; i < NationCodes.Length; i++)
        {
            if (NationCodes[i].Equals("FRA"))
            {
                Storage.PlayNation = i;
            }
        }
        Storage.AchGoal = false;
        Storage.NewBalls = 0;
        Storage.AchNewBalls = false;
        Storage.AchAggressive = false;
        Storage.MilesWalked = 0;
        Storage.AchMarathon = false;
        Storage.AchChampion = false;
        Storage.UseGameServices = -1;
        Storage.Croissants = new int[7 * 5];
        Storage.CroissantGone = new bool[3 * 7 * 5];
        Storage.HighestLevelPlayed = 0;
        Storage.LastLevelPlayed = 0;
        Storage.QualityLevel = -1;
        Storage.AdsShown = 0;
        Storage.PushNotifications = 0;
    }

    public static string GetDefaultLanguageString()
    {
        SmartCultureInfo c = LanguageManager.Instance.GetDeviceCultureIfSupported();
        if(c != null)
        {
            return c.languageCode;
        }
        return "en";
    }

    public static void OptionsDone()
    {
        if(LastCommittedLanguage != Storage.Language)
        {
            Analytics.CustomEvent("Language", new Dictionary<string, object>()
                                  {
                                      { "new", Storage.Language },
                                      { "old", LastCommittedLanguage }
                                  });
            if (GoogleAnalyticsV4.instance)
            {
                GoogleAnalyticsV4.instance.LogEvent(new EventHitBuilder().SetEventCategory("Settings").SetEventAction("Changed")
                    .SetEventLabel("Language").SetCustomDimension(1, Storage.Language));
            }
        }
        LastCommittedLanguage = Storage.Language;
    }

    public static void CommitStorage()
    {
        if (instance != null)
        {
            instance.WriteStorage();
        }
    }

    public void WriteStorage()
    {
        if (Music != null)
        {
            Music.volume = Storage.Music * 0.7f;
        }
        AudioListener.volume = Storage.Sound;
        XmlSerializer serializer = new XmlSerializer(typeof(Data));
        var writer = new System.IO.StringWriter();
        serializer.Serialize(writer, Storage);
        PlayerPrefs.SetString("Storage", writer.ToString());
        writer.Close();
    }

    public static void ResetAll()
    {
        instance.SetDefaults();
        instance.WriteStorage();
        WaitSpinner.Start("Resetting", "Resetting");
        SceneManager.LoadScene("Virtual Play");
    }

    public void ReadStorage()
    {
        if (PlayerPrefs.HasKey("Storage"))
        {
            XmlSerializer serializer = new XmlSerializer(typeof(Data));
            var reader = new System.IO.StringReader(PlayerPrefs.GetString("Storage"));
            Storage = (Data)serializer.Deserialize(reader);
            reader.Close();
            if (Music != null)
            {
                Music.volume = Storage.Music * 0.7f;
            }
            AudioListener.volume = Storage.Sound;
        }
        else
        {
            Debug.Log("Storage key not found in PlayerPrefs, setting defaults!");
            SetDefaults();
            WriteStorage();
        }
        LastCommittedLanguage = Storage.Language;
    }
}

public class IAPManager : IStoreListener
{
    static public IStoreController controller;
    public IExtensionProvider extensions;

    public IAPManager()
    {
        //Create IAP catalog
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        builder.AddProduct("level_pack_ad_free", ProductType.NonConsumable, new IDs()
        {
            { "level_pack_ad_free_gplay", GooglePlay.Name},
            { "level_pack_ad_free_win", WinRT.Name},
            { "level_pack_ad_free_ios", AppleAppStore.Name},
        });

        UnityPurchasing.Initialize(this, builder);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Global.MarketConnected = true;
        Global.BillingUnsupported = false;
        IAPManager.controller = controller;
        this.extensions = extensions;
        if(MenuLogic.instance != null)
        {
            MenuLogic.instance.UpdatePrice();
        }
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Global.BillingUnsupported = true;
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        Global.PurchaseCompleted(e.purchasedProduct);
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
        Global.PurchaseFailed(i, p);
    }
}
