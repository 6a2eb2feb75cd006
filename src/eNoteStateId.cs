/*
 * Type-safe enumeration of note states: five static instances serve as state ids. The implicit
 * conversion from string uses the base ImplicitOperator and yields null when the result is not an
 * eNoteStateId.
 */
using UnityEngine;

public class eNoteStateId : TypeSafeEnum
{
	#region Operator Overidde
	public static implicit operator eNoteStateId(string value)
	{
		return ImplicitOperator(value) as eNoteStateId;
	}
	#endregion
	
	#region Fields
	public static readonly eNoteStateId IDLE_STATE				= new eNoteStateId();
	public static readonly eNoteStateId ENTERING_STATE			= new eNoteStateId();
	public static readonly eNoteStateId WAITING_STATE			= new eNoteStateId();
	public static readonly eNoteStateId TAPPED_STATE			= new eNoteStateId();
	public static readonly eNoteStateId LEAVING_STATE			= new eNoteStateId();
	#endregion
}
