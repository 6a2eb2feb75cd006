using UnityEngine;
using System.Collections.Generic;
using TelraTia.Extensions;

/// <summary>
/// Lockable character.
/// </summary>
public class LockableCharacter : MonoBehaviour
{
    // //////////////////////////////////////////////
    // Constants
    // //////////////////////////////////////////////

    private const string SLEEPING_CHARACTER_PREFAB_PATH = "Prefabs/GameScene/MainMenu/SleepingCharacter/";
    /// <summary>
    /// These paths are prefixes; a resource name is appended before each load.
    /// </summary>
    private const string COLOR_RAMP_PATH = "Textures/ColorRamps/ColorWheel/";
    private const string PATTERNS_PATH = "Textures/Patterns/";
    private const string INCENTIVE_ANIMATION = "MainMenuPickMe";
    private const string SELECTED_ANIMATION = "MainMenuSelect";

    // //////////////////////////////////////////////
    // Variables
    // //////////////////////////////////////////////

    // Serialized fields.
    [SerializeField] protected GameEnums.eCharacters m_CharacterType;
    [SerializeField] protected Transform m_LockedTransform;
    [SerializeField] protected Transform m_UnlockedTranform;
    [SerializeField] protected ThoughtBubble m_TempThoughtBubble; // Temporary thought bubble to show when selecting a locked character.

    // Private member variables
    private Puppet m_Puppet;

    // //////////////////////////////////////////////
    // Properties
    // //////////////////////////////////////////////

    public GameEnums.eCharacters Character
    {
        get { return m_CharacterType; }
    }

    /// <summary>
    /// Gets a value indicating whether the character is nlocked.
    /// </summary>
    /// <value><c>true</c> if this instance is unlocked; otherwise, <c>false</c>.</value>
    public bool IsUnlocked
    {
        // The unlock key is the enum name run through EnumToAssetName, the same key Awake checks.
        get { return LockableItem.IsItemUnlocked(m_CharacterType.ToString().EnumToAssetName()); }
    }

    /// <summary>
    /// Gets the unlocked bounds.
    /// </summary>
    public Bounds UnlockedBounds
    {
        // Requires a BoxCollider on the unlocked transform.
        get { return m_UnlockedTranform.GetComponent<BoxCollider>().bounds; }
    }

    // //////////////////////////////////////////////
    // Unity Methods
    // //////////////////////////////////////////////

    /// <summary>
    /// Awake this instance.
    /// </summary>
    private void Awake()
    {
        // Unlocked characters show the flow manager's puppet and locked ones a sleeping prefab;
        // only one of the two transforms stays active.
        if (LockableItem.IsItemUnlocked(m_CharacterType.ToString().EnumToAssetName()))
        {
            // Store the last puppet data to load onto the new active puppet
            PuppetState data = GetLastPuppetData();

            m_Puppet = SingletonComponent<DressUpFlowManager>.Instance.GetPupetForCharacter(m_CharacterType);

            // Only reset the puppet if it hasn't been set yet in the flow manager
            if (m_Puppet != SingletonComponent<DressUpFlowManager>.Instance.CurrentPuppet)
            {
                m_Puppet.Reset();

                if (data != null && data.IsInitialized)
                {
                    SetPuppetState(data, m_Puppet);
                }
            }

            m_Puppet.gameObject.SetActive(true);
            m_Puppet.transform.position = m_UnlockedTranform.position;
            // Scale is 0.6 of the anchor's world x and y scale, e.g. a lossy scale of 2 gives 1.2;
            // z stays 1.
            m_Puppet.transform.localScale = new Vector3(0.6f * m_UnlockedTranform.lossyScale.x, 0.6f * m_UnlockedTranform.lossyScale.y, 1f);
            // The player is matched to the puppet's pipeline before the idle animation starts.
            m_Puppet.AnimationPlayer.IsUsingNewPipeline = m_Puppet.IsUsingNewPipeline;

            m_Puppet.AnimationPlayer.PlayRandomIdleAnimation();

            m_LockedTransform.gameObject.SetActive(false); // Hide the locked transform
        }
        else
        {
            // A prefab named after the character's asset name must exist under the sleeping
            // character path.
            GameObject sleepingCharacter = Instantiate(Resources.Load(SLEEPING_CHARACTER_PREFAB_PATH + m_CharacterType.ToString().EnumToAssetName())) as GameObject;
            sleepingCharacter.transform.parent = m_LockedTransform;
            sleepingCharacter.transform.localPosition = Vector3.zero;
            sleepingCharacter.transform.localScale = Vector3.one;

            m_UnlockedTranform.gameObject.SetActive(false); // Hide the unlocked transform
        }
    }

