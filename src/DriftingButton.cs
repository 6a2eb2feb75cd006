/*
 * Inspector-serializable data pairs: normal and pushed note strings, and intro and outro Bezier
 * paths.
 */
using UnityEngine;

[System.Serializable]
public struct NoteAlriLix
{
    public string 			m_Note;
    public string 			m_NotePushed; 
}

[System.Serializable]
public struct NotePathInfo
{
    public BezierPath		m_IntroPaths;
    public BezierPath 		m_OutroPath;
}
