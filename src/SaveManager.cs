using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// The game's saved data, kept in PlayerPrefs. Any value can be saved and loaded by key; a key added as
/// encrypted is stored under an obfuscated key with an obfuscated value and read back transparently.
/// The settings and the first-time-user (FTUX) flags are loaded once at launch and saved when set.
/// </summary>
public class SaveManager : Singleton<SaveManager>
{
    private const string IS_MUSIC_ON_KEY = "IsMusicOn";
    private const string IS_SFX_ON_KEY = "IsSFXOn";
    private const string LAST_CHARACTER_BOUGHT_KEY = "LastCharacterBought";
    private const string IS_FIRST_MINIGAME_COMPLETED_KEY = "IsFirstMinigameCompleted";
    private const string ALL_UBERS_UNLOCKED_FTUX_KEY = "AllUbersUnlockedFTUX";
    private const string ALL_GENERIC_UNLOCKED_FTUX_KEY = "AllGenericUnlockedFTUX";
    private const string IS_FIRST_COLLECTION_KEY = "IsFirstCollection";
    private const string IS_FIRST_COLLECTION_PAYOFF_KEY = "IsFirstCollectionPayoff";
    private const string MINIGAME_FIRST_LAUNCH_KEY = "MinigameFirstLaunch_{0}";
    private const string MINIGAME_NEW_POWER_UNLOCKED_KEY = "MinigameNewPowerUnlocked_{0}";

    private const string ENCRYPTED_KEY_PREFIX = "~";
    private const string ENCRYPTION_SECRET = "TelraTia.SaveManager";

    /// <summary>
    /// A saved flag for each minigame.
    /// </summary>
    public class MinigameFlags
    {
        private readonly SaveManager m_SaveManager;
        private readonly string m_KeyFormat;
        private readonly bool m_DefaultValue;
        private readonly Dictionary<GameEnums.eMinigames, bool> m_Values = new Dictionary<GameEnums.eMinigames, bool>();

        public MinigameFlags(SaveManager saveManager, string keyFormat, bool defaultValue)
        {
            m_SaveManager = saveManager;
            m_KeyFormat = keyFormat;
            m_DefaultValue = defaultValue;
        }

        public bool this[GameEnums.eMinigames minigame]
        {
            get
            {
                bool value;
                return m_Values.TryGetValue(minigame, out value) ? value : m_DefaultValue;
            }
            set
            {
                m_Values[minigame] = value;
                m_SaveManager.Save(string.Format(m_KeyFormat, minigame), value);
            }
        }

        public void Load()
        {
            foreach (GameEnums.eMinigames minigame in Enum.GetValues(typeof(GameEnums.eMinigames)))
            {
                m_Values[minigame] = m_SaveManager.Load(string.Format(m_KeyFormat, minigame), m_DefaultValue);
            }
        }

        public void Reset()
        {
            foreach (GameEnums.eMinigames minigame in Enum.GetValues(typeof(GameEnums.eMinigames)))
            {
                this[minigame] = m_DefaultValue;
            }
        }
    }

    private readonly HashSet<string> m_EncryptedKeys = new HashSet<string>();

    private bool m_IsMusicOn = true;
    private bool m_IsSFXOn = true;
    private string m_LastCharacterBought = string.Empty;
    private bool m_IsFirstMinigameCompleted;
    private bool m_AllUbersUnlockedFTUX;
    private bool m_AllGenericUnlockedFTUX;
    private bool m_IsFirstCollection = true;
    private bool m_IsFirstCollectionPayoff = true;
    private MinigameFlags m_MinigameFirstLaunch;
    private MinigameFlags m_MinigameNewPowerUnlocked;

    //----------------------------------------------------------------------------------

    protected override void Initialize()
    {
        m_MinigameFirstLaunch = new MinigameFlags(this, MINIGAME_FIRST_LAUNCH_KEY, true);
        m_MinigameNewPowerUnlocked = new MinigameFlags(this, MINIGAME_NEW_POWER_UNLOCKED_KEY, false);
    }

    //----------------------------------------------------------------------------------
    #region Properties

    public bool IsMusicOn
    {
        get { return m_IsMusicOn; }
        set { m_IsMusicOn = value; Save(IS_MUSIC_ON_KEY, value); }
    }

    public bool IsSFXOn
    {
        get { return m_IsSFXOn; }
        set { m_IsSFXOn = value; Save(IS_SFX_ON_KEY, value); }
    }

    /// <summary>
    /// The VO name of the character (or UNLOCK_ALL) the last purchase unlocked, until its intro VO has played; empty otherwise.
    /// </summary>
    public string LastCharacterBought
    {
        get { return m_LastCharacterBought; }
        set { m_LastCharacterBought = value; Save(LAST_CHARACTER_BOUGHT_KEY, value); }
    }

    public bool IsFirstMinigameCompleted
    {
        get { return m_IsFirstMinigameCompleted; }
        set { m_IsFirstMinigameCompleted = value; Save(IS_FIRST_MINIGAME_COMPLETED_KEY, value); }
    }

    public bool AllUbersUnlockedFTUX
    {
        get { return m_AllUbersUnlockedFTUX; }
        set { m_AllUbersUnlockedFTUX = value; Save(ALL_UBERS_UNLOCKED_FTUX_KEY, value); }
    }

