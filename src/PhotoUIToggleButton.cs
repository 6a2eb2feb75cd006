/*
 * Toggle button that carries the pose name the manager plays.
 */
using UnityEngine;

public class PhotoUIToggleButton : UIToggleButton
{
	public string m_PoseName;
}
