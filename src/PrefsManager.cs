/*
 * Holds the player's saved settings, progress counters, tutorial flags, rating state and ad
 * timestamps in memory and mirrors them to PlayerPrefs. Awake makes the first instance the shared
 * one and loads every value with a default. It maps the application language to an index, reads ad
 * and rating settings as BxAds properties, and seeds any missing ad timestamps. Start then
 * restores the list of characters offered as ad rewards, or draws a new one when LoadLastTime
 * found the daily timer elapsed. Most setters save at once, so fields and keys stay in step, but
 * the selected character, language, rateShown, canShowGooglePlus and lastHintTime live only in
 * memory unless saved separately.
 */
using UnityEngine;
using System.Text;
using System;
using System.Collections.Generic;
using BxLib.BxAds;
using System.Linq;
using System.Globalization;

/// <summary>
/// Scene singleton; instance stays null until Awake runs on the first copy, and later copies remove
/// themselves.
/// </summary>
public class PrefsManager : MonoBehaviour
{
    private static PrefsManager _instance;
    public static PrefsManager instance { get { return _instance; } }

    /// <summary>
    /// Active control scheme, read from GuiType with 4 as default; SetControl moves the previous
    /// value to LastGuiType.
    /// </summary>
    private int controlType;

    private int _gamesWithSameControl;
    /// <summary>
    /// Games reported since the last SetControl call, persisted so the count carries over between
    /// launches.
    /// </summary>
    public int gamesWithSameControl { get { return _gamesWithSameControl; }
    set {
            _gamesWithSameControl = value;
            PlayerPrefs.SetInt("GamesWithSameControl", value);
        }
    }

    private bool soundEnabled;

    private int maxScore;
    private int lastScore;
    private int language; //0 = EN; 1 = ES; 2 = PT; 3 = RU; 4 = IT; 5 = DE; 6 = FR
    private bool _canShowGooglePlus;
    private bool _googleLoginShown;
    private int _gameOverMoneyAdTime;
    private int _gameOverAdTime;
    private int _charSelectionAdTime;

    public float lastDailyTime = -100;
    
    public bool canShowGooglePlus { get { return _canShowGooglePlus; } set { _canShowGooglePlus = value; } }
    public bool googleLoginShown { get { return _googleLoginShown; } 
        set { _googleLoginShown = value; PlayerPrefs.SetInt("GoogleLoginShown", value ? 1 : 0); }
    }

    public int gameOverMoneyAdTime { get { return _gameOverMoneyAdTime; } }
    public int gameOverAdTime { get { return _gameOverAdTime; } }
    public int charSelectionAdTime { get { return _charSelectionAdTime; } }

    /// <summary>
    /// Start of the current daily reward timer; the reward opens once Common.timeRewardSeconds have
    /// passed since this moment.
    /// </summary>
    private DateTime lastTime;

    /// <summary>
    /// The three ad timestamps are stored as invariant-culture strings so the InvariantCulture
    /// parse in Awake reads them back on any device locale.
    /// </summary>
    private DateTime _lastGameOverAdTime;
    private DateTime _lastGameOverMoneyAdTime;
    private DateTime _lastCharSelectAdTime;

    public DateTime lastGameOverAdTime { get { return _lastGameOverAdTime; } 
        set { _lastGameOverAdTime = value;
            PlayerPrefs.SetString("LastGameOverAdTime", _lastGameOverAdTime.ToString(CultureInfo.InvariantCulture));
        }
    }

    public DateTime lastGameOverMoneyAdTime
    {
        get { return _lastGameOverMoneyAdTime; }
        set
        {
            _lastGameOverMoneyAdTime = value;
            PlayerPrefs.SetString("LastGameOverMoneyAdTime", _lastGameOverMoneyAdTime.ToString(CultureInfo.InvariantCulture));
        }
    }

    public DateTime lastCharSelectAdTime { get { return _lastCharSelectAdTime; }
        set { _lastCharSelectAdTime = value;
            PlayerPrefs.SetString("LastCharSelectAdTime", _lastCharSelectAdTime.ToString(CultureInfo.InvariantCulture));
        }
    }

    private int _noSpinCount;

