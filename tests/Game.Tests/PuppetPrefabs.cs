using System;
using System.Collections.Generic;
using System.Reflection;
using TelraTia.Extensions;
using UnityEngine;

/// <summary>
/// The puppet prefabs "Prefabs/Puppets/Puppet&lt;Minigame&gt;" as the game's assets have them, shared by every test
/// that puts a puppet on stage. Each is a Puppet with its PuppetCache and an Animation holding the clips the
/// games play, and AlriLix children named "&lt;sprite&gt;_child" for the sprite sets the cache names: the common
/// set of every character (skin, default hair, dress and shoes: "Skin", "Hair", "Dress", "Shoe"), the items 1..5
/// of hair, dress and shoes and the accessories 6..8 of each ("Dress_SP01", "Hair_SP06": the cache key is the
/// minigame's first two letters and the item number). The atlases the puppet loads are blank placeholders
/// listing those sprites (a quad each, with a placeholder material).
/// </summary>
public static class PuppetPrefabs
{
    public const int LAST_ITEM = 5;
    public const int LAST_ACCESSORY = 8;

    static readonly string[] PARTS = { "Hair", "Dress", "Shoe" };
    static readonly string[] COMMON_SPRITES = { "Skin", "Hair", "Dress", "Shoe" };

    //----------------------------------------------------------------------------------

    /// <summary>
    /// The puppets as at boot: registers them, then lets DressUpFlowManager load them and make each character's
    /// (for the minigame of the character's saved outfit, else SPOOKY), e.g. for the main menu.
    /// </summary>
    public static void LoadAll(params string[] extraClips)
    {
        RegisterAll(extraClips);
        SaveManager saves = SaveManager.Instance;
        DressUpFlowManager.Instance.LoadAllPuppetsAsync();
        EngineHost.RunFrames(1);
    }

    /// <summary>
    /// A dress-up session's puppet: the puppets as at boot (LoadAll), then the puppet of the character prepared
    /// for the minigame, as the theme selection does. Returns DressUpFlowManager's current puppet.
    /// </summary>
    public static Puppet PutOnStage(GameEnums.eCharacters character, GameEnums.eMinigames minigame, params string[] extraClips)
    {
        LoadAll(extraClips);
        DressUpFlowManager.Instance.CharacterType = character;
        DressUpFlowManager.Instance.MiniGameType = minigame;
        DressUpFlowManager.Instance.InitializePuppet();
        return DressUpFlowManager.Instance.CurrentPuppet;
    }

    /// <summary>Registers the puppet of every minigame and the super power effect every puppet loads.</summary>
    public static void RegisterAll(params string[] extraClips)
    {
        foreach (GameEnums.eMinigames minigame in Enum.GetValues(typeof(GameEnums.eMinigames)))
        {
            Register(minigame, extraClips);
        }
        GameTest.Prefab(Puppet.SUPER_POWER_EFFECT_PATH, () =>
        {
            GameObject effect = GameTest.Make("PuppetSuperPowerEffect", null, typeof(ParticleSystem), typeof(PuppetSuperPowerEffect));
            GameTest.Set(effect.GetComponent<PuppetSuperPowerEffect>(), "m_ParticleSystem", effect.GetComponent<ParticleSystem>());
            return effect;
        });
    }

    /// <summary>
    /// Registers the puppet of one minigame and its atlas placeholders. The Animation holds every clip of
    /// PuppetAnimationConstants, the main menu's idle dances and "MainMenuPickMe", and the extra clips (e.g. photo poses), 1 s each.
    /// </summary>
    public static GameObject Register(GameEnums.eMinigames minigame, params string[] extraClips)
    {
        string name = "Puppet" + minigame.ToString().EnumToAssetName();
        string prefix = minigame.ToString().Substring(0, 2);
        List<string> sprites = new List<string>(COMMON_SPRITES);
        GameObject prefab = GameTest.Prefab(Puppet.PUPPET_PREFAB_PATH + name, () =>
        {
            GameObject root = GameTest.Make(name, null, typeof(Animation), typeof(PuppetCache), typeof(Puppet));
            Animation animation = root.GetComponent<Animation>();
            foreach (string clip in ClipNames(extraClips))
            {
                animation.AddClip(new AnimationClip(), clip);
            }

            Dictionary<string, AlriLix> common = new Dictionary<string, AlriLix>();
            foreach (string sprite in COMMON_SPRITES)
            {
                common[sprite] = Sprite(root, sprite, Vector3.zero);
            }
            CommonDataDictionary commonCache = new CommonDataDictionary();
            foreach (GameEnums.eCharacters character in Enum.GetValues(typeof(GameEnums.eCharacters)))
            {
                commonCache[character.ToString()] = new sCommonData
                {
                    DefaultHair = HairSet(common["Hair"]),
                    Skin = SetData(new AlriLix[] { common["Skin"] }, new AlriLix[0]),
                    DressParts = SetData(new AlriLix[] { common["Dress"] }, new AlriLix[0]),
                    ShoeParts = SetData(new AlriLix[] { common["Shoe"] }, new AlriLix[0]),
                    HairAccessory = SetData(new AlriLix[0], new AlriLix[0])
                };
            }

            SetDataDictionary[] items = { null, new SetDataDictionary(), new SetDataDictionary() };
            SetDataDictionary[] accessories = { new SetDataDictionary(), new SetDataDictionary(), new SetDataDictionary() };
            HairDataDictionary hairItems = new HairDataDictionary();
            for (int part = 0; part < PARTS.Length; part++)
            {
                for (int item = 1; item <= LAST_ACCESSORY; item++)
                {
                    string key = prefix + item.ToString("00");
                    string sprite = PARTS[part] + "_" + key;
                    sprites.Add(sprite);
                    AlriLix child = Sprite(root, sprite, new Vector3(100f * (item - LAST_ITEM), 100f * part, 0f));
                    if (item > LAST_ITEM)
                    {
                        accessories[part][key] = SetData(new AlriLix[0], new AlriLix[] { child });
                    }
                    else if (part == 0)
                    {
                        hairItems[key] = HairSet(child);
                    }
                    else
                    {
                        items[part][key] = SetData(new AlriLix[0], new AlriLix[] { child });
                    }
                }
            }

            PuppetCache cache = root.GetComponent<PuppetCache>();
            cache.Initialize(items[1], accessories[1], items[2], accessories[2], hairItems, accessories[0], commonCache);
            GameTest.Set(root.GetComponent<Puppet>(), "m_Cache", cache);
            return root;
        });

        string atlases = Puppet.PUPPET_ATLAS_PATH + name + "/" + name;
        foreach (string atlas in new string[] { "_common", "_hair", "_dress", "_shoe" })
        {
            RegisterAtlas(atlases + atlas + "/" + name + atlas + "Data", name + atlas, sprites);
        }
        return prefab;
    }

