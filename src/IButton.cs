/*
 * Button contract; only OnButtonDown returns a bool, and the other three callbacks return nothing.
 */
using UnityEngine;

public interface IButton
{
	bool OnButtonDown();
    void OnButtonUp();
    void OnButtonFire();
    void OnButtonCancel();
}