    public int noSpinCount { get { return _noSpinCount; } 
        set { _noSpinCount = value;
            PlayerPrefs.SetInt("NoSpinCount", _noSpinCount);
        }
    }

    /// <summary>
    /// Play count at launch, so ReportScore can tell how many games were played in this session.
    /// </summary>
    private int _initialPlayCount;
    private int _playCount;
    public int playCount { get { return _playCount; } }
    /// <summary>
    /// Stays true until ReportScore has run once, since PlayCount is persisted across launches.
    /// </summary>
    public bool firstPlay { get { return _playCount == 0; } }

    private string selectedCharID;

    [SerializeField]
    private TutorialFlags tutorialFlags;

    /// <summary>
    /// Flags from up to the last five reported games, oldest first, persisted as comma separated
    /// integers.
    /// </summary>
    private List<TutorialFlags> previousTutorialFlags;

    private UITutorialFlags uiTutorialFlags;

	private int suicideKills;
    private int bombKills;
    private int lightningKills;
    private int moneyCount;

    private bool achivSuicideUnlocked;
    public bool AchivSuicideUnlocked
    {
		get {
            return achivSuicideUnlocked;
        }
        set {
            int ival = (value) ? 1 : 0;
            PlayerPrefs.SetInt("SuicideKillsUnlocked", ival);
            achivSuicideUnlocked = value;
        }
    }

    private bool achivBombUnlocked;
    public bool AchivBombUnlocked
    {
        get
        {
            return achivBombUnlocked;
        }
        set
        {
            int ival = (value) ? 1 : 0;
            PlayerPrefs.SetInt("BombKillsUnlocked", ival);
            achivBombUnlocked = value;
        }
    }

    private bool achivLightningUnlocked;
    public bool AchivLightningUnlocked
    {
        get
        {
            return achivLightningUnlocked;
        }
        set
        {
            int ival = (value) ? 1 : 0;
            PlayerPrefs.SetInt("LightningKillsUnlocked", ival);
            achivLightningUnlocked = value;
        }
    }

    private bool achivMoneyUnlocked;
    public bool AchivMoneyUnlocked
    {
        get
        {
            return achivMoneyUnlocked;
        }
        set
        {
            int ival = (value) ? 1 : 0;
            PlayerPrefs.SetInt("achivMoneyUnlocked", ival);
            achivMoneyUnlocked = value;
        }
    }

    [SerializeField]
	private List<string> _adCharactersAvailable;

    /// <summary>
    /// The setter replaces the list without rewriting AdRewardChars; only SetAdCharacters saves it.
    /// </summary>
    public List<string> AdCharactersAvailable
    {
        get
        {
            return _adCharactersAvailable;
        }
        set
        {
            _adCharactersAvailable = value;
        }
    }

    public bool _dailyAvailable = false;
    public bool _adCharaListDirty = false;

    /// <summary>
    /// Reading has side effects: once the timer has run out, the read restarts it through
    /// SetLastTime, which also reschedules the notification, and sets the flag. The flag then stays
    /// true until ConsumeDailyReward, even though the timer is running again. For example, if
    /// Common.timeRewardSeconds is 60 and lastTime was 60 s ago, the read returns true and lastTime
    /// becomes now.
    /// </summary>
    public bool dailyAvailable
    {
        get
        {
            DateTime now = DateTime.Now;
            if (now.CompareTo(lastTime.AddSeconds(Common.timeRewardSeconds)) >= 0)
            {
                SetLastTime();
                _adCharaListDirty = true;
                _dailyAvailable = true;
            }
            return _dailyAvailable;
        }
    }

    private bool _rated;
    private bool _feedbackSent;
    private bool _liked;
    private bool _shouldLike;
    private bool _showDemoMessage;
    private bool _showRateAfterLike;

    private bool _rateShown;

    /// <summary>
    /// Overwritten in Awake by the RateShowSecunds property, whose default is also 300.
    /// </summary>
    private int _rateShowSeconds = 5 * 60;

    public bool rated { get { return _rated; }
        set { _rated = value;
            PlayerPrefs.SetInt("Rated", value ? 1 : 0);
        }
    }