    //----------------------------------------------------------------------------------

    static List<string> ClipNames(string[] extraClips)
    {
        List<string> names = new List<string>(extraClips);
        names.Add("MainMenuIdledance1");
        names.Add("MainMenuIdledance2");
        names.Add("MainMenuPickMe");
        foreach (FieldInfo field in typeof(PuppetAnimationConstants).GetFields(BindingFlags.Public | BindingFlags.Static))
        {
            if (field.GetValue(null) is string clip)
            {
                names.Add(clip);
            }
            else if (field.GetValue(null) is List<string> clips)
            {
                names.AddRange(clips);
            }
        }
        return names;
    }

    /// <summary>An AlriLix child "&lt;sprite&gt;_child" (hidden until the puppet shows it).</summary>
    static AlriLix Sprite(GameObject root, string sprite, Vector3 localPosition)
    {
        GameObject child = GameTest.Make(sprite + PuppetUtilities.CHILD_NAME_ENDING, root.transform, typeof(AlriLix));
        child.transform.localPosition = localPosition;
        child.SetActive(false);
        return child.GetComponent<AlriLix>();
    }

    static sSetData SetData(AlriLix[] coloured, AlriLix[] greyScale)
    {
        object set = new sSetData();
        GameTest.Set(set, "m_ColouredParts", new List<AlriLix>(coloured));
        GameTest.Set(set, "m_GreyScaleParts", new List<AlriLix>(greyScale));
        return (sSetData)set;
    }

    /// <summary>A hair set: the item's greyscale part (a common hair: its coloured part).</summary>
    static sHairSetData HairSet(AlriLix part)
    {
        bool isCommon = part.name == "Hair" + PuppetUtilities.CHILD_NAME_ENDING;
        object set = new sHairSetData();
        GameTest.Set(set, "m_ColouredParts", new List<AlriLix>(isCommon ? new AlriLix[] { part } : new AlriLix[0]));
        GameTest.Set(set, "m_GreyScaleParts", new List<AlriLix>(isCommon ? new AlriLix[0] : new AlriLix[] { part }));
        GameTest.Set(set, "m_DefaultHairParts", new List<AlriLix>());
        return (sHairSetData)set;
    }

    /// <summary>A blank atlas: each sprite a 100x100 quad drawn with the placeholder material "Materials/&lt;atlas&gt;".</summary>
    static void RegisterAtlas(string path, string atlasName, List<string> sprites)
    {
        GameTest.Prefab(path, () =>
        {
            AlriLixAtlasData atlas = GameTest.Make(atlasName, null, typeof(AlriLixAtlasData)).GetComponent<AlriLixAtlasData>();
            atlas.AtlasName = atlasName;
            AtlasDataResolution resolution = new AtlasDataResolution(1f);
            foreach (string sprite in sprites)
            {
                atlas.Sprites.Add(sprite);
                resolution.SpriteDataList.Add(sprite, new SpriteData
                {
                    name = sprite,
                    vertices = new Vector3[] { new Vector3(-50f, 50f, 0f), new Vector3(50f, 50f, 0f), new Vector3(50f, -50f, 0f), new Vector3(-50f, -50f, 0f) },
                    uvs = new Vector2[] { new Vector2(0f, 1f), new Vector2(1f, 1f), new Vector2(1f, 0f), new Vector2(0f, 0f) },
                    material = "Materials/" + atlasName
                });
            }
            atlas.Resolutions.Add(resolution);
            return atlas.gameObject;
        });
    }
}
