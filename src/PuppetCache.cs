/*
 * Holds serialized lookup tables of puppet part lists keyed by string, for dress, shoe, hair,
 * their accessories and shared common parts. Each sSetData groups parts into coloured and
 * greyscale lists, sHairSetData adds default hair parts, and sCommonData bundles one hair set with
 * four plain sets. PuppetCache only stores the seven dictionaries, either as Unity deserialized
 * them or as passed to Initialize, and exposes them by reference.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

#region SetData

[Serializable]
/// <summary>
/// Set data.
/// </summary>
public struct sSetData
{
	/// <summary>
	/// Lets data saved under the field name "ColouredParts" load into this renamed field.
	/// </summary>
	[UnityEngine.Serialization.FormerlySerializedAs("ColouredParts")]
	[SerializeField]
	private List<AlriLix> m_ColouredParts;

	[UnityEngine.Serialization.FormerlySerializedAs("GreyScaleParts")]
    [SerializeField]
    private List<AlriLix> m_GreyScaleParts;

	/// <summary>
	/// ToArray builds a new array on every read, so changes to the result never reach the list;
	/// before Initialize or deserialization the lists are null and these getters throw.
	/// </summary>
	public AlriLix[] ColouredParts { get { return m_ColouredParts.ToArray(); } }
	public AlriLix[] GreyScaleParts { get { return m_GreyScaleParts.ToArray(); } }

	/// <summary>
	/// Replaces any existing lists with empty ones, discarding parts already held.
	/// </summary>
	public void Initialize()
	{
		m_ColouredParts = new List<AlriLix>();
		m_GreyScaleParts = new List<AlriLix>();
	}

	/// <summary>
	/// False for a default(sSetData), whose lists are both null.
	/// </summary>
	public bool IsInitialized{ get{ return m_ColouredParts != null && m_GreyScaleParts != null; } }
}

[Serializable]
/// <summary>
/// Hair set data.
/// </summary>
public struct sHairSetData
{
	[SerializeField][UnityEngine.Serialization.FormerlySerializedAs("ColouredParts")]
	private List<AlriLix> m_ColouredParts;

	[SerializeField][UnityEngine.Serialization.FormerlySerializedAs("GreyScaleParts")]
	private List<AlriLix> m_GreyScaleParts;

	/// <summary>
	/// Unlike the two lists above it carries no former name, so it only loads data saved under
	/// m_DefaultHairParts.
	/// </summary>
	[SerializeField]
	private List<AlriLix> m_DefaultHairParts;
	
	public AlriLix[] ColouredParts { get { return m_ColouredParts.ToArray(); } }
	public AlriLix[] DefaultHairParts { get { return m_DefaultHairParts.ToArray(); } }
	public AlriLix[] GreyScaleParts   { get { return m_GreyScaleParts.ToArray(); } }
	
	public void Initialize()
	{
		m_ColouredParts = new List<AlriLix>();
		m_GreyScaleParts = new List<AlriLix>();
		m_DefaultHairParts = new List<AlriLix>();
	}
	
	/// <summary>
	/// All three lists must exist; any one null makes this false.
	/// </summary>
	public bool IsInitialized{ get{ return m_ColouredParts != null && m_GreyScaleParts != null && m_DefaultHairParts != null;} }
}

[Serializable]
/// <summary>
/// Common data.
/// </summary>
public struct sCommonData
{
	public sHairSetData DefaultHair;
	public sSetData Skin;
	public sSetData DressParts;
	public sSetData ShoeParts;
	public sSetData HairAccessory;
	
	/// <summary>
	/// Initialize
	/// </summary>
	public void Initialize()
	{
		// Each field is assigned a fresh struct and Initialize is then called on the field itself,
		// so the lists land in this instance; calling it on a copied struct would leave these
		// fields' lists null.
		DefaultHair = new sHairSetData ();
		DefaultHair.Initialize ();
		Skin = new sSetData();
		Skin.Initialize();
		DressParts = new sSetData ();
		DressParts.Initialize ();
		ShoeParts = new sSetData ();
		ShoeParts.Initialize();
		HairAccessory = new sSetData();
		HairAccessory.Initialize ();
	}
}

#endregion SetData

#region DataDictionaries

/// <summary>
/// Set data dictionary.
/// </summary>
[Serializable()]
public class SetDataDictionary : SerializableDictionary<string, sSetData> {}

/// <summary>
/// Hair data dictionary.
/// </summary>
[Serializable()]
public class HairDataDictionary : SerializableDictionary<string, sHairSetData> {}

/// <summary>
/// Common data dictionary.
/// </summary>
[Serializable()]
public class CommonDataDictionary : SerializableDictionary<string, sCommonData> {}

#endregion // DataDictionaries

public class PuppetCache : MonoBehaviour 
{
	#region Serialized Fields

	[SerializeField]
	protected CommonDataDictionary m_CommonCache;

	[SerializeField]
	protected HairDataDictionary m_HairCache;

	[SerializeField]
	protected SetDataDictionary m_HairAccessoryCache;

    [SerializeField]
    protected SetDataDictionary m_DressCache;
  
	[SerializeField]
	protected SetDataDictionary m_DressAccessoryCache;

	[SerializeField]
	protected SetDataDictionary m_ShoeCache;

	[SerializeField]
	protected SetDataDictionary m_ShoeAccessoryCache;

	#endregion // Serialized Fields

	#region Accessor Methods

	public CommonDataDictionary CommonCache{ get { return m_CommonCache; } }	
	public SetDataDictionary DressCache{ get{ return m_DressCache; } }
	public SetDataDictionary DressAccessoryCache{ get{ return m_DressAccessoryCache; } }	
	public SetDataDictionary ShoeCache{ get{ return m_ShoeCache; } }	
	public SetDataDictionary ShoeAccessoryCache{ get{ return m_ShoeAccessoryCache; } }	
	
	public HairDataDictionary HairCache{ get{ return m_HairCache; } }	
	public SetDataDictionary HairAccessoryCache{ get{ return m_HairAccessoryCache; } }	

	#endregion // Accessor Methods

	#region Setup Methods

	/// <summary>
	/// Stores the references as given. The parameter order differs from the field order and six
	/// share the type SetDataDictionary, so swapped arguments still compile.
	/// </summary>
	public void Initialize( SetDataDictionary dressCache, SetDataDictionary dressAccessoryCache, SetDataDictionary shoeCache, SetDataDictionary shoeAccessoryCache, HairDataDictionary hairCache, SetDataDictionary hairAccessoryCache, CommonDataDictionary commonCache )
	{
		m_DressCache = dressCache;
		m_DressAccessoryCache = dressAccessoryCache;
		m_ShoeCache = shoeCache;
		m_ShoeAccessoryCache = shoeAccessoryCache;
		m_HairCache = hairCache;
		m_HairAccessoryCache = hairAccessoryCache;
		m_CommonCache = commonCache;
	}

	#endregion // Setup Methods
}