    public bool feedbackSent { get { return _feedbackSent; }
        set { _feedbackSent = value;
            PlayerPrefs.SetInt("FeedbackSent", value ? 1 : 0);
        }
    }

    public bool liked { get { return _liked; }
        set { _liked = value;
            PlayerPrefs.SetInt("Liked", value ? 1 : 0);
        }
    }

    public bool shouldLike { get { return _shouldLike; } }
    public bool showDemoMessage { get { return _showDemoMessage; } }
    public bool showRateAfterLike { get { return _showRateAfterLike; } }

    public bool rateShown { get { return _rateShown; } set { _rateShown = value; } }

    public int rateShowSeconds { get { return _rateShowSeconds; } }

    /// <summary>
    /// Reloaded in Awake from CharArrowTime, default 5.
    /// </summary>
    private int _charArrowTime = 5;
    private bool _lightningArrowShowed;
    private bool _iceArrowShowed;

    private bool _hintsEnabled;

    private float _lastHintTime;

    /// <summary>
    /// -1 means no hint; GetAdvancedTutorial sets it to the index it returns.
    /// </summary>
    private int _storedHintIndex = -1;

    public bool LightningArrowShowed
    {
        get { return _lightningArrowShowed; }
        set { _lightningArrowShowed = value;
            PlayerPrefs.SetInt("LightningArrowShowed", value ? 1 : 0);
        }
    }

    public bool IceArrowShowed
    {
        get { return _iceArrowShowed; }
        set { _iceArrowShowed = value;
            PlayerPrefs.SetInt("IceArrowShowed", value ? 1 : 0);
        }
    }

    public bool hintsEnabled { get { return _hintsEnabled; }
        set { _hintsEnabled = value;
            PlayerPrefs.SetInt("HintsEnabled", value ? 1 : 0);
        }
    }

    public float lastHintTime
    {
        get { return _lastHintTime; }
        set { _lastHintTime = value; }
    }

    private int _currentWorld;
    public int currentWorld { get { return _currentWorld; }
        set {
            // The clamped value is the one stored, for example 5 saves 2 and -1 saves 0; Awake
            // assigns the stored int to the field directly, skipping this clamp.
            _currentWorld = Mathf.Clamp(value, 0, 2);
            PlayerPrefs.SetInt("CurrentWorld", _currentWorld);
        }
    }

