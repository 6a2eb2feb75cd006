/*
 * Three popup alignments along the bottom edge: left, centre and right.
 */
using UnityEngine;

public enum eCustomPopupAlignment { BOTTOM_LEFT, BOTTOM_CENTER, BOTTOM_RIGHT };
