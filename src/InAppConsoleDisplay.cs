/*
 * Collects every message Unity logs while the component is enabled and shows them in an on-screen
 * IMGUI window opened by a button in the bottom-left corner. OnEnable and OnDisable add and remove
 * HandleLog, which appends each message to m_Logs. OnGUI draws the button and, while shown, the
 * window whose contents ConsoleWindow builds from m_Logs. Start sizes both rectangles from the
 * screen once.
 */
using UnityEngine;
using System.Collections.Generic;

public class InAppConsoleDisplay : MonoBehaviour
{
    /// <summary>
    /// Fixed ID lets GUILayout.Window match this window across frames.
    /// </summary>
    const int CONSOLE_WINDOW_ID = 9999;
    const int CONSOLE_BUTTON_WINDOW_ID = 9998;

    public int m_Margin = 0;
    public int m_ButtonHeight = 40;
    public int m_ButtonWidth = 100;
    public Color m_BackgroundColor = new Color(0,0,0, 0.75f);

    private Vector2 m_ScrollPosition;
    private bool m_Show;
    private bool m_Collapse;
    private Rect m_ConsoleRect;
    private Rect m_ConsoleButtonRect;
    private List<Log> m_Logs = new List<Log>();
    private GUIContent m_ClearLabel = new GUIContent("Clear", "Clear the contents of the console.");
    private GUIContent m_CollapseLabel = new GUIContent("Collapse", "Hide repeated messages.");
    private GUIStyle consoleStyle = new GUIStyle();
    /// <summary>
    /// Indexing with a type missing from this map would throw; all five LogType values are listed.
    /// </summary>
    private static readonly Dictionary<LogType, Color> LOG_TYPE_COLORS = new Dictionary<LogType, Color>() {
        {LogType.Assert, Color.white},
        {LogType.Error, Color.red},
        {LogType.Exception, Color.red},
        {LogType.Log, Color.white},
        {LogType.Warning, Color.yellow}
    };

    public void Start()
    {
        consoleStyle.normal.background = MakeTex(2, 2, m_BackgroundColor);
        // Full width minus a margin per side, top half of the screen; 1920x1080 with margin 10
        // gives 1900x540.
        m_ConsoleRect = new Rect(0, 0, Screen.width - m_Margin * 2, Screen.height / 2);
        m_ConsoleButtonRect = new Rect(0, Screen.height - m_ButtonHeight, m_ButtonWidth, m_ButtonHeight);
    }

    public void OnEnable() { Application.logMessageReceived += HandleLog; }
    public void OnDisable() { Application.logMessageReceived -= HandleLog; }

    private void HandleLog(string message, string stackTrace, LogType type)
    {
        m_Logs.Add(new Log()
        {
            m_Message = message,
            m_StackTrace = stackTrace,
            m_Type = type
        });
    }

    public void OnGUI()
    {
        //Set button font size
        GUI.skin.button.fontSize = Screen.width / 60;
        // GUI coordinates start at the top, so this y places the button at the bottom edge.
        if (GUI.Button(m_ConsoleButtonRect, "Console"))
        {
            m_Show = !m_Show;
        }
        if (!m_Show) return;

        //Draw the console window
        m_ConsoleRect = GUILayout.Window(CONSOLE_WINDOW_ID, m_ConsoleRect, ConsoleWindow, "Console", consoleStyle);
    }

    private void ConsoleWindow(int windowID)
    {
        m_ScrollPosition = GUILayout.BeginScrollView(m_ScrollPosition);

        for (int i = 0; i < m_Logs.Count; i++)
        {
            var log = m_Logs[i];

            if (m_Collapse)
            {
                // Only adjacent repeats are hidden: A, A, B, A shows A, B, A.
                var isOlder = i > 0 && log.m_Message == m_Logs[i - 1].m_Message;
                if (isOlder) continue;
            }

            // Set per label and reset to white after the scroll view.
            GUI.contentColor = LOG_TYPE_COLORS[log.m_Type];
            GUILayout.Label(log.m_Message);
        }
        GUILayout.EndScrollView();

        //Set color back to normal
        GUI.contentColor = Color.white;

        GUILayout.BeginHorizontal();

        if (GUILayout.Button(m_ClearLabel))
        {
            m_Logs.Clear();
        }

        m_Collapse = GUILayout.Toggle(m_Collapse, m_CollapseLabel, GUILayout.ExpandWidth(false));

        GUILayout.EndHorizontal();
    }

    Texture2D MakeTex(int width, int height, Color col)
    {
        Color[] pix = new Color[width * height];
        // Every pixel gets the same color, giving a solid tile for the window background.
        for (int i = 0; i < pix.Length; ++i) pix[i] = col;
        var result = new Texture2D(width, height);
        result.SetPixels(pix);
        result.Apply();
        return result;
    }

    struct Log
    {
        public string m_Message;
        public string m_StackTrace;
        public LogType m_Type;
    }
}