    /// <summary>
    /// The order matters here: _instance is assigned before LoadLastTime, because SetLastTime reads
    /// PrefsManager.instance.
    /// </summary>
    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            // Destroy(this) removes this component alone; the duplicate stops here, so it neither
            // reads prefs nor writes the ad and time keys.
            Destroy(this);
            return;
        }

        lastDailyTime = -100;

        _currentWorld = PlayerPrefs.GetInt("CurrentWorld", 0);

        _googleLoginShown = PlayerPrefs.GetInt("GoogleLoginShown", 0) == 1;

        _playCount = PlayerPrefs.GetInt("PlayCount", 0);
        // Snapshot taken before any ReportScore call this session, giving the session count as
        // _playCount minus this.
        _initialPlayCount = _playCount;
        _gamesWithSameControl = PlayerPrefs.GetInt("GamesWithSameControl", 0);
        _noSpinCount = PlayerPrefs.GetInt("NoSpinCount", 0);
        _rated = PlayerPrefs.GetInt("Rated", 0) == 1;
        _liked = PlayerPrefs.GetInt("Liked", 0) == 1;
        _feedbackSent = PlayerPrefs.GetInt("FeedbackSent", 0) == 1;

        controlType = PlayerPrefs.GetInt("GuiType", 4);
        selectedCharID = PlayerPrefs.GetString("SelectedChar", "Cow"); //Cow is the default char
        soundEnabled = PlayerPrefs.GetInt("Sound", 1) == 1;


        //Default is to set language to game's language
        string lang = BxAds.GetInstance().GetApplicationLanguage();
        // Shorter strings, including an empty one, go to English because Substring(0, 2) needs two
        // characters. The match is case-sensitive, so "pt-BR" gives 2 while "PT" falls to English.
        if (lang.Length >= 2)
        {
            string twoLetterLang = lang.Substring(0, 2);
            switch (twoLetterLang)
            {
                case "en":
                    language = 0;
                    break;
                case "es":
                    language=1;
                    break;
                case "pt":
                    language=2;
                    break;
                case "ru":
                    language=3;
                    break;
                case "it":
                    language=4;
                    break;
                case "de":
                    language=5;
                    break;
                case "fr":
                    language=6;
                    break;
                default:
                    language=0;
                    break;
            }
        }
        else
        {
            language = 0;    //Default is English
        }

        maxScore = PlayerPrefs.GetInt("Highscore", 0);

        // Tutorial progress is kept as one integer bitmask per flag enum.
        tutorialFlags = (TutorialFlags)PlayerPrefs.GetInt("TutorialFlags", (int)TutorialFlags.None);
        uiTutorialFlags = (UITutorialFlags)PlayerPrefs.GetInt("UITutorialFlags", (int)UITutorialFlags.None);
        suicideKills = PlayerPrefs.GetInt("SuicideKills", 0);
        bombKills = PlayerPrefs.GetInt("BombKills", 0);
        lightningKills = PlayerPrefs.GetInt("LightningKills", 0);
        moneyCount = PlayerPrefs.GetInt("MoneyCount", 0);
        achivSuicideUnlocked = PlayerPrefs.GetInt("SuicideKillsUnlocked", 0) == 1;
        achivBombUnlocked = PlayerPrefs.GetInt("BombKillsUnlocked", 0) == 1;
        achivLightningUnlocked = PlayerPrefs.GetInt("LightningKillsUnlocked", 0) == 1;
        achivMoneyUnlocked = PlayerPrefs.GetInt("achivMoneyUnlocked", 0) == 1;

        // With the key missing, GetString returns an empty string, and Split yields one empty
        // element, which is skipped below. For example, "4,0,12" gives three flags. A non-numeric
        // entry makes int.Parse throw.
        string savedTutorialFlags = PlayerPrefs.GetString("SavedTutorialFlags");
        string[] splitFlags = savedTutorialFlags.Split(new char[] { ',' });
        previousTutorialFlags = new List<TutorialFlags>();
        foreach (string str in splitFlags)
        {
            if (str != string.Empty)
            {
                previousTutorialFlags.Add((TutorialFlags)int.Parse(str));
            }
        }

        _charArrowTime = PlayerPrefs.GetInt("CharArrowTime", 5);

        _lightningArrowShowed = PlayerPrefs.GetInt("LightningArrowShowed", 0) == 1;
        _iceArrowShowed = PlayerPrefs.GetInt("IceArrowShowed", 0) == 1;
        _hintsEnabled = PlayerPrefs.GetInt("HintsEnabled", 1) == 1;

        // This sets _dailyAvailable and _adCharaListDirty, which Start reads to decide whether to
        // draw a fresh ad character list.
        LoadLastTime();

        // The list starts empty here; Start fills it after every Awake has run.
        _adCharactersAvailable = new List<string>();
        lastScore = 0;

        // Remote settings through BxAds, each with its own default.
        _gameOverAdTime = BxAds.GetInstance().GetIntProperty("AdTimeGameOver", 3);
        _charSelectionAdTime = BxAds.GetInstance().GetIntProperty("AdTimeCharSelection", 5);
        _gameOverMoneyAdTime = BxAds.GetInstance().GetIntProperty("MoneyAdTimeGameOver", 5);

        _shouldLike = BxAds.GetInstance().GetIntProperty("LikeBeforeRate", 1) == 1;
        _showRateAfterLike = BxAds.GetInstance().GetIntProperty("ShowRateAfterLike", 0) == 1;

        _rateShowSeconds = BxAds.GetInstance().GetIntProperty("RateShowSecunds", 300);

        _showDemoMessage = BxAds.GetInstance().GetIntProperty("ShowDemoMessage", 1) == 1;

        //CHARACTER SELECTION AD
        string adTime = PlayerPrefs.GetString("LastCharSelectAdTime", string.Empty);
        // A missing character selection timestamp is seeded charSelectionAdTime + 1 minutes in the
        // past, 6 minutes with the default 5. Going through the property also saves it, while the
        // parse branch sets only the field.
        if (adTime == string.Empty)
        {
            lastCharSelectAdTime = DateTime.Now.Subtract(TimeSpan.FromMinutes(charSelectionAdTime + 1));
        }
        else
        {
            _lastCharSelectAdTime = DateTime.Parse(adTime, CultureInfo.InvariantCulture);
        }

        //GAME OVER AD
        adTime = PlayerPrefs.GetString("LastGameOverAdTime", string.Empty);

        if (adTime == string.Empty)
        {
            // Unlike the other two, a missing game over timestamp is seeded with the current time,
            // not a past one.
            lastGameOverAdTime = DateTime.Now;
        }
        else
        {
            _lastGameOverAdTime = DateTime.Parse(adTime, CultureInfo.InvariantCulture);
        }

        //GAME OVER MONEY AD
        adTime = PlayerPrefs.GetString("LastGameOverMoneyAdTime", string.Empty);

        if (adTime == string.Empty)
        {
            lastGameOverMoneyAdTime = DateTime.Now.Subtract(TimeSpan.FromMinutes(gameOverMoneyAdTime + 1));
        }
        else
        {
            _lastGameOverMoneyAdTime = DateTime.Parse(adTime, CultureInfo.InvariantCulture);
        }

        // LastVersionLaunched defaults to -1, so the first launch ever also counts as a new
        // version.
        if (PlayerPrefs.GetInt("LastVersionLaunched", -1) != Common.currentVersionInternal)
        {
            OnFirstLaunchCurrentVersion();
        }

    }

    /// <summary>
    /// Uses the dirty flag from LoadLastTime: a new list is drawn when the timer elapsed or no time
    /// was saved, otherwise the saved list is restored.
    /// </summary>
    void Start()
    {
        if (_adCharaListDirty)
            SetAdCharacters();
        else
            LoadAdCharacters();
    }

    void OnFirstLaunchCurrentVersion()
    {
        PlayerPrefs.SetInt("LastVersionLaunched", Common.currentVersionInternal);
    }

    public int GetCharArrowTime()
    {
        return _charArrowTime;
    }

    public void SetCharArrowTime(int value)
    {
        _charArrowTime = value;
        PlayerPrefs.SetInt("CharArrowTime", value);
    }

    /// <summary>
    /// Appends to the current list, so "X,Y" adds two IDs; an empty saved string is treated as
    /// missing and triggers a new draw.
    /// </summary>
    void LoadAdCharacters()
    {
        string savedChars = PlayerPrefs.GetString("AdRewardChars", string.Empty);
        if (savedChars != string.Empty)
        {
            _adCharactersAvailable.AddRange(savedChars.Split(new char[] { ',' }));
        }
        else
        {
            SetAdCharacters();
        }
    }

    /// <summary>
    /// Makes five draws and skips null results, so the list can end up with fewer than five names.
    /// It does not clear the list first, and each draw receives the current list.
    /// </summary>
    void SetAdCharacters()
    {
        for (int i = 0; i < 5; i++)
        {
            GameObject charPref = PrefabList.instance.GetRandomCharacterNotOwned(_adCharactersAvailable);
            if (charPref != null)
            {
                _adCharactersAvailable.Add(charPref.name);
            }
        }
        StringBuilder stringBuilder = new StringBuilder();

        foreach (string charID in _adCharactersAvailable)
        {
            stringBuilder.Append(charID + ",");
        }

        string chars = stringBuilder.ToString();

        // Removes the trailing comma left by the loop, so "A,B," is saved as "A,B". An empty list
        // saves an empty string, which LoadAdCharacters redraws on the next launch.
        chars = chars.TrimEnd(new char[] { ',' });
        PlayerPrefs.SetString("AdRewardChars", chars);
    }

    /// <summary>
    /// Clears the reward and restarts the timer from now, which also reschedules the notification.
    /// </summary>
    public void ConsumeDailyReward()
    {
        _dailyAvailable = false;
        SetLastTime();
    }

    /// <summary>
    /// Runs from Awake. With no saved time, the timer is seeded one day back and the reward opens
    /// at once. Otherwise the saved time is kept unless it has already run out.
    /// </summary>
    public void LoadLastTime()
    {
        string strLastTime = PlayerPrefs.GetString("LastTime", string.Empty);

        if (strLastTime == string.Empty)
        {
            SetLastTime(DateTime.Now.Subtract(TimeSpan.FromDays(1)));
            _adCharaListDirty = true;
            _dailyAvailable = true;
        }
        else
        {
            lastTime = DateTime.Parse(strLastTime, CultureInfo.InvariantCulture);
            DateTime now = DateTime.Now;
            // Same elapsed test as dailyAvailable: a run-out timer restarts from now and the
            // reward opens.
            if (now.CompareTo(lastTime.AddSeconds(Common.timeRewardSeconds)) >= 0)
            {
                SetLastTime();
                _adCharaListDirty = true;
                _dailyAvailable = true;
            }
        }
    }

    /// <summary>
    /// Saves the timer start, then clears pending game notifications and schedules a new one. It
    /// must be called on the singleton, since the delay is computed from PrefsManager.instance's
    /// lastTime.
    /// </summary>
    public void SetLastTime(DateTime date)
    {
        lastTime = date;
        PlayerPrefs.SetString("LastTime", lastTime.ToString(CultureInfo.InvariantCulture));

        BxAds.GetInstance().ClearGameNotifications();
        BxAds.GetInstance().SetGameNotificationActive(true);

        TimeSpan timeLeft = DateTime.Now - PrefsManager.instance.GetLastTime();
        // Seconds left on the timer, clamped to 0 to Common.timeRewardSeconds. For example, with
        // 3600 and date 600 s ago the delay is 3000; with date one day ago the difference is
        // negative, so it becomes 0.
        int seconds = Mathf.Clamp((int)(Common.timeRewardSeconds - timeLeft.TotalSeconds), 0, Common.timeRewardSeconds);

        BxAds.GetInstance().SetGameNotification(BxAds.GetInstance().GetLanguageValue("dailyNotificationTitle"),
            BxAds.GetInstance().GetLanguageValue("dailyNotificationMessage"), 
            seconds, 1);
    }

    public void SetLastTime()
    {
        SetLastTime(DateTime.Now);
    }

    public DateTime GetLastTime()
    {
        return lastTime;
    }

    public int GetMoneyCount()
    {
        return moneyCount;
    }

    /// <summary>
    /// value may be negative; the new total is saved immediately.
    /// </summary>
    public void AddMoneyCount(int value)
    {
        moneyCount += value;
        PlayerPrefs.SetInt("MoneyCount", moneyCount);
    }

    public int GetSuicideKills()
    {
        return suicideKills;
    }

    public void AddSuicideKills(int value)
    {
        suicideKills += value;
        PlayerPrefs.SetInt("SuicideKills", suicideKills);
    }

    public int GetBombKills()
    {
        return bombKills;
    }

    public void AddBombKills(int value)
    {
        bombKills += value;
        PlayerPrefs.SetInt("BombKills", bombKills);
    }

    public int GetLightningKills()
    {
        return lightningKills;
    }

    public void AddLightningKills(int value)
    {
        lightningKills += value;
        PlayerPrefs.SetInt("LightningKills", lightningKills);
    }

    public int GetMaxScore()
    {
        return maxScore;
    }

    public int GetLastScore()
    {
        return lastScore;
    }

    /// <summary>
    /// Called once per finished game. It updates the scores and counters and records analytics
    /// events through BxAds.
    /// </summary>
    public void ReportScore(int score, TutorialFlags newFlags)
    {
        lastScore = score;
        // Only a strictly higher score replaces the saved high score.
        if (score > maxScore)
        {
            maxScore = score;
            PlayerPrefs.SetInt("Highscore", score);
        }

        gamesWithSameControl += 1;
        // Fires only when the count reaches exactly 10, so once per control setting until
        // SetControl resets it.
        if (gamesWithSameControl == 10)
        {
            BxAds.GetInstance().SaveEvent(GameStateManager.instance.state.ToString(), "ChangedControls",
                PlayerPrefs.GetInt("LastGuiType", -1).ToString(),
                        controlType.ToString());
        }

        _playCount += 1;
        PlayerPrefs.SetInt("PlayCount", _playCount);

        // Counts games in this session, so an event fires every fifth one. For example, with 12 at
        // launch, the fifth report gives playCount 17 and sends "5" and "17".
        if ((playCount - _initialPlayCount) % 5 == 0)
        {
            BxAds.GetInstance().SaveEvent(GameStateManager.instance.state.ToString(), "PlayCount",
            (playCount - _initialPlayCount).ToString(), playCount.ToString());
        }

        previousTutorialFlags.Add(newFlags);

        // Keeps a window of the last five games and writes it back to SavedTutorialFlags in the
        // comma separated form that Awake reads.
        if (previousTutorialFlags.Count > 5)
        {
            previousTutorialFlags.RemoveAt(0);
        }
        PlayerPrefs.SetString("SavedTutorialFlags", string.Join(",", previousTutorialFlags.Select(f => (int)f)));
    }

    public int storedHintIndex
    {
        get { return _storedHintIndex; }
    }

    /// <summary>
    /// Scans the saved games oldest first and, for each of six hint kinds whose tutorial is not
    /// marked, counts the games that carry its flag. The first kind to pass 3 returns its index 0
    /// to 5 and stores it in storedHintIndex; otherwise it returns -1. For example, if five games
    /// all carry BombDeath and IceDodge with neither taught, both reach 4 at the fourth game and 0
    /// wins, since it is checked first.
    /// </summary>
    public int GetAdvancedTutorial()
    {
        // Slot i counts the hint that returns i.
        int[] tutorialFlagsCount = new int[6];

        foreach (TutorialFlags it in previousTutorialFlags)
        {
            if (!DidTutorials(TutorialFlags.BombDeath) && (it & TutorialFlags.BombDeath) != 0)
            {
                tutorialFlagsCount[0] += 1;
              
                if (tutorialFlagsCount[0] > 3)
                {
                    _storedHintIndex = 0;
                    return 0;
                }
            }
            if (!DidTutorials(TutorialFlags.LightningDeath) && (it & TutorialFlags.LightningDeath) != 0)
            {
                tutorialFlagsCount[1] += 1;
                if (tutorialFlagsCount[1] > 3)
                {
                    _storedHintIndex = 1;
                    return 1;
                }
            }
            // The dodge and cash hints, like the death hints, count only while their tutorial has
            // not yet been done.
            if (!DidTutorials(TutorialFlags.LightningDodge) && (it & TutorialFlags.LightningDodge) != 0)
            {
                tutorialFlagsCount[2] += 1;
                if (tutorialFlagsCount[2] > 3)
                {
                    _storedHintIndex = 2;
                    return 2;
                }
            }
            if (!DidTutorials(TutorialFlags.IceDodge) && (it & TutorialFlags.IceDodge) != 0)
            {
                tutorialFlagsCount[3] += 1;
                if (tutorialFlagsCount[3] > 3)
                {
                    _storedHintIndex = 3;
                    return 3;
                }
            }
            if (!DidTutorials(TutorialFlags.MovingCashIgnore) && (it & TutorialFlags.MovingCashIgnore) != 0)
            {
                tutorialFlagsCount[4] += 1;
                if (tutorialFlagsCount[4] > 3)
                {
                    _storedHintIndex = 4;
                    return 4;
                }
            }
            if (!DidTutorials(TutorialFlags.CashIgnore) && (it & TutorialFlags.CashIgnore) != 0)
            {
                tutorialFlagsCount[5] += 1;
                if (tutorialFlagsCount[5] > 3)
                {
                    _storedHintIndex = 5;
                    return 5;
                }
            }
        }
        _storedHintIndex = -1;
        return -1;
    }

    public List<TutorialFlags> GetPreviousTutorialFlags()
    {
        return previousTutorialFlags;
    }

    /// <summary>
    /// ORs the bits in and saves; marking an already set bit changes nothing.
    /// </summary>
    public void MarkTutorials(TutorialFlags flags)
    {
        tutorialFlags |= flags;
        PlayerPrefs.SetInt("TutorialFlags", (int)tutorialFlags);
    }

    /// <summary>
    /// Clears only the given bits and saves the rest.
    /// </summary>
    public void UnmarkTutorials(TutorialFlags flags)
    {
        tutorialFlags &= ~flags;
        PlayerPrefs.SetInt("TutorialFlags", (int)tutorialFlags);
    }

    /// <summary>
    /// True if any of the given bits is set, not all: asking for A|B with only A done returns true.
    /// </summary>
    public bool DidTutorials(TutorialFlags flags)
    {
        return (tutorialFlags & flags) != 0;
    }

    public TutorialFlags GetTutorials()
    {
        return tutorialFlags;
    }

    /// <summary>
    /// UI counterpart of the tutorial flag methods, stored under UITutorialFlags.
    /// </summary>
    public void MarkUITutorials(UITutorialFlags flags)
    {
        uiTutorialFlags |= flags;
        PlayerPrefs.SetInt("UITutorialFlags", (int)uiTutorialFlags);
    }

    public void UnmarkUITutorials(UITutorialFlags flags)
    {
        uiTutorialFlags &= ~flags;
        PlayerPrefs.SetInt("UITutorialFlags", (int)uiTutorialFlags);
    }

    public bool DidUITutorials(UITutorialFlags flags)
    {
        return (uiTutorialFlags & flags) != 0;
    }

    public UITutorialFlags GetUITutorials()
    {
        return uiTutorialFlags;
    }

    /// <summary>
    /// Values above 6 become 0. Negative values reach the default case, so the game shows English
    /// while language keeps the negative value. Nothing is written to PlayerPrefs, and Awake
    /// derives the index again from the application language.
    /// </summary>
    public void SetLanguage(int value)
    {
        if (value > 6)
        {
            value = 0;
        }
        language = value;
        switch (language)
        {
            case 0:
                BxAds.GetInstance().SetApplicationLanguage("en");
                GUIManager.instance.ChangeLanguage("en");
                break;
            case 1:
                BxAds.GetInstance().SetApplicationLanguage("es");
                GUIManager.instance.ChangeLanguage("es");
                break;
            case 2:
                BxAds.GetInstance().SetApplicationLanguage("pt");
                GUIManager.instance.ChangeLanguage("pt");
                break;
            case 3:
                BxAds.GetInstance().SetApplicationLanguage("ru");
                GUIManager.instance.ChangeLanguage("ru");
                break;
            case 4:
                BxAds.GetInstance().SetApplicationLanguage("it");
                GUIManager.instance.ChangeLanguage("it");
                break;
            case 5:
                BxAds.GetInstance().SetApplicationLanguage("de");
                GUIManager.instance.ChangeLanguage("de");
                break;
            case 6:
                BxAds.GetInstance().SetApplicationLanguage("fr");
                GUIManager.instance.ChangeLanguage("fr");
                break;
            default:
                BxAds.GetInstance().SetApplicationLanguage("en");
                GUIManager.instance.ChangeLanguage("en");
                break;
        }

    }

    public int GetLanguage()
    {
        return language;
    }

    public void SetSound(bool value)
    {
        soundEnabled = value;
        PlayerPrefs.SetInt("Sound", value ? 1 : 0);
    }

    public bool GetSound()
    {
        return soundEnabled;
    }

    /// <summary>
    /// LastGuiType is written before controlType is replaced, so it holds the previous scheme. The
    /// counter resets through the property, which saves it, even when value equals the current
    /// scheme.
    /// </summary>
    public void SetControl(int value)
    {
        PlayerPrefs.SetInt("GuiType", value);
        PlayerPrefs.SetInt("LastGuiType", controlType);
        controlType = value;
        gamesWithSameControl = 0;
    }

    public int GetControl()
    {
        return controlType;
    }

    /// <summary>
    /// Memory only; SaveSelectedChar persists it.
    /// </summary>
    public void SetSelectedChar(string charID)
    {
        selectedCharID = charID;
    }

    /// <summary>
    /// Writes SelectedChar only when PrefabList.instance.CheckCharID accepts the ID, otherwise the
    /// saved choice stays unchanged.
    /// </summary>
    public void SaveSelectedChar()
    {
        if (PrefabList.instance.CheckCharID(selectedCharID))
        {
            PlayerPrefs.SetString("SelectedChar", selectedCharID);
        }
    }

    public string GetSelectedChar()
    {
        return selectedCharID;
    }
}
