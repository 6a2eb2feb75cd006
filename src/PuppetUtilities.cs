using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A couple of Puppet related utilities to help make adding to/ modifying the puppet code/structure easier in the future.
/// 
/// Centralizes commonly used file path strings and such...
/// </summary>
public static class PuppetUtilities {

    #region Const Fields

    public const string CHILD_NAME_ENDING = "_child";


    /// <summary>
    /// Separator that SubdivideName splits on.
    /// </summary>
    public const char SUBDIVITION_CHAR = '_';
    // Asset Bundle Folder Paths - Important we keep all files have lowercase paths, filenames, and folders
    // IF YOUR ADDING NEW ASSETS! LOWERCASE ALL PATHS
    public const string COMMON_TYPE_PREFIX  = "C";
    public const string HAIR_TYPE_PREFIX    = "H";
    public const string DRESS_TYPE_PREFIX   = "D";
    public const string SHOE_TYPE_PREFIX    = "S";

    public const string COMMON_FOLDER_NAME  = "Common";
    public const string HAIR_FOLDER_NAME    = "Hair";
    public const string DRESS_FOLDER_NAME   = "Dress";
    public const string SHOE_FOLDER_NAME    = "Shoe";

    // These suffixes are also subject to change
    public const string COMMON_TYPE_SUFFIX  = "_common";
    public const string HAIR_TYPE_SUFFIX    = "_hair";
    public const string SHOE_TYPE_SUFFIX    = "_shoe";
    public const string DRESS_TYPE_SUFFIX   = "_dress";

    public const string ACCESSORY_SUFFIX    = "_accessories";

    // Common Part Suffixes
    public static readonly string COMMON_BODY_SUFFIX    = "_common_{0}_body";
    public static readonly string COMMON_OUTFIT_SUFFIX  = "_common_{0}_outfit";
    public static readonly string COMMON_SHARED_SUFFIX  = "_common_SHARED";

    public static readonly string HAIR_ACCESSORY_SUFFIX = "_hair_accessories";

    public static readonly string HAIR_GREYSCALE_SUFFIX = "_hair_GREYSCALE";
    public static readonly string HAIR_CHARACTER_SUFFIX = "_hair_{0}_{1}";

    public static readonly string STYLE_SUFFIX          = "{0}_{1}";

    #endregion // Const Fields



    #region Static Fields

    /// <summary>
    /// All characters that can be created by our name / representation methods. 
    /// </summary>
    public static readonly string[] CHARACTER_NAMES = {
        "CHERRY", 
        "SSC", 
        "ORANGE",
        "LEMON",
        "RASPBERRY",
        "BLUE",
        "PLUM"};

    /// <summary>
    /// Maps character ID to string, simplifies the naming slightly.
    /// </summary>
    static public Dictionary< char, string > CHARACTER_ID_TO_NAME{ get{ return m_CharacterIDToName; } }

    #endregion // Static Fields

    #region static Fields

    /// <summary>
    /// Maps a character's ID to string, simplifies the naming of the characters
    /// </summary>
    private static Dictionary< char, string > m_CharacterIDToName;

    #endregion // Static Fields

    #region Construction

    /// <summary>
    /// Maps each name's first letter to the name. First letters must be unique, or Add throws and
    /// the type fails to initialize on first use.
    /// </summary>
    static PuppetUtilities()
    {
        if(m_CharacterIDToName == null)
        {
            m_CharacterIDToName = new Dictionary< char, string >();
            for(int ii = 0; ii < CHARACTER_NAMES.Length; ++ii)
            {
                // The current first letters C, S, O, L, R, B and P are all distinct.
                m_CharacterIDToName.Add( CHARACTER_NAMES[ ii ].ToUpper()[0], CHARACTER_NAMES[ ii ] );
            }
        }
    }


    #endregion // Construction

    #region Name Accessor Methods

    public static string[] SubdivideName(string name)
    {
        // Everything from the last "_child" onward is cut, e.g. "cherry_hair_1_child" gives
        // ["cherry", "hair", "1"]. A name without the ending is split whole.
        int removeIndex = name.LastIndexOf(CHILD_NAME_ENDING);
        if (removeIndex >= 0)
        {
            name = name.Substring(0, removeIndex);
        }
        return name.Split(SUBDIVITION_CHAR);
    }

    #endregion // Name Accessor Methods
}