    public bool AllGenericUnlockedFTUX
    {
        get { return m_AllGenericUnlockedFTUX; }
        set { m_AllGenericUnlockedFTUX = value; Save(ALL_GENERIC_UNLOCKED_FTUX_KEY, value); }
    }

    public bool IsFirstCollection
    {
        get { return m_IsFirstCollection; }
        set { m_IsFirstCollection = value; Save(IS_FIRST_COLLECTION_KEY, value); }
    }

    public bool IsFirstCollectionPayoff
    {
        get { return m_IsFirstCollectionPayoff; }
        set { m_IsFirstCollectionPayoff = value; Save(IS_FIRST_COLLECTION_PAYOFF_KEY, value); }
    }

    /// <summary>
    /// Whether each minigame has yet to be played for the first time.
    /// </summary>
    public MinigameFlags MinigameFirstLaunch
    {
        get { return m_MinigameFirstLaunch; }
    }

    /// <summary>
    /// Whether each minigame has just unlocked its super power.
    /// </summary>
    public MinigameFlags MinigameNewPowerUnlocked
    {
        get { return m_MinigameNewPowerUnlocked; }
    }

    #endregion

    //----------------------------------------------------------------------------------
    #region Loading

    public void Load()
    {
        m_LastCharacterBought = Load(LAST_CHARACTER_BOUGHT_KEY, string.Empty);
    }

    public void LoadSettings()
    {
        m_IsMusicOn = Load(IS_MUSIC_ON_KEY, true);
        m_IsSFXOn = Load(IS_SFX_ON_KEY, true);
    }

    public void LoadFTUXSaveData()
    {
        m_IsFirstMinigameCompleted = Load(IS_FIRST_MINIGAME_COMPLETED_KEY, false);
        m_AllUbersUnlockedFTUX = Load(ALL_UBERS_UNLOCKED_FTUX_KEY, false);
        m_AllGenericUnlockedFTUX = Load(ALL_GENERIC_UNLOCKED_FTUX_KEY, false);
        m_IsFirstCollection = Load(IS_FIRST_COLLECTION_KEY, true);
        m_IsFirstCollectionPayoff = Load(IS_FIRST_COLLECTION_PAYOFF_KEY, true);
        m_MinigameFirstLaunch.Load();
        m_MinigameNewPowerUnlocked.Load();
    }

    /// <summary>
    /// Puts every FTUX flag back to a new player's value.
    /// </summary>
    public void ResetFTUXSaveData()
    {
        IsFirstMinigameCompleted = false;
        AllUbersUnlockedFTUX = false;
        AllGenericUnlockedFTUX = false;
        IsFirstCollection = true;
        IsFirstCollectionPayoff = true;
        m_MinigameFirstLaunch.Reset();
        m_MinigameNewPowerUnlocked.Reset();
    }

    /// <summary>
    /// Forgets the last outfit saved for each character.
    /// </summary>
    public void ClearPuppetCustomization()
    {
        foreach (GameEnums.eCharacters character in Enum.GetValues(typeof(GameEnums.eCharacters)))
        {
            PlayerPrefs.DeleteKey(StoredKey(string.Format(GameConstants.LAST_CLOTHING_SAVE_KEY, character)));
        }
        PlayerPrefs.Save();
    }

    #endregion

    //----------------------------------------------------------------------------------
    #region Load and save by key

    /// <summary>
    /// From now on the key is stored encrypted.
    /// </summary>
    public void AddEncryptedKey(string key)
    {
        m_EncryptedKeys.Add(key);
    }

    public T Load<T>(string key, T defaultValue)
    {
        string storedKey = StoredKey(key);
        if (!PlayerPrefs.HasKey(storedKey))
        {
            return defaultValue;
        }

        string text = PlayerPrefs.GetString(storedKey);
        if (m_EncryptedKeys.Contains(key))
        {
            text = Encoding.UTF8.GetString(Crypt(key, Convert.FromBase64String(text)));
        }
        return (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
    }

    public void Save<T>(string key, T value)
    {
        string text = Convert.ToString(value, CultureInfo.InvariantCulture);
        if (m_EncryptedKeys.Contains(key))
        {
            text = Convert.ToBase64String(Crypt(key, Encoding.UTF8.GetBytes(text)));
        }
        PlayerPrefs.SetString(StoredKey(key), text);
        PlayerPrefs.Save();
    }

    private string StoredKey(string key)
    {
        if (!m_EncryptedKeys.Contains(key))
        {
            return key;
        }
        return ENCRYPTED_KEY_PREFIX + Convert.ToBase64String(SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(ENCRYPTION_SECRET + key)));
    }

    /// <summary>
    /// XORs the bytes with a stream drawn from the key (the same call encrypts and decrypts).
    /// </summary>
    private static byte[] Crypt(string key, byte[] data)
    {
        byte[] stream = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(key + ENCRYPTION_SECRET));
        byte[] result = new byte[data.Length];
        for (int i = 0; i < data.Length; i++)
        {
            result[i] = (byte)(data[i] ^ stream[i % stream.Length]);
        }
        return result;
    }

    #endregion
}
