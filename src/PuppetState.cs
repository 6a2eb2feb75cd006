/*
 * Immutable snapshot of a puppet's outfit: minigame, dress, shoe and hair item numbers, per-part
 * accessory maps from int to int, and colour-ramp and pattern names. Save puts every field into a
 * Hashtable under the string keys below and encodes it with MiniJSON; Load decodes such text and
 * rebuilds a state, falling back to SPOOKY, -1 or null for any key that is absent. Accessory maps
 * travel as JSON objects, so their int keys are written as strings and parsed back to ints on
 * load.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Holds the currently selected puppet details, allows you to save/load these settings via json.
/// </summary>
public class PuppetState
{
	#region Constants

	/// <summary>
	/// These strings are the JSON field names Save writes and Load looks up; renaming one makes
	/// previously saved text load the default for that field.
	/// </summary>
	private const string MINIGAME_KEY    = "Minigame";
	private const string DRESS_ITEM_KEY  = "DressItem";
	private const string DRESS_ACC_ITEMS_KEY = "DressAccItems";
	private const string SHOE_ITEM_KEY   = "ShoeItem";
	private const string SHOE_ACC_ITEMS_KEY = "ShoeAccItems";
	private const string HAIR_ITEM_KEY   = "HairItem";
	private const string HAIR_ACC_ITEMS_KEY = "HairAccItems";
	
	private const string DRESS_ITEM_RAMP_KEY = "DressItemRamp";
	private const string SHOE_ITEM_RAMP_KEY  = "ShoeItemRamp";
	private const string HAIR_ITEM_RAMP_KEY  = "HairItemRamp";

	private const string DRESS_ACC_RAMP_KEY = "DressAccRamp";
	private const string SHOE_ACC_RAMP_KEY = "ShoeAccRamp";
	private const string HAIR_ACC_RAMP_KEY = "HairAccRamp";

	private const string DRESS_PATTERN_KEY = "DressPattern";
	private const string SHOE_PATTERN_KEY = "ShoePattern";

	#endregion
	
	
	#region Member Fields	
	
	// <summary>
	// The minigame.
	// </summary>
	public readonly GameEnums.eMinigames Minigame;

	// <summary>
	// The dress item number.
	// </summary>
	public readonly int DressItemNumber 		= -1;

	/// <summary>
	/// Can be null, either as passed to the constructor or when Load finds no usable object;
	/// IsInitialized is then false.
	/// </summary>
	public readonly Dictionary< int, int > DressAccItemNumbers;

	// <summary>
	// The shoe item number.
	// </summary>
	public readonly int ShoeItemNumber 			= -1;

	public readonly Dictionary< int, int > ShoeAccItemNumbers;	

	// <summary>
	// The hair item number.
	// </summary>
	public readonly int HairItemNumber 			= -1;

	public readonly Dictionary< int, int > HairAccItemNumbers;
	
	/// <summary>
	/// The single constructor always overwrites these initial values, so any of these names can be
	/// null after Load when its key is missing.
	/// </summary>
	public readonly string DressItemRampName	= string.Empty;
	public readonly string DressItemPatternName		= string.Empty;
	
	public readonly string ShoeItemRampName		= string.Empty;
	public readonly string ShoeItemPatternName		= string.Empty;
	
	public readonly string HairItemRampName		= string.Empty;

	public readonly string DressAccItemRampName = string.Empty;
	public readonly string ShoeAccItemRampName = string.Empty;
	public readonly string HairAccItemRampName = string.Empty;
	#endregion
	
	

#region Construction
	
	/// <summary>
	/// Accessory maps are stored by reference: readonly fixes which dictionary is held, but its
	/// contents can still be changed through the reference.
	/// </summary>
	public PuppetState( GameEnums.eMinigames minigame,
	                    int dressItemNumer, Dictionary< int, int > dressAccItemNumbers,
	                    int shoeItemNumber, Dictionary< int, int > shoeAccItemNumbers,
	                    int hairItemNumber, Dictionary< int, int > hairAccItemNumbers,
	                    string dressRampName, string dressAccRampName,
	                    string shoeRampName, string shoeAccRampName,
	                    string hairRampName, string hairAccRampName,
	                    string dressPatternName, string shoePatternName )
	{
		Minigame = minigame;
		DressItemNumber = dressItemNumer;
		DressAccItemNumbers = dressAccItemNumbers;

		ShoeItemNumber = shoeItemNumber;
		ShoeAccItemNumbers = shoeAccItemNumbers;

		HairItemNumber = hairItemNumber;
		HairAccItemNumbers = hairAccItemNumbers;

		DressItemRampName = dressRampName;
		ShoeItemRampName = shoeRampName;
		HairItemRampName = hairRampName;
		
		DressAccItemRampName = dressAccRampName;
		ShoeAccItemRampName = shoeAccRampName;
		HairAccItemRampName = hairAccRampName;
		
		DressItemPatternName = dressPatternName;
		ShoeItemPatternName = shoePatternName;
	}	

#endregion


	#region Public Methods

	/// <summary>
	/// Gets a value indicating whether this instance is initialized.
	/// </summary>
	public bool IsInitialized
	{
		// Every item number must be at least 1 and all three maps present; e.g. Load("{}") gives
		// -1 numbers and null maps, so this is false, and an item number of 0 also fails.
		get{ return DressItemNumber > 0 && ShoeItemNumber > 0 && HairItemNumber > 0 &&
					DressAccItemNumbers != null && ShoeAccItemNumbers != null && HairAccItemNumbers != null; }
	}

	#endregion

	
	#region Serialisation
	
	/// <summary>
	/// Load the specified json.
	/// </summary>
	/// <param name='json'>Json.</param>
	public static PuppetState Load( string json )
	{
		// Null or empty text yields null rather than a default state.
		if( !string.IsNullOrEmpty( json ) )
		{
			// The root must decode to a JSON object for the key lookups below.
			Hashtable rootData = MiniJSON.jsonDecode( json ) as Hashtable;

			GameEnums.eMinigames minigame = GameEnums.eMinigames.SPOOKY;
			int dressItemNumber = -1;
			Dictionary<int, int> dressAccItemNumbers = null;
			int shoeItemNumber = -1; 
			Dictionary<int, int> shoeAccItemNumbers = null;	
			int hairItemNumber = -1; 
			Dictionary<int, int> hairAccItemNumbers = null;

			string dressRampName = null;
			string shoeRampName = null;
			string hairRampName = null;
			string dressAccRampName = null;
			string shoeAccRampName = null;
			string hairAccRampName = null;
			string dressPatternName = null;
			string shoePatternName = null;
			
			if( rootData.Contains( MINIGAME_KEY ) )
			{
				// Enum.Parse is case-sensitive and throws ArgumentException for a name not defined
				// in eMinigames.
				minigame = (GameEnums.eMinigames) System.Enum.Parse( typeof(GameEnums.eMinigames), (string) rootData[ MINIGAME_KEY ] );
			}

			if( rootData.Contains( DRESS_ITEM_KEY ) )
			{
				// Convert.ToInt32 accepts any numeric type the decoder produces; a fractional
				// value is rounded to the nearest even integer, e.g. 2.5 gives 2.
				dressItemNumber = Convert.ToInt32( rootData[ DRESS_ITEM_KEY ] );
			}

			if( rootData.Contains( SHOE_ITEM_KEY ) )
			{
				shoeItemNumber = Convert.ToInt32( rootData[ SHOE_ITEM_KEY ] );
			}

			if( rootData.Contains( HAIR_ITEM_KEY ) )
			{
				hairItemNumber = Convert.ToInt32( rootData[ HAIR_ITEM_KEY ] );
			}

			if( rootData.Contains( DRESS_ACC_ITEMS_KEY ) )
			{
				// The as cast yields null when the value is not a JSON object, including JSON
				// null, and the map then stays null.
				Hashtable dressAccIds = rootData[ DRESS_ACC_ITEMS_KEY ] as Hashtable;
				if( dressAccIds != null )
				{
					dressAccItemNumbers = ConvertHashtableToDictionary( dressAccIds );
				}
			}

			if( rootData.Contains( SHOE_ACC_ITEMS_KEY ) )
			{
				Hashtable shoeAccIds = rootData[ SHOE_ACC_ITEMS_KEY ] as Hashtable;
				if( shoeAccIds != null )
				{
					shoeAccItemNumbers = ConvertHashtableToDictionary( shoeAccIds );
				}
			}

			if( rootData.Contains( HAIR_ACC_ITEMS_KEY ) )
			{
				Hashtable hairAccIds = rootData[ HAIR_ACC_ITEMS_KEY ] as Hashtable;
				if( hairAccIds != null )
				{
					hairAccItemNumbers = ConvertHashtableToDictionary( hairAccIds );
				}
			}

			if( rootData.Contains( DRESS_ITEM_RAMP_KEY ) )
			{
				// A JSON null stays null through this cast; any other non-string value throws
				// InvalidCastException.
				dressRampName = (string) rootData[ DRESS_ITEM_RAMP_KEY ];
			}

			if( rootData.Contains( SHOE_ITEM_RAMP_KEY ) )
			{
				shoeRampName = (string) rootData[ SHOE_ITEM_RAMP_KEY ];
			}

			if( rootData.Contains( HAIR_ITEM_RAMP_KEY ) )
			{
				hairRampName = (string) rootData[ HAIR_ITEM_RAMP_KEY ];
			}

			if( rootData.ContainsKey( DRESS_ACC_RAMP_KEY ) )
			{
				dressAccRampName = (string) rootData[ DRESS_ACC_RAMP_KEY ];
            }

			if( rootData.ContainsKey( SHOE_ACC_RAMP_KEY ) )
			{
				shoeAccRampName = (string) rootData[ SHOE_ACC_RAMP_KEY ];
            }

			if( rootData.ContainsKey( HAIR_ACC_RAMP_KEY ) )
			{
				hairAccRampName = (string) rootData[ HAIR_ACC_RAMP_KEY ];
            }

			if( rootData.ContainsKey( DRESS_PATTERN_KEY ) )
           {
               dressPatternName = (string)rootData[ DRESS_PATTERN_KEY ];
            }

			if( rootData.ContainsKey( SHOE_PATTERN_KEY ) )
			{
				shoePatternName = (string )rootData[ SHOE_PATTERN_KEY ];
            }
			
			// Argument order matches the constructor: each part's ramp name comes before its
			// accessory ramp name, and the two pattern names come last.
			return new PuppetState( minigame, dressItemNumber, dressAccItemNumbers, shoeItemNumber, shoeAccItemNumbers, hairItemNumber, hairAccItemNumbers, dressRampName, dressAccRampName, shoeRampName, shoeAccRampName, hairRampName, hairAccRampName, dressPatternName, shoePatternName );
		}
		
		return null;
	}
	
	/// <summary>
	/// Save this instance.
	/// </summary>
	public string Save()
	{
        // Every field is written even when null or -1, so a saved text always contains every key
        // Load checks.
        Hashtable savedData = new Hashtable()
        {
            { MINIGAME_KEY, Minigame.ToString() },

            { DRESS_ITEM_KEY, DressItemNumber },
            { DRESS_ACC_ITEMS_KEY, ConvertDictionaryToHashtable( DressAccItemNumbers ) },

            { SHOE_ITEM_KEY, ShoeItemNumber },
            { SHOE_ACC_ITEMS_KEY, ConvertDictionaryToHashtable( ShoeAccItemNumbers ) },

            { HAIR_ITEM_KEY, HairItemNumber },
            { HAIR_ACC_ITEMS_KEY, ConvertDictionaryToHashtable( HairAccItemNumbers ) },

            { DRESS_ITEM_RAMP_KEY, DressItemRampName },
            { SHOE_ITEM_RAMP_KEY, ShoeItemRampName },
            { HAIR_ITEM_RAMP_KEY, HairItemRampName },

            { DRESS_ACC_RAMP_KEY, DressAccItemRampName },
            { SHOE_ACC_RAMP_KEY, ShoeAccItemRampName },
            { HAIR_ACC_RAMP_KEY, HairAccItemRampName },

            { DRESS_PATTERN_KEY, DressItemPatternName },
            { SHOE_PATTERN_KEY, ShoeItemPatternName },
		};

		return MiniJSON.jsonEncode( savedData, false, false );
	}
	#endregion
	
	#region Private Methods
	
	private static Hashtable ConvertDictionaryToHashtable( Dictionary< int, int > dictionary )
	{
		// A null map is saved as null; on load the as Hashtable check turns it back into a null
		// map.
		if( dictionary == null )
		{
			return null;
		}

		Hashtable table = new Hashtable();
		
		foreach( var item in dictionary )
		{
			// JSON object keys must be strings, so e.g. {3: 7} is written as {"3": 7}.
			table.Add( item.Key.ToString(), item.Value );
		}
		
		return table;
	}

	private static Dictionary< int, int > ConvertHashtableToDictionary( Hashtable table )
	{
		Dictionary< int, int > dictionary = new Dictionary<int, int>();
		
		// Each entry gets its key by parsing a string or unboxing an int, and its value from an
		// int, a double or a numeric string; an unparsable string key or string value drops that
		// entry.
		foreach( DictionaryEntry entry in table )
		{
			int key = -1;
			if( entry.Key is string )
			{
				// E.g. "12" becomes 12; "abc" fails to parse and the entry is skipped.
				if( !int.TryParse( (string)entry.Key, out key ) )
				{
					continue;
				}
			}
			else if( entry.Key is int )
			{
				key = (int) entry.Key;
			}
			else if( entry.Value is double )
			{
				key = Convert.ToInt32( (double) entry.Value );
			}

			// Stays -1 when the value is none of the handled types, e.g. null or a bool.
			int value = -1;
			if( entry.Value is int )
			{
				value = (int) entry.Value;
			}
			else if( entry.Value is double )
			{
				// Convert.ToInt32 rounds a fractional double to the nearest even integer.
				value = Convert.ToInt32( (double) entry.Value );
			}
			else
			{
				if( entry.Value is string && !int.TryParse( (string)entry.Value, out value ) )
				{
					continue;
				}
			}

			// Add throws ArgumentException if two entries reach the same int key, e.g. "1" and
			// "01".
			dictionary.Add( key, value );
		}
		
		return dictionary;
	}

	#endregion
}
