/*
 * Test harness that wires UI buttons to one puppet: one button toggles between fetching and
 * destroying it, and the others step hair, dress and shoe through style numbers 1 to 4 and cycle
 * each part's colour ramp through COLOR_RAMP_NAMES, loaded from Resources. Each part keeps its own
 * style counter, ramp counter and ramp-set flag, so the first style change on a part applies a
 * ramp before switching style. Every change handler returns without effect while no puppet is
 * loaded.
 */
using UnityEngine;

public class PuppetLoadingTest : MonoBehaviour 
{
    //---------------------------------------------
    // Constants
    //---------------------------------------------
    public const string COLOR_RAMP_PATH = "Textures/ColorRamps/";
    /// <summary>
    /// Each name is appended to COLOR_RAMP_PATH to form the Resources path, e.g.
    /// "Textures/ColorRamps/OrangeColorRamp"; the counters index it modulo its length, so adding a
    /// name lengthens the cycle.
    /// </summary>
    public static readonly string[] COLOR_RAMP_NAMES = new string[]
    {
        "RaspberryColorRamp", 
        "OrangeColorRamp"
    };

    //---------------------------------------------
    // Serialized Fields
    //---------------------------------------------
    [SerializeField]
    private UIButton m_LoadPuppetButton = null;

    [SerializeField]
    private UIButton m_ChangeHairButton = null;
    
    [SerializeField]
    private UIButton m_ChangeHairRampButton = null;

    [SerializeField]
    private UIButton m_ChangeDressButton = null;
    
    [SerializeField]
    private UIButton m_ChangeDressRampButton = null;
    
    [SerializeField]
    private UIButton m_ChangeShoeButton = null;
    
    [SerializeField]
    private UIButton m_ChangeShoeRampButton = null;

    //---------------------------------------------
    // Private Members
    //---------------------------------------------
    private Puppet m_TestPuppet = null;
    /// <summary>
    /// Set by the first ramp change on that part and never cleared, including across destroy and
    /// reload.
    /// </summary>
    private bool m_HairRampSet = false;
    private bool m_DressRampSet = false;
    private bool m_ShoeRampSet = false;

    /// <summary>
    /// Counters start at -1 because each handler increments before use, so the first press works
    /// with 0.
    /// </summary>
    private int m_HairIndex = -1;
    private int m_DressIndex = -1;
    private int m_ShoeIndex = -1;
    private int m_HairRampIndex  = -1;
    private int m_DressRampIndex = -1;
    private int m_ShoeRampIndex  = -1;

    //---------------------------------------------
    // Unity Callbacks
    //---------------------------------------------
    private void Awake()
    {
        // Every button is optional; an unassigned one simply gets no handler.
        if(m_LoadPuppetButton != null)
        {
            m_LoadPuppetButton.ButtonFiredResponse += LoadPuppet;
        }
        if(m_ChangeHairButton != null)
        {
            m_ChangeHairButton.ButtonFiredResponse += ChangeHair;
        }
        if(m_ChangeDressButton != null)
        {
            m_ChangeDressButton.ButtonFiredResponse += ChangeDress;
        }
        if(m_ChangeShoeButton != null)
        {
            m_ChangeShoeButton.ButtonFiredResponse += ChangeShoe;
        }
        if(m_ChangeHairRampButton != null)
        {
            m_ChangeHairRampButton.ButtonFiredResponse += ChangeHairRamp;
        }
        if(m_ChangeShoeRampButton != null)
        {
            m_ChangeShoeRampButton.ButtonFiredResponse += ChangeShoeRamp;
        }
        if(m_ChangeDressRampButton != null)
        {
            m_ChangeDressRampButton.ButtonFiredResponse += ChangeDressRamp;
        }
    }

    //---------------------------------------------
    // Callbacks
    //---------------------------------------------
    private void ChangeHair()
    {
        if(m_TestPuppet != null)
        {
            if(!m_HairRampSet)
            {
                // Ensures the part has a ramp applied by its first style change.
                ChangeHairRamp();
            }
            ++m_HairIndex;
            // Maps the counter onto styles 1 to 4: first press -1→0 gives 1, fourth press 3 gives
            // 4, fifth press 4%4=0 gives 1 again.
            int index = (m_HairIndex%4) + 1;
            m_TestPuppet.ChangeClothing(GameEnums.eBodyPart.HAIR,index);
        }
    }

