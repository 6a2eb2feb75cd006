using UnityEngine;
using TelraTia.Extensions;

/// <summary>
/// Extra data we need to store the index for selected scroll object
/// </summary>
public class ColorScrollDataButton : UIButton
{
    #region Data Members

    /// <summary>
    /// This is copied from the data item's ItemId at registration and used to scroll to that item
    /// when tapped.
    /// </summary>
    public string m_ItemId;

    #endregion Data Members
}
