/*
 * Dresses an animated puppet by choosing which atlas-backed sprite sets are shown for dress,
 * shoes, hair and their accessories, and tints greyscale parts through colour-ramp and pattern
 * materials kept per body part. A puppet is built from a prefab chosen by minigame and given a
 * PuppetCache through SetCache. It is then initialised, and it may be reset to the character's
 * default outfit before any clothing or accessory change. Clothing items numbered 5 or less
 * replace a whole body part's set, while higher numbers are accessories placed into grouping
 * slots. Every sprite that is shown adds one to a static per-atlas reference count shared by all
 * puppets, and every sprite that is hidden takes one away, so enabling and disabling must stay
 * paired.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TelraTia.Extensions;


/// <summary>
/// Puppet state falls into three groups: the item numbers worn, the sSetData sets whose sprites are
/// shown, and one Material per body part. All greyscale sprites of a part share that Material, so
/// one ramp or pattern change recolours all of them at once.
/// </summary>
public class Puppet : MonoBehaviour
{

    #region fields
    /// <summary>
    /// Resources folder prefixes; the prefab name, which is "Puppet" plus the minigame's asset
    /// name, is appended to these to build prefab and atlas paths.
    /// </summary>
    public const string PUPPET_PREFAB_PATH = "Prefabs/Puppets/";
    public const string PUPPET_ATLAS_PATH = "SpriteAtlases/Puppets/";
    /// <summary>
    /// Loaded only on first access to SuperPowerEffect; the depth constant becomes the effect's
    /// local z offset under the puppet.
    /// </summary>
    public const string SUPER_POWER_EFFECT_PATH = "Prefabs/SuperPower/PuppetSuperPowerEffect";
    public const float SUPER_POWER_EFFECT_DEPTH = 0.1f;

    /// <summary>
    /// Shader property that carries the colour ramp on every ramp material, both per body part and
    /// for default hair.
    /// </summary>
    private const string COLOR_RAMP_TEXTURE_KEY = "_RampTex";

    /// <summary>
    /// The dress and shoe materials use the pattern shader; the hair, accessory and default-hair
    /// materials use the simple ramp shader.
    /// </summary>
    private const string RAMP_SHADER_PATH = "Shaders/TelraTia-ColorRampSimple";
    private const string PATTERN_SHADER_PATH = "Shaders/TelraTia-ColorRampPattern";
    /// <summary>
    /// Format string that takes the character's asset name and gives the per-character default hair
    /// ramp loaded in Reset.
    /// </summary>
    private const string HAIR_DEFAULT_COLOR_SHADER_PATH ="Textures/ColorRamps/Hair/{0}Ramp";

    protected GameEnums.eMinigames m_Minigame;
    protected GameEnums.eCharacters m_Character;

    /// <summary>
    /// Picks the atlas folder layout. When false, paths use the "_common", "_dress", "_hair" and
    /// "_shoe" data files. When true, GetPathForCommonAtlas and GetPathForColoredBodyPartAtlas
    /// build the paths instead.
    /// </summary>
    [SerializeField] protected bool m_IsUsingNewPipeline = false;

    /// <summary>
    /// Transparent texture written to _PatternTex on the dress and shoe materials in Awake and
    /// again in Reset, so those parts show no pattern until ChangePattern runs.
    /// </summary>
    protected Texture m_DefaultPatternTexture;

    private PuppetAnimationPlayer m_AnimationPlayer;
    private PuppetSuperPowerEffect m_SuperPowerEffect;

    /// <summary>
    /// Clothing item worn on each body part; -1 means none. These go back to -1 when the part is
    /// disabled or ClearAllAtlasData runs.
    /// </summary>
    private int m_DressItemNumber = -1;
    private int m_ShoeItemNumber = -1;
    private int m_HairItemNumber = -1;

    /// <summary>
    /// Maps grouping slot ID to accessory item number. One item can fill several slots, and these
    /// maps are kept keyed the same as the matching m_Current...Accessories maps.
    /// </summary>
    private Dictionary<int, int> m_DressAccItemNumbers = new Dictionary<int, int>();
    private Dictionary<int, int> m_ShoeAccItemNumbers = new Dictionary<int, int>();
    private Dictionary<int, int> m_HairAccItemNumbers = new Dictionary<int, int>();

    /// <summary>
    /// Last ramps passed to ChangeColourRamp. They are stored even when they are not pushed to a
    /// material, and GetCurrentPuppetState reports them by asset name.
    /// </summary>
    [SerializeField] protected Texture2D m_DressRamp;
    [SerializeField] protected Texture2D m_DressAccessoryRamp;
    [SerializeField] protected Texture2D m_ShoeRamp;
    [SerializeField] protected Texture2D m_ShoeAccessoryRamp;
    [SerializeField] protected Texture2D m_HairRamp;
    [SerializeField] protected Texture2D m_HairAccessoryRamp;

    /// <summary>
    /// Pattern textures last passed to ChangePattern; Reset sets both back to null.
    /// </summary>
    [SerializeField] protected Texture2D m_DressPatternRamp;
    [SerializeField] protected Texture2D m_ShoePatternRamp;

    /// <summary>
    /// Awake creates these for each puppet, so tinting one puppet leaves every other puppet
    /// unchanged.
    /// </summary>
    private Material m_DressMaterial;
    private Material m_ShoeMaterial;
    private Material m_HairMaterial;
    private Material m_HairAccesoryMaterial;
    private Material m_DressAccessoryMaterial;
    private Material m_ShoeAccessoryMaterial;

    /// <summary>
    /// Material for default-hair sprites. Its ramp comes from the per-character texture loaded in
    /// Reset, not from ChangeColourRamp.
    /// </summary>
    private Material m_HairDefaultColorMaterial;

    /// <summary>
    /// Shared by every puppet: maps an atlas name to the number of shown sprites bound to it. The
    /// enable paths raise it after binding a sprite, and DisableParts lowers it.
    /// </summary>
    private static Dictionary<string, int> s_AtlasRefCount = new Dictionary<string, int>();

    protected string m_PuppetPrefabName;
    /// <summary>
    /// Sets now shown for each part. The accessory maps go from grouping slot to set, and one set
    /// may sit under several slots.
    /// </summary>
    [SerializeField] protected sSetData m_CurrentDress;
    [SerializeField] protected Dictionary<int, sSetData> m_CurrentDressAccessories = new Dictionary<int, sSetData>();
    [SerializeField] protected sSetData m_CurrentShoe;
    [SerializeField] protected Dictionary<int, sSetData> m_CurrentShoeAccessories = new Dictionary<int, sSetData>();
    [SerializeField] protected sHairSetData m_CurrentHair;
    [SerializeField] protected Dictionary<int, sSetData> m_CurrentHairAccessories = new Dictionary<int, sSetData>();
    /// <summary>
    /// Reset enables the skin only while this set is uninitialised. DisableSkin clears it, so the
    /// skin is loaded again on the next Reset.
    /// </summary>
    [SerializeField] protected sSetData m_Skin;
    /// <summary>
    /// Source of every clothing, accessory and common set. It must be given through SetCache before
    /// Reset or any change call reads it.
    /// </summary>
    [SerializeField] protected PuppetCache m_Cache;


    /// <summary>
    /// Makes Initialize run its setup only once; ClearAllAtlasData sets it back to false so the
    /// puppet can be set up again.
    /// </summary>
    protected bool m_IsInitialized;

    #endregion

    #region properties
    public bool IsUsingNewPipeline => m_IsUsingNewPipeline;

    public GameEnums.eMinigames Minigame => m_Minigame;
    public GameEnums.eCharacters Character => m_Character;

    /// <summary>
    /// With a prefab name of "PuppetAbc", the old atlas path is
    /// "SpriteAtlases/Puppets/PuppetAbc/PuppetAbc", and the new-pipeline folder is
    /// "SpriteAtlases/Puppets/PuppetAbc/".
    /// </summary>
    protected string m_PuppetPrefabPath => PUPPET_PREFAB_PATH + m_PuppetPrefabName;
    protected string m_OldPuppetAtlasesPath => PUPPET_ATLAS_PATH + m_PuppetPrefabName + "/" + m_PuppetPrefabName;
    protected string m_PuppetAtlasesPath => PUPPET_ATLAS_PATH + m_PuppetPrefabName + "/";

    /// <summary>
    /// Looked up with GetComponent on first access and cached.
    /// </summary>
    public PuppetAnimationPlayer AnimationPlayer
    {
        get
        {
            if (m_AnimationPlayer == null)
            {
                m_AnimationPlayer = GetComponent<PuppetAnimationPlayer>();
            }
            return m_AnimationPlayer;
        }
    }

    /// <summary>
    /// On first access, instantiates the effect prefab under this puppet. If the prefab cannot be
    /// loaded it returns null, and the next access tries the load again.
    /// </summary>
    public PuppetSuperPowerEffect SuperPowerEffect
    {
        get
        {
            if (m_SuperPowerEffect == null)
            {
                PuppetSuperPowerEffect effectPrefab = Resources.Load<PuppetSuperPowerEffect>(SUPER_POWER_EFFECT_PATH);
                if (effectPrefab != null)
                {
                    m_SuperPowerEffect = Instantiate<PuppetSuperPowerEffect>(effectPrefab);
                    // The parent is set first and the local transform reset afterwards, so the
                    // effect sits at the puppet's origin, pushed SUPER_POWER_EFFECT_DEPTH along
                    // local z, whatever world pose it had.
                    m_SuperPowerEffect.transform.parent = this.transform;
                    m_SuperPowerEffect.transform.localPosition = new Vector3(0, 0, SUPER_POWER_EFFECT_DEPTH);
                    m_SuperPowerEffect.transform.localScale = Vector3.one;
                    m_SuperPowerEffect.transform.localRotation = Quaternion.identity;
                }
            }

            return m_SuperPowerEffect;
        }
    }

    public int DressItemNumber => m_DressItemNumber;
    public int ShoeItemNumber => m_ShoeItemNumber;
    public int HairItemNumber => m_HairItemNumber;

    public Texture2D DressColorRamp => m_DressRamp;
    public Texture2D DressAccessoriesColorRamp => m_DressAccessoryRamp;
    public Texture2D ShoeColorRamp => m_ShoeRamp;
    public Texture2D ShoeAccessoriesColorRamp => m_ShoeAccessoryRamp;
    public Texture2D HairColorRamp => m_HairRamp;
    public Texture2D HairAccessoriesColorRamp => m_HairAccessoryRamp;

    public Texture2D DressPatternRamp => m_DressPatternRamp;
    public Texture2D ShoePatternRamp => m_ShoePatternRamp;


    #endregion

    #region MONOBEHAVIOR
    /// <summary>
    /// Hides every worn set and the skin before the object goes, so this puppet's sprites are taken
    /// out of the shared atlas counts.
    /// </summary>
    private void OnDestroy()
    {
        DisableAllActiveParts();
        DisableSkin();
    }

    /// <summary>
    /// Builds this puppet's materials from the two shaders and gives the pattern materials the
    /// transparent default pattern before any clothing is shown.
    /// </summary>
    private void Awake()
    {
        var colourRampShader = Resources.Load<Shader>(RAMP_SHADER_PATH);
        var patternRampShader = Resources.Load<Shader>(PATTERN_SHADER_PATH);
        m_DressMaterial = new Material(patternRampShader);

        m_ShoeMaterial = new Material(patternRampShader);
        m_HairMaterial = new Material(colourRampShader);
        m_DressAccessoryMaterial = new Material(colourRampShader);
        m_HairAccesoryMaterial = new Material(colourRampShader);
        m_ShoeAccessoryMaterial = new Material(colourRampShader);

        m_DefaultPatternTexture = Resources.Load("Textures/Patterns/Transparent") as Texture;

        m_ShoeMaterial.SetTexture("_PatternTex", m_DefaultPatternTexture);
        m_DressMaterial.SetTexture("_PatternTex", m_DefaultPatternTexture);

        m_HairDefaultColorMaterial = new Material(colourRampShader);
    }
    #endregion

    #region PUBLIC
    /// <summary>
    /// Any body part other than DRESS or HAIR is treated as shoes.
    /// </summary>
    public bool HasActiveAccessoriesForBodyPart(GameEnums.eBodyPart bodyPart)
    {
        switch (bodyPart)
        {
            case GameEnums.eBodyPart.DRESS:
                return m_CurrentDressAccessories.Count > 0;
            case GameEnums.eBodyPart.HAIR:
                return m_CurrentHairAccessories.Count > 0;
            default:
                return m_CurrentShoeAccessories.Count > 0;
        }
    }

    /// <summary>
    /// Returns the item number of the worn accessory that has a sprite nearest to worldPosition, or
    /// -1 when the part has no accessories. It checks every coloured and greyscale sprite of every
    /// slot's set.
    /// </summary>
    public int GetClosestAccessory(GameEnums.eBodyPart bodyPart, Vector3 worldPosition)
    {
        int closestId = -1;
        var hasAccessories = HasActiveAccessoriesForBodyPart(bodyPart);
        if (hasAccessories)
        {
            #region get accessory collections
            Dictionary<int, sSetData> accessories = null;
            Dictionary<int, int> itemNumbers = null;
            switch (bodyPart)
            {
                case GameEnums.eBodyPart.DRESS:
                    accessories = m_CurrentDressAccessories;
                    itemNumbers = m_DressAccItemNumbers;
                    break;
                case GameEnums.eBodyPart.HAIR:
                    accessories = m_CurrentHairAccessories;
                    itemNumbers = m_HairAccItemNumbers;
                    break;
                default:
                    accessories = m_CurrentShoeAccessories;
                    itemNumbers = m_ShoeAccItemNumbers;
                    break;
            }
            #endregion

            float shortestDistance = float.MaxValue;
            if (accessories != null)
            {
                foreach (var kvPair in accessories)
                {
                    // Coloured parts come first and greyscale parts are added after them; when
                    // there are no coloured parts, only the greyscale list is used.
                    var sprites = new List<AlriLix>(kvPair.Value.ColouredParts);
                    if (sprites == null || sprites.Count == 0)
                    {
                        sprites = new List<AlriLix>(kvPair.Value.GreyScaleParts);
                    }
                    else
                    {
                        sprites.AddRange(kvPair.Value.GreyScaleParts);
                    }


                    if (sprites != null)
                    {
                        for (int i = 0; i < sprites.Count; i++)
                        {
                            float distanceToAccessory = Vector3.Distance(sprites[i].transform.position, worldPosition);
                            // The strict comparison keeps the first sprite found among equal
                            // distances. The result is the item number stored for the slot, not
                            // the slot ID.
                            if (distanceToAccessory < shortestDistance)
                            {
                                shortestDistance = distanceToAccessory;
                                closestId = itemNumbers[kvPair.Key];
                            }
                        }
                    }
                }
            }
        }

        return closestId;
    }

    /// <summary>
    /// Only starts loading the minigame's prefab; the caller must instantiate the result and call
    /// Initialize.
    /// </summary>
    public static ResourceRequest LoadPuppetAsync(GameEnums.eMinigames minigame)
    {
        string puppetPrefabPath = PUPPET_PREFAB_PATH + GetPrefabNameForMinigame(minigame);

        return Resources.LoadAsync<Puppet>(puppetPrefabPath);
    }
    /// <summary>
    /// Loads and instantiates the minigame's prefab, then initialises it without loading assets.
    /// The caller still needs SetCache and Reset, or change calls, before any clothing shows.
    /// </summary>
    public static Puppet FetchPuppet(GameEnums.eCharacters character, GameEnums.eMinigames minigame)
    {
        string puppetPrefabPath = PUPPET_PREFAB_PATH + GetPrefabNameForMinigame(minigame);
        Puppet puppetObject = Instantiate<Puppet>(Resources.Load<Puppet>(puppetPrefabPath));
        puppetObject.Initialize(character, minigame);
        return puppetObject;
    }

    private static string GetPrefabNameForMinigame(GameEnums.eMinigames minigame)
    {
        // The asset name comes from the minigame enum's name run through EnumToAssetName, with
        // "Puppet" in front.
        return "Puppet" + minigame.ToString().EnumToAssetName();
    }

    /// <summary>
    /// Runs only while uninitialised. The minigame and prefab name are stored before the inner
    /// Initialize, because Reset, reached when loadAssets is true, builds its atlas paths from
    /// them.
    /// </summary>
    public void Initialize(GameEnums.eCharacters character, GameEnums.eMinigames minigame, bool loadAssets = false)
    {
        if (!m_IsInitialized)
        {
            m_Minigame = minigame;
            m_PuppetPrefabName = Puppet.GetPrefabNameForMinigame(minigame);
            Initialize(character, loadAssets);
        }
    }

    /// <summary>
    /// Restores the character's default dress, hair, shoes and skin from the common cache and
    /// clears patterns. It needs m_Cache set and an entry named after m_Character.
    /// </summary>
    public void Reset()
    {
        string charName = m_Character.ToString();

        sCommonData commonData = m_Cache.CommonCache[charName];

        // Disabling first releases the old sets' atlas counts, empties all accessory slots and
        // puts the item numbers back to -1.
        DisableAllActiveParts();

        m_CurrentDress = commonData.DressParts;
        m_CurrentHair = commonData.DefaultHair;
        m_CurrentShoe = commonData.ShoeParts;

        // For the old pipeline with prefab "PuppetAbc", this is
        // "SpriteAtlases/Puppets/PuppetAbc/PuppetAbc_common/PuppetAbc_commonData".
        string commonDataString = m_OldPuppetAtlasesPath + "_common/" + m_PuppetPrefabName + "_commonData";

        var newStylePath = string.Empty;

        // The new pipeline splits the atlases: the outfit atlas feeds dress, shoes and hair, and a
        // separate body atlas feeds the skin. The old pipeline uses one atlas for both.
        if (m_IsUsingNewPipeline)
        {
            commonDataString = GetPathForCommonAtlas(true);
            newStylePath = GetPathForCommonAtlas(isOutfit: false);
        }

        var atlasData = Resources.Load<AlriLixAtlasData>(commonDataString);
        var bodyAtlas = atlasData;

        if(m_IsUsingNewPipeline)
        {
            bodyAtlas = Resources.Load<AlriLixAtlasData>(newStylePath);
        }

        // When the outfit atlas fails to load, no default parts are enabled, but the patterns and
        // the default-hair ramp below are still reset.
        if (atlasData != null)
        {
            EnableColouredParts(m_CurrentDress.ColouredParts,atlasData);
            EnableColouredParts(m_CurrentShoe.ColouredParts,atlasData);
            EnableColouredParts(m_CurrentHair.ColouredParts, atlasData);
            if (!m_Skin.IsInitialized)
            {
                m_Skin = commonData.Skin;
                EnableColouredParts(m_Skin.ColouredParts, bodyAtlas);
            }
        }

        // Clearing the stored patterns and restoring the transparent texture undoes any earlier
        // ChangePattern on dress and shoes.
        m_DressPatternRamp = null;
        m_ShoePatternRamp = null;
        m_DressMaterial.SetTexture("_PatternTex", m_DefaultPatternTexture);
        m_ShoeMaterial.SetTexture("_PatternTex", m_DefaultPatternTexture);


        // The default-hair ramp is per character: a character whose asset name is "Abc" loads
        // "Textures/ColorRamps/Hair/AbcRamp".
        m_HairDefaultColorMaterial.SetTexture(COLOR_RAMP_TEXTURE_KEY, Resources.Load(string.Format(HAIR_DEFAULT_COLOR_SHADER_PATH, charName.EnumToAssetName())) as Texture);

    }

    /// <summary>
    /// Hides and forgets every slot holding the given accessory item. Item numbers of 5 or less are
    /// clothing and are ignored here.
    /// </summary>
    public void RemoveAccessory(GameEnums.eBodyPart bodyPart, int itemNumber)
    {
        if (itemNumber > 5)
        {
            #region get BodyPart specific info
            Dictionary<int, int> itemNumbers = null;
            Dictionary<int, sSetData> accessories = null;
            switch (bodyPart)
            {
                case GameEnums.eBodyPart.DRESS:
                    itemNumbers = m_DressAccItemNumbers;
                    accessories = m_CurrentDressAccessories;

                    break;
                case GameEnums.eBodyPart.HAIR:
                    itemNumbers = m_HairAccItemNumbers;
                    accessories = m_CurrentHairAccessories;
                    break;

                default:
                    itemNumbers = m_ShoeAccItemNumbers;
                    accessories = m_CurrentShoeAccessories;
                    break;
            }
            #endregion

            if (itemNumbers.ContainsValue(itemNumber))
            {
                // Keys are gathered first because a Dictionary cannot be changed while it is being
                // enumerated.
                List<int> keysToRemove = new List<int>();

                foreach (var itemKV in itemNumbers)
                {
                    if (itemKV.Value == itemNumber)
                    {
                        keysToRemove.Add(itemKV.Key);
                    }
                }

                for(int i = 0; i < keysToRemove.Count; i++)
                {
                    itemNumbers.Remove(keysToRemove[i]);

                    // The slot's set is looked up by the same key in the accessory map, which
                    // relies on the two maps being keyed the same.
                    var set = accessories[keysToRemove[i]];

                    if (set.ColouredParts != null)
                    {
                        DisableParts(set.ColouredParts);
                    }
                    if (set.GreyScaleParts != null)
                    {
                        DisableParts(set.GreyScaleParts);
                    }


                    accessories.Remove(keysToRemove[i]);
                }
            }
        }
    }

    /// <summary>
    /// Puts accessory item itemNumber into every slot in groupingIDs. It displaces whatever those
    /// slots held, along with every other slot the displaced items filled, then shows the new set's
    /// parts.
    /// </summary>
    public void ChangeAccessory(GameEnums.eBodyPart bodyPart, int itemNumber, int[] groupingIDs)
    {
        // Clothing numbers of 5 or less and empty or null slot lists do nothing.
        if (itemNumber > 5 && groupingIDs != null  && groupingIDs.Length > 0)
        {
            #region get BodyPart specific info
            Dictionary<int, int> itemNumbers = null;
            Dictionary<int, sSetData> accessories = null;

            string accPath = String.Empty;
            SetDataDictionary accCache = null;


            // A body part outside the three cases leaves accessories null, so the method does
            // nothing.
            switch (bodyPart)
            {
                case GameEnums.eBodyPart.DRESS:
                    itemNumbers = m_DressAccItemNumbers;
                    accessories = m_CurrentDressAccessories;

                    accCache = m_Cache.DressAccessoryCache;
                    accPath = m_OldPuppetAtlasesPath + "_dress/" + m_PuppetPrefabName + "_dressData";

                    break;
                case GameEnums.eBodyPart.HAIR:
                    itemNumbers = m_HairAccItemNumbers;
                    accessories = m_CurrentHairAccessories;

                    accCache = m_Cache.HairAccessoryCache;
                    accPath = m_OldPuppetAtlasesPath + "_hair/" + m_PuppetPrefabName + "_hairData";

                    break;
                case GameEnums.eBodyPart.SHOES:
                    itemNumbers = m_ShoeAccItemNumbers;
                    accessories = m_CurrentShoeAccessories;

                    accCache = m_Cache.ShoeAccessoryCache;
                    accPath = m_OldPuppetAtlasesPath + "_shoe/" + m_PuppetPrefabName + "_shoeData";

                    break;
            }
            #endregion

            if (accessories != null)
            {
                // An item already worn in any slot is not added again; RemoveAccessory must run
                // first to move it.
                if (!itemNumbers.ContainsValue(itemNumber))
                {
                    // Cache key: the first two letters of the minigame's name in upper case plus
                    // the item number as two digits. A minigame whose name starts with "Da" and
                    // item 7 gives "DA07"; the name needs at least two characters for Substring.
                    string cacheKey = m_Minigame.ToString().ToUpper().Substring(0, 2) + itemNumber.ToString("00");


                    sSetData accessoryStyle = new sSetData();
                    if (accCache.ContainsKey(cacheKey))
                    {
                        accessoryStyle = accCache[cacheKey];
                    }
                    // A key missing from the cache leaves a default set whose IsInitialized is
                    // false, so nothing changes.
                    if (accessoryStyle.IsInitialized)
                    {
                        var atlasData = Resources.Load<AlriLixAtlasData>(accPath);

                        // The new pipeline swaps in the body part's shared accessory atlas built
                        // by GetPathForColoredBodyPartAtlas.
                        if (m_IsUsingNewPipeline)
                        {
                            atlasData = Resources.Load<AlriLixAtlasData>(GetPathForColoredBodyPartAtlas(bodyPart, itemNumber));
                        }

                        var setsToRemove = new List<sSetData>();
                        var itemsToRemove = new List<int>();

                        // First pass, over the target slots. It takes out each slot's set for
                        // later hiding, notes each distinct displaced item number, and points the
                        // slot at the new item.
                        for (int g = 0; g < groupingIDs.Length; g++)
                        {
                            if (accessories.ContainsKey(groupingIDs[g]))
                            {
                                setsToRemove.Add(accessories[groupingIDs[g]]);
                                accessories.Remove(groupingIDs[g]);
                            }

                            if (itemNumbers.ContainsKey(groupingIDs[g]))
                            {
                                if (!itemsToRemove.Contains(itemNumbers[groupingIDs[g]]))
                                {
                                    itemsToRemove.Add(itemNumbers[groupingIDs[g]]);
                                }

                                itemNumbers[groupingIDs[g]] = itemNumber;
                            }
                            else
                            {
                                itemNumbers.Add(groupingIDs[g], itemNumber);
                            }
                        }


                        // Second pass: drops every other slot that still holds a displaced set.
                        // Example: item 7 fills slots 1 and 2, and item 9 is placed in slot 2, so
                        // slot 1 loses item 7's set here.
                        for (int i = 0; i < setsToRemove.Count; i++)
                        {
                            if (accessories.ContainsValue(setsToRemove[i]))
                            {
                                var keysToRemove = new List<int>();
                                foreach (var accKV in accessories)
                                {
                                    if (accKV.Value.Equals(setsToRemove[i]))
                                    {
                                        keysToRemove.Add(accKV.Key);
                                    }
                                }

                                for (int k = 0; k < keysToRemove.Count; k++)
                                {
                                    accessories.Remove(keysToRemove[k]);
                                }
                            }
                        }

                        // Third pass: drops the remaining slot-to-item entries for displaced
                        // items. In the same example, slot 1's entry for 7 goes, leaving only slot
                        // 2 pointing at 9.
                        for (int h = 0; h < itemsToRemove.Count; h++)
                        {
                            if (itemNumbers.ContainsValue(itemsToRemove[h]))
                            {
                                var keysToRemove = new List<int>();
                                foreach (var accKV in itemNumbers)
                                {
                                    if (accKV.Value.Equals(itemsToRemove[h]))
                                    {
                                        keysToRemove.Add(accKV.Key);
                                    }
                                }

                                for (int k = 0; k < keysToRemove.Count; k++)
                                {
                                    itemNumbers.Remove(keysToRemove[k]);
                                }
                            }


                        }


                        // The new parts are enabled before the displaced ones are disabled. That
                        // way, an atlas both sets use gains the new references before the old ones
                        // are released, and its count does not pass through zero.
                        if (accessoryStyle.ColouredParts != null)
                        {
                            EnableColouredParts(accessoryStyle.ColouredParts, atlasData);
                        }
                        if (accessoryStyle.GreyScaleParts != null)
                        {
                            EnabledGreyscaleParts(accessoryStyle.GreyScaleParts, atlasData, bodyPart,itemNumber);
                        }


                        // Adding cannot collide here, because every target slot was removed from
                        // accessories in the first pass.
                        for (int j = 0; j < groupingIDs.Length; j++)
                        {
                            accessories.Add(groupingIDs[j], accessoryStyle);
                        }

                        for (int k = 0; k < setsToRemove.Count; k++)
                        {
                            if (setsToRemove[k].GreyScaleParts != null)
                            {

                                DisableParts(setsToRemove[k].GreyScaleParts);
                            }
                            if (setsToRemove[k].ColouredParts != null)
                            {
                                DisableParts(setsToRemove[k].ColouredParts);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Replaces the dress, hair or shoe set with clothing item itemNumber (5 or less) from the
    /// cache, showing the new sprites and then hiding the old ones. Accessory numbers do nothing.
    /// </summary>
    public void ChangeClothing(GameEnums.eBodyPart bodyPart, int itemNumber)
    {
        if (itemNumber <= 5)
        {
            string cacheKey = m_Minigame.ToString().ToUpper().Substring(0, 2) + itemNumber.ToString("00");

            AlriLix[] currentColouredSprites = null;
            AlriLix[] currentGreyScaleSprites = null;

            AlriLix[] newColouredSprites = null;
            AlriLix[] newGreyScaleSprites = null;

            AlriLix[] newHairDefaultSprites = null;
            AlriLix[] oldHairDefaultSprites = null;

            AlriLixAtlasData atlasToUse = null;
            AlriLixAtlasData grayScaleAtlasToUse = null;

            Texture2D colorRamp = null;

            switch (bodyPart)
            {
                case GameEnums.eBodyPart.DRESS:
                    // Choosing the item already worn returns at once, before any atlas is loaded.
                    if (m_DressItemNumber == itemNumber)
                    {
                        return;
                    }

                    if (m_IsUsingNewPipeline)
                    {
                        atlasToUse = Resources.Load<AlriLixAtlasData>(GetPathForColoredBodyPartAtlas(bodyPart, itemNumber));
                    }
                    else
                    {
                        atlasToUse = Resources.Load<AlriLixAtlasData>(m_OldPuppetAtlasesPath + "_dress/" + m_PuppetPrefabName + "_dressData");
                    }

                    // Greyscale parts are bound to the same atlas as coloured parts.
                    grayScaleAtlasToUse = atlasToUse;

                    if (itemNumber <= 5)
                    {

                        // The item number is recorded before the cache lookup, so it changes even
                        // when the cache has no set for this key.
                        m_DressItemNumber = itemNumber;
                        SetDataDictionary cache = m_Cache.DressCache;
                        colorRamp = m_DressRamp;
                        if (m_CurrentDress.IsInitialized)
                        {
                            currentColouredSprites = m_CurrentDress.ColouredParts;
                            currentGreyScaleSprites = m_CurrentDress.GreyScaleParts;
                        }

                        if (cache.ContainsKey(cacheKey))
                        {
                            m_CurrentDress = cache[cacheKey];
                            newColouredSprites = m_CurrentDress.ColouredParts;
                            newGreyScaleSprites = m_CurrentDress.GreyScaleParts;
                        }

                    }

                    break;
                case GameEnums.eBodyPart.HAIR:
                    if (m_HairItemNumber == itemNumber)
                    {
                        return;
                    }

                    if (m_IsUsingNewPipeline)
                    {
                        atlasToUse = Resources.Load<AlriLixAtlasData>(GetPathForColoredBodyPartAtlas(bodyPart, itemNumber));
                    }
                    else
                    {
                        atlasToUse = Resources.Load<AlriLixAtlasData>(m_OldPuppetAtlasesPath + "_hair/" + m_PuppetPrefabName + "_hairData");

                    }
                    grayScaleAtlasToUse = atlasToUse;

                    if (itemNumber <= 5)
                    {
                        m_HairItemNumber = itemNumber;
                        HairDataDictionary cache = m_Cache.HairCache;
                        colorRamp = m_HairRamp;
                        if (m_CurrentHair.IsInitialized)
                        {
                            currentColouredSprites = m_CurrentHair.ColouredParts;
                            currentGreyScaleSprites = m_CurrentHair.GreyScaleParts;
                            // Hair also carries default-hair sprites, which use their own material
                            // and must be swapped along with the other parts.
                            oldHairDefaultSprites = m_CurrentHair.DefaultHairParts;
                        }

                        if (cache.ContainsKey(cacheKey))
                        {
                            m_CurrentHair = cache[cacheKey];
                            newColouredSprites = m_CurrentHair.ColouredParts;
                            newGreyScaleSprites = m_CurrentHair.GreyScaleParts;
                            newHairDefaultSprites = m_CurrentHair.DefaultHairParts;
                        }
                    }
                    break;
                case GameEnums.eBodyPart.SHOES:
                    if (m_ShoeItemNumber == itemNumber)
                    {
                        return;
                    }

                    if (m_IsUsingNewPipeline)
                    {
                        atlasToUse = Resources.Load<AlriLixAtlasData>(GetPathForColoredBodyPartAtlas(bodyPart, itemNumber));
                    }
                    else
                    {
                        atlasToUse = Resources.Load<AlriLixAtlasData>(m_OldPuppetAtlasesPath + "_shoe/" + m_PuppetPrefabName + "_shoeData");
                    }

                    grayScaleAtlasToUse = atlasToUse;
                    if (itemNumber <= 5)
                    {
                        m_ShoeItemNumber = itemNumber;
                        SetDataDictionary cache = m_Cache.ShoeCache;
                        colorRamp = m_ShoeRamp;
                        if (m_CurrentShoe.IsInitialized)
                        {
                            currentColouredSprites = m_CurrentShoe.ColouredParts;
                            currentGreyScaleSprites = m_CurrentShoe.GreyScaleParts;
                        }

                        if (cache.ContainsKey(cacheKey))
                        {
                            m_CurrentShoe = cache[cacheKey];
                            newColouredSprites = m_CurrentShoe.ColouredParts;
                            newGreyScaleSprites = m_CurrentShoe.GreyScaleParts;
                        }
                    }
                    break;
            }

            // As in ChangeAccessory, new sprites are enabled before old ones are disabled, so
            // atlases both sets share keep a nonzero count throughout.
            if (newColouredSprites != null)
            {
                EnableColouredParts(newColouredSprites, atlasToUse);
            }
            if (newGreyScaleSprites != null)
            {
                EnabledGreyscaleParts(newGreyScaleSprites, grayScaleAtlasToUse, bodyPart, itemNumber);
            }
            if (newHairDefaultSprites != null)
            {
                // Default-hair sprites get m_HairDefaultColorMaterial, so they keep the
                // character's own ramp whatever ChangeColourRamp sets on hair.
                EnableSprite(newHairDefaultSprites, atlasToUse, m_HairDefaultColorMaterial);
            }


            if (currentColouredSprites != null)
            {
                DisableParts(currentColouredSprites);
            }
            if (currentGreyScaleSprites != null)
            {
                DisableParts(currentGreyScaleSprites);
            }

            if(oldHairDefaultSprites != null)
            {
                DisableParts(oldHairDefaultSprites);
            }
        }
    }

    /// <summary>
    /// Stores the ramp and writes it into the matching shared material. Every greyscale sprite
    /// using that material is recoloured at once, with no per-sprite work.
    /// </summary>
    public void ChangeColourRamp(GameEnums.eBodyPart bodyPart, bool isAccessory, Texture2D newRamp)
    {
        switch (bodyPart)
        {
            case GameEnums.eBodyPart.DRESS:
                if (isAccessory)
                {
                    m_DressAccessoryRamp = newRamp;
                    // Accessory ramps are always stored, but they are written to the material only
                    // while that part wears at least one accessory.
                    if (m_CurrentDressAccessories != null && m_CurrentDressAccessories.Count > 0)
                    {
                        ChangeColorOnParts(m_DressAccessoryRamp, bodyPart, isAccessory);
                    }
                }
                else
                {
                    m_DressRamp = newRamp;
                    ChangeColorOnParts(m_DressRamp, bodyPart, isAccessory);
                }

                break;
            case GameEnums.eBodyPart.HAIR:

                if (isAccessory)
                {
                    m_HairAccessoryRamp = newRamp;
                    if (m_CurrentHairAccessories != null && m_CurrentHairAccessories.Count > 0)
                    {
                        ChangeColorOnParts(m_HairAccessoryRamp, bodyPart, isAccessory);
                    }
                }
                else
                {
                    m_HairRamp = newRamp;
                    ChangeColorOnParts(m_HairRamp, bodyPart, isAccessory);
                }

                break;
            case GameEnums.eBodyPart.SHOES:

                if (isAccessory)
                {
                    m_ShoeAccessoryRamp = newRamp;
                    if (m_CurrentShoeAccessories != null && m_CurrentShoeAccessories.Count > 0)
                    {
                        ChangeColorOnParts(m_ShoeAccessoryRamp, bodyPart, isAccessory);
                    }
                }
                else
                {
                    m_ShoeRamp = newRamp;
                    ChangeColorOnParts(m_ShoeRamp, bodyPart, isAccessory);
                }

                break;
        }
    }

    /// <summary>
    /// Only dress and shoes take patterns; HAIR and other parts are ignored. With isAccessory true,
    /// the pattern goes to the part's accessory material.
    /// </summary>
    public void ChangePattern(GameEnums.eBodyPart bodyPart, bool isAccessory, Texture2D pattern)
    {
        switch (bodyPart)
        {
            case GameEnums.eBodyPart.DRESS:
                m_DressPatternRamp = pattern;
                ChangePatternOnParts(pattern, bodyPart, isAccessory);
                break;

            case GameEnums.eBodyPart.SHOES:
                m_ShoePatternRamp = pattern;
                ChangePatternOnParts(pattern, bodyPart, isAccessory);
                break;
        }
    }

    /// <summary>
    /// Captures the worn item numbers, the accessory slot maps and the asset names of the ramps and
    /// patterns; an unset texture is reported as an empty string.
    /// </summary>
    public PuppetState GetCurrentPuppetState()
    {
        var dressName = m_DressRamp == null ? string.Empty : m_DressRamp.name;
        var dressAccName = m_DressAccessoryRamp == null ? string.Empty : m_DressAccessoryRamp.name;
        var shoeName = m_ShoeRamp == null ? string.Empty : m_ShoeRamp.name;
        var shoeAccName = m_ShoeAccessoryRamp == null ? string.Empty : m_ShoeAccessoryRamp.name;
        var hairName = m_HairRamp == null ? string.Empty : m_HairRamp.name;
        var hairAccName = m_HairAccessoryRamp == null ? string.Empty : m_HairAccessoryRamp.name;

        var dressPatternName = m_DressPatternRamp == null ? string.Empty : m_DressPatternRamp.name;
        var shoePatternName = m_ShoePatternRamp == null ? string.Empty : m_ShoePatternRamp.name;

        return new PuppetState(
            m_Minigame,
            m_DressItemNumber,
            m_DressAccItemNumbers,
            m_ShoeItemNumber,
            m_ShoeAccItemNumbers,
            m_HairItemNumber,
            m_HairAccItemNumbers,
            dressName,
            dressAccName,
            shoeName,
            shoeAccName,
            hairName,
            hairAccName,
            dressPatternName,
            shoePatternName);
    }

    /// <summary>
    /// Lists the item numbers in use for a part. For accessories it gives each distinct item once,
    /// even when the item fills several slots.
    /// </summary>
    public List<int> GetUsedItemId(GameEnums.eBodyPart bodyPart, bool isAccessory)
    {
        var usedIds = new List<int>();

        switch (bodyPart)
        {
            case GameEnums.eBodyPart.SHOES:
                if (isAccessory)
                {
                    foreach (var accessoryPair in m_ShoeAccItemNumbers)
                    {
                        if (!usedIds.Contains(accessoryPair.Value))
                        {
                            usedIds.Add(accessoryPair.Value);
                        }
                    }
                }
                else
                {
                    // The greater-than-zero check leaves out -1, meaning none, and also item 0.
                    if (m_ShoeItemNumber > 0)
                    {
                        usedIds.Add(m_ShoeItemNumber);
                    }
                }
                break;

            case GameEnums.eBodyPart.DRESS:
                if (isAccessory)
                {
                    foreach (var accessoryPair in m_DressAccItemNumbers)
                    {
                        if (!usedIds.Contains(accessoryPair.Value))
                        {
                            usedIds.Add(accessoryPair.Value);
                        }
                    }
                }
                else if (m_DressItemNumber > 0)
                {
                    usedIds.Add(m_DressItemNumber);
                }

                break;
            case GameEnums.eBodyPart.HAIR:
                if (isAccessory)
                {
                    foreach (var accessoryPair in m_HairAccItemNumbers)
                    {
                        if (!usedIds.Contains(accessoryPair.Value))
                        {
                            usedIds.Add(accessoryPair.Value);
                        }
                    }
                }
                else if (m_HairItemNumber > 0)
                {
                    usedIds.Add(m_HairItemNumber);
                }
                break;
        }

        return usedIds;
    }

    #endregion

    #region PROTECTED
    /// <summary>
    /// Clears the worn sets through the private Initialize before storing the character. Reset then
    /// reads m_Character, which is why it runs last.
    /// </summary>
    protected void Initialize(GameEnums.eCharacters character, bool loadAssets)
    {
        Initialize();
        m_Character = character;
        if (loadAssets)
        {
            Reset();
        }
    }
    #endregion

    #region PRIVATE
    /// <summary>
    /// Hides the skin's coloured parts and replaces the set with an uninitialised one, so the next
    /// Reset enables the skin again.
    /// </summary>
    private void DisableSkin()
    {
        if (m_Skin.IsInitialized)
        {
            DisableParts(m_Skin.ColouredParts);
            m_Skin = new sSetData();
        }
    }

    /// <summary>
    /// Does the reference-counted hiding of worn sets and skin only when unloadSprites is true;
    /// otherwise the tracked sets and counts are left as they are.
    /// </summary>
    private void PartialClearAllAtlasData(bool unloadSprites)
    {
        if (unloadSprites)
        {
            DisableAllActiveParts();
            DisableSkin();
        }
    }

    /// <summary>
    /// Hides every worn clothing and accessory set, releasing their atlas counts, puts the clothing
    /// item numbers back to -1 and empties all accessory slot maps.
    /// </summary>
    private void DisableAllActiveParts()
    {
        #region bodyParts

        if (m_CurrentDress.IsInitialized)
        {
            DisableParts(m_CurrentDress.ColouredParts);
            DisableParts(m_CurrentDress.GreyScaleParts);
            m_DressItemNumber = -1;
        }

        if (m_CurrentHair.IsInitialized)
        {
            DisableParts(m_CurrentHair.GreyScaleParts);
            DisableParts(m_CurrentHair.ColouredParts);
            DisableParts(m_CurrentHair.DefaultHairParts);
            m_HairItemNumber = -1;
        }

        if (m_CurrentShoe.IsInitialized)
        {
            DisableParts(m_CurrentShoe.ColouredParts);
            DisableParts(m_CurrentShoe.GreyScaleParts);
            m_ShoeItemNumber = -1;
        }
        #endregion

        #region accessories
        if (m_CurrentDressAccessories != null)
        {
            foreach (var kvPair in m_CurrentDressAccessories)
            {
                var style = kvPair.Value;
                if(style.IsInitialized)
                {
                    DisableParts(style.ColouredParts);
                    DisableParts(style.GreyScaleParts);
                }
            }

            // Each pair of maps is cleared together so the slot-to-set and slot-to-item maps stay
            // keyed the same.
            m_CurrentDressAccessories.Clear();
            m_DressAccItemNumbers.Clear();
        }


        if (m_CurrentHairAccessories != null)
        {
            foreach (var kvPair in m_CurrentHairAccessories)
            {
                var style = kvPair.Value;
                if(style.IsInitialized)
                {
                    DisableParts(style.ColouredParts);
                    DisableParts(style.GreyScaleParts);
                }
            }

            m_CurrentHairAccessories.Clear();
            m_HairAccItemNumbers.Clear();
        }

        if (m_CurrentShoeAccessories != null)
        {
            foreach (var kvPair in m_CurrentShoeAccessories)
            {
                var style = kvPair.Value;
                if(style.IsInitialized)
                {
                    DisableParts(style.ColouredParts);
                    DisableParts(style.GreyScaleParts);
                }
            }
            m_CurrentShoeAccessories.Clear();
            m_ShoeAccItemNumbers.Clear();
        }

        #endregion
    }

    /// <summary>
    /// Builds the new-pipeline path to a character's common atlas data; isOutfit picks the outfit
    /// or body suffix, both formatted with the character's enum name.
    /// </summary>
    private string GetPathForCommonAtlas(bool isOutfit)
    {

        //PATH
        var fullPath = m_PuppetAtlasesPath + "Common" + "/";

        //FILENAME
        var commonDataString = m_PuppetPrefabName;

        if (isOutfit)
        {
            commonDataString += string.Format(PuppetUtilities.COMMON_OUTFIT_SUFFIX, m_Character.ToString());
        }
        else
        {
            commonDataString += string.Format(PuppetUtilities.COMMON_BODY_SUFFIX, m_Character.ToString());
        }

        // The file sits in a folder of its own name. With "PuppetAbc" and a formatted suffix S,
        // the path is "SpriteAtlases/Puppets/PuppetAbc/Common/PuppetAbcS/PuppetAbcSData".
        fullPath += commonDataString +"/" +  commonDataString + "Data";

        return fullPath;
    }

    /// <summary>
    /// Builds the new-pipeline path to the greyscale hair atlas in the Hair folder, using the same
    /// folder-and-Data naming as the other paths.
    /// </summary>
    private string GetPathForGreyscaleHairAtlas()
    {
        //PATH
        var fullPath = m_PuppetAtlasesPath  + "Hair" + "/";

        //FILENAME
        var commonDataString = m_PuppetPrefabName  + PuppetUtilities.HAIR_GREYSCALE_SUFFIX;

        fullPath += commonDataString +"/" +  commonDataString + "Data";

        return fullPath;
    }

    /// <summary>
    /// Builds the new-pipeline atlas path for one clothing item or for a body part's accessories.
    /// All accessories of a part share one atlas, while each clothing item has its own.
    /// </summary>
    private string GetPathForColoredBodyPartAtlas(GameEnums.eBodyPart bodyPart, int itemNumber)
    {
        //PATH
        var path = m_PuppetAtlasesPath;

        switch (bodyPart)
        {
            case GameEnums.eBodyPart.DRESS:
                path += "Dress";
                break;

            case GameEnums.eBodyPart.HAIR:
                path += "Hair";
                break;

            case GameEnums.eBodyPart.SHOES:
                path +=  "Shoe";
                break;
        }

        path += "/";

        var fileName = m_PuppetPrefabName;

        // Accessory example: DRESS with item 8 and prefab "PuppetAbc" gives folder
        // ".../Dress/PuppetAbc_dress_accessories/" and file "PuppetAbc_dress_accessoriesData".
        if (itemNumber > 5)
        {
            switch (bodyPart)
            {
                case GameEnums.eBodyPart.HAIR:
                    fileName += "_hair";
                    break;

                case GameEnums.eBodyPart.DRESS:
                    fileName += "_dress";
                    break;

                case GameEnums.eBodyPart.SHOES:
                    fileName += "_shoe";
                    break;
            }

            fileName += "_accessories";
        }
        else
        {
            // Clothing items use the same two-letter-plus-two-digit cache key as ChangeClothing,
            // formatted into STYLE_SUFFIX together with the part name.
            var cacheKey = m_Minigame.ToString().ToUpper().Substring(0, 2) + itemNumber.ToString("00");
            var bodyPartString = "_dress";

            if (bodyPart == GameEnums.eBodyPart.SHOES)
            {
                bodyPartString = "_shoe";
            }
            else if (bodyPart == GameEnums.eBodyPart.HAIR)
            {
                bodyPartString = "_hair";
            }

            fileName += string.Format(PuppetUtilities.STYLE_SUFFIX, bodyPartString, cacheKey);
        }

        path += fileName +"/"+fileName+"Data";

        return path;
    }

    /// <summary>
    /// Item numbers above 5 pick the accessory material and the rest pick the clothing material,
    /// matching the split used everywhere else in the class.
    /// </summary>
    private void EnabledGreyscaleParts(AlriLix[] sprites, AlriLixAtlasData atlasData, GameEnums.eBodyPart bodyPart, int itemId)
    {
        bool isAccessory = itemId > 5;

        EnableSprite(sprites, atlasData, GetGrayScaleMaterial(bodyPart, isAccessory));
    }

    /// <summary>
    /// Shows each not-yet-bound sprite, binds it to the atlas and switches its renderer to
    /// materialToApply. Before that, the sprite's current _MainTex is copied into the material.
    /// </summary>
    private void EnableSprite(AlriLix[] sprites, AlriLixAtlasData atlasData, Material materialToApply)
    {
        for (int i = 0; i < sprites.Length; i++)
        {
            var sprite = sprites[i];

                // Sprites that already have atlas data are skipped, so they are neither rebound
                // nor counted a second time.
                if (sprite.AtlasData == null)
                {
                    sprite.gameObject.SetActive(true);

                    MeshRenderer renderer = sprite.GetComponent<MeshRenderer>();
                    renderer.enabled = true;

                    // The atlas entry name is the sprite object's name cut before its last
                    // "_child"; "Sleeve_child" gives "Sleeve". The name must contain "_child", or
                    // Substring throws.
                    var name = sprite.name.Substring(0, sprite.name.LastIndexOf("_child"));
                    sprite.SwitchCollectionAndSprite(atlasData, name);

                    // The material is shared by the whole part, so after the loop it holds the
                    // _MainTex of the last sprite enabled.
                    materialToApply.SetTexture("_MainTex", renderer.material.GetTexture("_MainTex"));

                    renderer.material = materialToApply;

                    IncrementAtlasRefCount(sprite);
                }
        }
    }

    /// <summary>
    /// Writes the ramp into the part's shared material; every greyscale sprite using it is
    /// recoloured.
    /// </summary>
    private void ChangeColorOnParts(Texture2D colorRamp, GameEnums.eBodyPart bodyPart, bool isAccessory)
    {
        GetGrayScaleMaterial(bodyPart, isAccessory).SetTexture(COLOR_RAMP_TEXTURE_KEY, colorRamp);
    }

    private void ChangePatternOnParts(Texture2D pattern, GameEnums.eBodyPart bodyPart, bool isAccessory)
    {
        GetGrayScaleMaterial(bodyPart, isAccessory).SetTexture("_PatternTex", pattern);
    }

    /// <summary>
    /// Returns the shared clothing or accessory material for a part, or null for a body part
    /// outside the three cases.
    /// </summary>
    private Material GetGrayScaleMaterial(GameEnums.eBodyPart bodyPart, bool isAccessory)
    {
        Material materialToApply = null;
        switch (bodyPart)
        {
            case GameEnums.eBodyPart.DRESS:
                materialToApply = m_DressMaterial;
                if (isAccessory)
                {
                    materialToApply = m_DressAccessoryMaterial;
                }

                break;
            case GameEnums.eBodyPart.SHOES:
                materialToApply = m_ShoeMaterial;
                if (isAccessory)
                {
                    materialToApply = m_ShoeAccessoryMaterial;
                }

                break;
            case GameEnums.eBodyPart.HAIR:
                materialToApply = m_HairMaterial;

                if (isAccessory)
                {
                    materialToApply = m_HairAccesoryMaterial;
                }
                break;
        }

        return materialToApply;
    }

    /// <summary>
    /// Strips atlas data, materials and meshes from every AlriLix under the puppet, including
    /// inactive ones, and deactivates them. It then marks the puppet uninitialised so Initialize
    /// can run again.
    /// </summary>
    public void ClearAllAtlasData(bool unloadSprites = false)
    {
        // Children are gathered before the partial clear, so sprites hidden by that step are still
        // in the list and get stripped too.
        AlriLix[] allSprites = gameObject.GetComponentsInChildren<AlriLix>(true);

        PartialClearAllAtlasData(unloadSprites);

        MeshFilter filter;
        Renderer renderer = null;
        for (int i = 0; i < allSprites.Length; i++)
        {
            renderer = allSprites[i].GetComponent<Renderer>();
            renderer.sharedMaterial = null;
            allSprites[i].AtlasData = null;
            filter = allSprites[i].GetComponent<MeshFilter>();
            DestroyImmediate(filter.sharedMesh);
            allSprites[i].gameObject.SetActive(false);
        }

        m_DressItemNumber = -1;
        m_ShoeItemNumber = -1;
        m_HairItemNumber = -1;
        m_IsInitialized = false;
    }

    /// <summary>
    /// Only the first cache given is kept; later calls leave m_Cache unchanged.
    /// </summary>
    public void SetCache(PuppetCache cache)
    {
        if(m_Cache == null)
        {
            m_Cache = cache;
        }
    }
    #endregion

    #region HELPERS
    /// <summary>
    /// Replaces the worn sets with fresh, uninitialised ones, so later disable calls skip them
    /// until clothing is chosen.
    /// </summary>
    private void Initialize()
    {
        if (!m_IsInitialized)
        {
            m_IsInitialized = true;
            m_CurrentDress = new sSetData();
            m_CurrentShoe = new sSetData();
            m_CurrentHair = new sHairSetData();
            m_Skin = new sSetData();
        }
    }
    /// <summary>
    /// Hides each sprite, releases its atlas count and destroys its mesh, then asks Resources to
    /// unload unused assets once for the whole array.
    /// </summary>
    private void DisableParts(AlriLix[] sprites)
    {
        for (int i = 0; i < sprites.Length; i++)
        {
            var sprite = sprites[i];

            // The count must be taken down before AtlasData is cleared, because the decrement
            // reads the atlas name from it.
            DecrementAtlasRefCount(sprite);

            sprite.AtlasData = null;

            MeshRenderer renderer = sprite.GetComponent<MeshRenderer>();
            renderer.sharedMaterial = null;

            renderer.material = null;

            renderer.enabled = false;

            MeshFilter filter = sprites[i].GetComponent<MeshFilter>();
            DestroyImmediate(filter.sharedMesh);
            sprite.gameObject.SetActive(false);
        }

        // Runs after every call, so hiding several sets in a row triggers several unload passes.
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Shows each unbound sprite and binds it to the atlas, keeping the sprite's own material. It
    /// is used for coloured parts and the skin.
    /// </summary>
    private void EnableColouredParts(AlriLix[] sprites, AlriLixAtlasData atlasData)
    {
        for (int i = 0; i < sprites.Length; i++)
        {
            var sprite = sprites[i];

            if (sprite.AtlasData == null)
            {
                sprite.gameObject.SetActive(true);

                MeshRenderer renderer = sprite.GetComponent<MeshRenderer>();
                renderer.enabled = true;
                var name = sprite.name.Substring(0, sprite.name.LastIndexOf("_child"));
                sprite.SwitchCollectionAndSprite(atlasData,name);

                IncrementAtlasRefCount(sprite);
            }
        }
    }

    /// <summary>
    /// Counts a sprite against its atlas name only after it is bound; a sprite whose AtlasData
    /// stayed null is not counted.
    /// </summary>
    private void IncrementAtlasRefCount(AlriLix sprite)
    {
        if (sprite != null && sprite.AtlasData != null)
        {
            string atlasName = sprite.AtlasData.AtlasName;
            if (!s_AtlasRefCount.ContainsKey(atlasName))
            {
                s_AtlasRefCount.Add(atlasName, 0);
            }
            s_AtlasRefCount[atlasName]++;
        }
    }

    /// <summary>
    /// Lowers the count for a sprite's atlas when the name is known; atlases never counted are left
    /// alone.
    /// </summary>
    private void DecrementAtlasRefCount(AlriLix sprite)
    {
        if (sprite != null && sprite.AtlasData != null)
        {
            string atlasName = sprite.AtlasData.AtlasName;
            if (s_AtlasRefCount.ContainsKey(atlasName))
            {
                int atlasRefCount = s_AtlasRefCount[atlasName] - 1;
                // The sprite is told to unload fully only when it is the last counted user of that
                // atlas across all puppets, for example when a count of 1 drops to 0.
                sprite.Unload(atlasRefCount == 0);
                s_AtlasRefCount[atlasName] = atlasRefCount;
            }
        }
    }
    #endregion
}
