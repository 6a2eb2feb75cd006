/// <summary>
/// Camera availability values where BOTH equals FRONT plus BACK (1 + 2 = 3), and
/// UNSPECIFIED_LOCATION is 4.
/// </summary>
public enum eCameraAvailability
{ 
	NONE=0,
	FRONT=1, 
	BACK=2, 
	BOTH=3, 
	UNSPECIFIED_LOCATION=4
}
