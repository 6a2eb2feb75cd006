using UnityEngine;

/// <summary>
/// What the device is, from its screen.
/// </summary>
public class HardwareManager : Singleton<HardwareManager>
{
    /// <summary>Screens with a diagonal of at least this many inches are tablets.</summary>
    public const float TABLET_MIN_DIAGONAL_INCHES = 6.5f;

    //----------------------------------------------------------------------------------

    /// <summary>Whether the screen's diagonal (pixels over dpi) is a tablet's; an unknown dpi is not a tablet.</summary>
    public bool IsTablet()
    {
        if (Screen.dpi <= 0f)
        {
            return false;
        }

        float diagonalPixels = Mathf.Sqrt(Screen.width * Screen.width + Screen.height * Screen.height);
        return diagonalPixels / Screen.dpi >= TABLET_MIN_DIAGONAL_INCHES;
    }
}