    private void ChangeHairRamp()
    {
        if(m_TestPuppet == null)
        {
            return;
        }
        m_HairRampSet = true;
        ++m_HairRampIndex;
        // First call uses index 0, second index 1, third 2%2=0 wraps back to the first ramp.
        m_TestPuppet.ChangeColourRamp(GameEnums.eBodyPart.HAIR,false,Resources.Load<Texture2D>(COLOR_RAMP_PATH + COLOR_RAMP_NAMES[m_HairRampIndex%COLOR_RAMP_NAMES.Length]));
    }

    private void ChangeDress()
    {
        if(m_TestPuppet != null)
        {
            if(!m_DressRampSet)
            {
                ChangeDressRamp();
            }
            ++m_DressIndex;
            // Same 1 to 4 cycle as hair, with its own counter.
            int index = (m_DressIndex%4) + 1;
            m_TestPuppet.ChangeClothing(GameEnums.eBodyPart.DRESS,index);
        }
    }

    private void ChangeDressRamp()
    {
        if(m_TestPuppet == null)
        {
            return;
        }
        m_DressRampSet = true;
        ++m_DressRampIndex;
        // Same ramp cycle as hair, with its own counter.
        m_TestPuppet.ChangeColourRamp(GameEnums.eBodyPart.DRESS,false,Resources.Load<Texture2D>(COLOR_RAMP_PATH + COLOR_RAMP_NAMES[m_DressRampIndex%COLOR_RAMP_NAMES.Length]));
    }

    private void ChangeShoe()
    {
        if(m_TestPuppet != null)
        {
            if(!m_ShoeRampSet)
            {
                ChangeShoeRamp();
            }
            ++m_ShoeIndex;
            // Same 1 to 4 cycle as hair, with its own counter.
            int index = (m_ShoeIndex%4) + 1;
            m_TestPuppet.ChangeClothing(GameEnums.eBodyPart.SHOES,index);
        }
    }

    private void ChangeShoeRamp()
    {
        if(m_TestPuppet == null)
        {
            return;
        }
        m_ShoeRampSet = true;
        ++m_ShoeRampIndex;
        // Same ramp cycle as hair, with its own counter.
        m_TestPuppet.ChangeColourRamp(GameEnums.eBodyPart.SHOES,false,Resources.Load<Texture2D>(COLOR_RAMP_PATH + COLOR_RAMP_NAMES[m_ShoeRampIndex%COLOR_RAMP_NAMES.Length]));
    }

    private void LoadPuppet()
    {
        m_TestPuppet = Puppet.FetchPuppet(GameEnums.eCharacters.SSC,GameEnums.eMinigames.SPOOKY);
        // Parents the fetched puppet under this test object.
        m_TestPuppet.transform.parent = this.transform;
        // Rebind button to destroy
        if(m_LoadPuppetButton != null)
        {
            // Removing LoadPuppet before adding DestroyPuppet leaves exactly one handler, so the
            // next press destroys rather than fetches again.
            m_LoadPuppetButton.ButtonFiredResponse -= LoadPuppet;
            m_LoadPuppetButton.ButtonFiredResponse += DestroyPuppet;
        }
    }

    private void DestroyPuppet()
    {
        // GameObject.Destroy takes effect at the end of the frame, but the reference is cleared at
        // once so every change handler stops immediately.
        GameObject.Destroy(m_TestPuppet.gameObject);
        m_TestPuppet = null;
        // Rebind to load
        if(m_LoadPuppetButton != null)
        {
            // Reverses the swap in LoadPuppet so the next press fetches a new puppet.
            m_LoadPuppetButton.ButtonFiredResponse += LoadPuppet;
            m_LoadPuppetButton.ButtonFiredResponse -= DestroyPuppet;
        }
    }
}