    /// <summary>
    /// Raises the destroy event.
    /// </summary>
    private void OnDestroy()
    {
        // Nothing to clean up for locked characters, which never take a puppet, or once the flow
        // manager is gone.
        if (m_Puppet != null && !SingletonComponent<DressUpFlowManager>.IsInstanceNull)
        {
            // The selected character's puppet is only hidden so the flow manager can keep using
            // it.
            if (m_CharacterType != SingletonComponent<DressUpFlowManager>.Instance.CharacterType)
            {
                // Only unload the puppet if it isn't the selected character
                SingletonComponent<DressUpFlowManager>.Instance.UnloadPuppetForCharacter(m_CharacterType);
            }
            else
            {
                m_Puppet.gameObject.SetActive(false);
            }
            m_Puppet = null;
        }
    }

    /// <summary>
    /// Shows the thought bubble.
    /// </summary>
    public void ShowThoughtBubble()
    {
        m_TempThoughtBubble.ShowThoughtBubble();
    }

    /// <summary>
    /// Resets the puppet.
    /// </summary>
    public void ResetPuppet()
    {
        // m_Puppet is set only for unlocked characters, so these puppet methods assume one.
        m_Puppet.Reset();
    }

    /// <summary>
    /// Hides the character.
    /// </summary>
    public void HideCharacter()
    {
        m_Puppet.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the character.
    /// </summary>
    public void ShowCharacter()
    {
        m_Puppet.gameObject.SetActive(true);
    }

    /// <summary>
    /// Plays the joy animation.
    /// </summary>
    /// <param name="callback">Callback on animation complete.</param>
    public void PlayJoyAnimation(PuppetAnimationPlayer.CharacterAnimationCompletedDelegate callback)
    {
        // Combined into the local delegate; the caller's own delegate is not changed.
        callback += OnJoyAnimationComplete;

        m_Puppet.AnimationPlayer.PlayAnimation("JoyReactionDressUp", WrapMode.Once, false, 1f, callback);
    }

    /// <summary>
    /// Plays the incentive animation.
    /// </summary>
    public void PlayIncentiveAnimation()
    {
        // ClampForever holds the last frame until the completion handler switches back to a random
        // idle.
        m_Puppet.AnimationPlayer.PlayAnimation(INCENTIVE_ANIMATION, WrapMode.ClampForever, false, 1f, OnIncentiveAnimationComplete);
    }

    /// <summary>
    /// Plays the selected animation.
    /// </summary>
    public void PlaySelectedAnimation()
    {
        // No callback is passed, so this animation does not return to idle by itself.
        m_Puppet.AnimationPlayer.PlayAnimation(SELECTED_ANIMATION, WrapMode.ClampForever, true, 1f, null);
    }

    /// <summary>
    /// Clears all animation callbacks assoicated with the puppet.
    /// </summary>
    public void ClearAnimationCallbacks()
    {
        m_Puppet.AnimationPlayer.ClearCallback();
    }

    /// <summary>
    /// Raises the joy animation complete event.
    /// </summary>
    private void OnJoyAnimationComplete(string animationName)
    {
        // The callback can report other animation names; only this one returns to idle.
        if (animationName == "JoyReactionDressUp")
        {
            m_Puppet.AnimationPlayer.PlayRandomIdleAnimation();
        }
    }

    /// <summary>
    /// Raises the incentive animation complete event.
    /// </summary>
    private void OnIncentiveAnimationComplete(string animationName)
    {
        if (animationName == INCENTIVE_ANIMATION)
        {
            m_Puppet.AnimationPlayer.PlayRandomIdleAnimation();
        }
    }

    /// <summary>
    /// Gets the last puppet data.
    /// </summary>
    /// <returns>The last puppet data.</returns>
    private PuppetState GetLastPuppetData()
    {
        // Saved per character under LAST_CLOTHING_ plus the raw enum name, not the asset name;
        // nothing saved yields null.
        string xml = SaveManager.Instance.Load(string.Format("LAST_CLOTHING_{0}", m_CharacterType.ToString()), string.Empty);

        PuppetState data = null;

        if (!string.IsNullOrEmpty(xml))
        {
            data = PuppetState.Load(xml);
        }

        return data;
    }

    /// <summary>
    /// Sort puppet state, and change clothing.
    /// </summary>
    /// <param name="data">Puppet data.</param>
    /// <param name="puppet">Puppet.</param>
    private void SetPuppetState(PuppetState data, Puppet puppet)
    {
        if (puppet != null && data != null && data.IsInitialized)
        {
            // All items and accessories are applied first, then colour ramps, then patterns.
            puppet.ChangeClothing(GameEnums.eBodyPart.DRESS, data.DressItemNumber);

            var dressAccs = SortAccItems(data.DressAccItemNumbers);

            foreach (KeyValuePair<int, List<int>> kvp in dressAccs)
            {
                puppet.ChangeAccessory(GameEnums.eBodyPart.DRESS, kvp.Key, kvp.Value.ToArray());
            }

            puppet.ChangeClothing(GameEnums.eBodyPart.SHOES, data.ShoeItemNumber);

            var shoeAccs = SortAccItems(data.ShoeAccItemNumbers);

            foreach (KeyValuePair<int, List<int>> kvp in shoeAccs)
            {
                puppet.ChangeAccessory(GameEnums.eBodyPart.SHOES, kvp.Key, kvp.Value.ToArray());
            }

            puppet.ChangeClothing(GameEnums.eBodyPart.HAIR, data.HairItemNumber);

            var hairAccs = SortAccItems(data.HairAccItemNumbers);

            foreach (KeyValuePair<int, List<int>> kvp in hairAccs)
            {
                puppet.ChangeAccessory(GameEnums.eBodyPart.HAIR, kvp.Key, kvp.Value.ToArray());
            }

            // Base ramps skip null or empty names; the accessory ramp and pattern checks below
            // skip only null.
            if (!string.IsNullOrEmpty(data.DressItemRampName))
            {
                var ramp = Resources.Load<Texture2D>(COLOR_RAMP_PATH + data.DressItemRampName);
                puppet.ChangeColourRamp(GameEnums.eBodyPart.DRESS, false, ramp);
            }

            if (!string.IsNullOrEmpty(data.ShoeItemRampName))
            {
                var ramp = Resources.Load<Texture2D>(COLOR_RAMP_PATH + data.ShoeItemRampName);
                puppet.ChangeColourRamp(GameEnums.eBodyPart.SHOES, false, ramp);
            }

            if (!string.IsNullOrEmpty(data.HairItemRampName))
            {
                var ramp = Resources.Load<Texture2D>(COLOR_RAMP_PATH + data.HairItemRampName);
                puppet.ChangeColourRamp(GameEnums.eBodyPart.HAIR, false, ramp);
            }

            if (data.DressAccItemRampName != null)
            {
                var ramp = Resources.Load<Texture2D>(COLOR_RAMP_PATH + data.DressAccItemRampName);
                puppet.ChangeColourRamp(GameEnums.eBodyPart.DRESS, true, ramp);
            }

            if (data.ShoeAccItemRampName != null)
            {
                var ramp = Resources.Load<Texture2D>(COLOR_RAMP_PATH + data.ShoeAccItemRampName);
                puppet.ChangeColourRamp(GameEnums.eBodyPart.SHOES, true, ramp);
            }

            if (data.HairAccItemRampName != null)
            {
                var ramp = Resources.Load<Texture2D>(COLOR_RAMP_PATH + data.HairAccItemRampName);
                puppet.ChangeColourRamp(GameEnums.eBodyPart.HAIR, true, ramp);
            }

            // Only dress and shoes receive patterns; hair gets none here.
            if (data.DressItemPatternName != null)
            {
                var pattern = Resources.Load<Texture2D>(PATTERNS_PATH + data.DressItemPatternName);
                puppet.ChangePattern(GameEnums.eBodyPart.DRESS, false, pattern);
            }

            if (data.ShoeItemPatternName != null)
            {
                var pattern = Resources.Load<Texture2D>(PATTERNS_PATH + data.ShoeItemPatternName);
                puppet.ChangePattern(GameEnums.eBodyPart.SHOES, false, pattern);
            }
        }
    }

    /// <summary>
    /// Sorts the accesories, to be applied correctly on the puppet.
    /// </summary>
    /// <returns>The accessories, sorted by colour ramp.</returns>
    /// <param name="unsortedAccItems">Unsorted accesoires.</param>
    private Dictionary<int, List<int>> SortAccItems(Dictionary<int, int> unsortedAccItems)
    {
        // Each colour ramp can have a unique key, and it's value are a collection of
        // accessory item numbers that share the same colour ramp.
        var sortedAccs = new Dictionary<int, List<int>>();

        // Groups accessory numbers by ramp key, e.g. {3:1, 5:1, 7:2} gives {1:[3,5], 2:[7]}; null
        // or empty input returns an empty dictionary.
        if (unsortedAccItems != null && unsortedAccItems.Count > 0)
        {
            // Iterate through the accessory outfit, and accumulate the results in a seperate
            // data structure (as to not accidentally modify the incoming parameter)
            foreach (KeyValuePair<int, int> kvp in unsortedAccItems)
            {
                // Check if the sorted accs contain a key for this ramp
                if (sortedAccs.ContainsKey(kvp.Value))
                {
                    if (!sortedAccs[kvp.Value].Contains(kvp.Key))
                    {
                        sortedAccs[kvp.Value].Add(kvp.Key);
                    }
                }
                else 
                {
                    // Create a new key-val for ramp and new list
                    var newAccItemList = new List<int>();
                    newAccItemList.Add(kvp.Key);
                    sortedAccs.Add(kvp.Value, newAccItemList);
                }
            }
        }

        return sortedAccs;
    }
}
