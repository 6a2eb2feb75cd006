using TelraTia.Math;
using UnityEngine;

namespace TelraTia.Math {
	/// <summary>
	/// Each value names the two axes spanning the plane; the remaining axis is its normal.
	/// </summary>
	public enum PlaneType {
		/// <summary>
		/// Axially aligned X,Y plane
		/// </summary>
		XY,
		/// <summary>
		/// Axially aligned Y,Z plane
		/// </summary>
		YZ,
		/// <summary>
		/// Axially aligned X,Z plane
		/// </summary>
		XZ
	}
}
