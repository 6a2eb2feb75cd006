// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout, GUIContent, GUIStyle, GUISkin, GUILayoutOption):
// nothing is drawn. The player loop sends OnGUI after LateUpdate; a button is clicked (a toggle flips) in the
// frame a touch begins inside its rect, in GUI coordinates (top-left origin, through GUI.matrix; in a window
// function, relative to the window). GUILayout's plainest layout: in a window each control takes the next
// row of a fixed height, the controls of a horizontal group share their row equally; the window function
// runs twice, a first pass (nothing clicked) counting each group's controls, as Unity's layout event.
// Scroll views return what they were given; styles and colours are kept as state.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        public delegate void WindowFunction(int id);

        private static readonly GUISkin s_Skin = new GUISkin();

        public static GUISkin skin { get { return s_Skin; } }

        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

        public static Color contentColor { get; set; } = Color.white;

        /// <summary>The top-left corner of the window whose function runs (zero outside windows).</summary>
        internal static Vector2 s_WindowOrigin;

        /// <summary>True during a window function's layout pass, when nothing is clicked.</summary>
        internal static bool s_Laying;

        public static bool Button(Rect position, string text)
        {
            return Clicked(position);
        }

        /// <summary>Whether a touch began this frame inside the rect.</summary>
        internal static bool Clicked(Rect rect)
        {
            foreach (Touch touch in Input.touches)
            {
                Vector3 point = matrix.inverse.MultiplyPoint3x4(new Vector3(touch.position.x, Screen.height - touch.position.y, 0f));
                float x = point.x - s_WindowOrigin.x;
                float y = point.y - s_WindowOrigin.y;
                if (!s_Laying && touch.phase == TouchPhase.Began && x >= rect.x && x < rect.x + rect.width && y >= rect.y && y < rect.y + rect.height)
                {
                    return true;
                }
            }
            return false;
        }

        public static void DragWindow(Rect position)
        {
        }
    }

    public static class GUILayout
    {
        /// <summary>The height of a control's row.</summary>
        internal const float RowHeight = 30f;

        static float s_Width;
        static int s_Row;
        static int s_Group;
        static int s_Cell = -1;
        static readonly List<int> s_GroupSizes = new List<int>();

        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options)
        {
            return Window(id, screenRect, func, text, null, options);
        }

        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, GUIStyle style, params GUILayoutOption[] options)
        {
            s_GroupSizes.Clear();
            s_Width = screenRect.width;
            GUI.s_WindowOrigin = new Vector2(screenRect.x, screenRect.y);
            try
            {
                for (int pass = 0; pass < 2; pass++)
                {
                    GUI.s_Laying = pass == 0;
                    s_Row = 0;
                    s_Group = 0;
                    func(id);
                }
            }
            finally
            {
                GUI.s_Laying = false;
                GUI.s_WindowOrigin = Vector2.zero;
            }
            return screenRect;
        }

        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options)
        {
            return scrollPosition;
        }

        public static void EndScrollView()
        {
        }

        public static void BeginHorizontal(params GUILayoutOption[] options)
        {
            s_Cell = 0;
        }

        public static void EndHorizontal()
        {
            if (GUI.s_Laying)
            {
                s_GroupSizes.Add(s_Cell);
            }
            s_Cell = -1;
            s_Group++;
            s_Row++;
        }

        public static void Label(string text, params GUILayoutOption[] options)
        {
            NextRect();
        }

        public static bool Button(GUIContent content, params GUILayoutOption[] options)
        {
            return GUI.Clicked(NextRect());
        }

        public static bool Toggle(bool value, GUIContent content, params GUILayoutOption[] options)
        {
            return GUI.Clicked(NextRect()) != value;
        }

        /// <summary>The next control's rect: a row of its own, or its share of its horizontal group's row.</summary>
        static Rect NextRect()
        {
            if (s_Cell < 0)
            {
                return new Rect(0f, s_Row++ * RowHeight, s_Width, RowHeight);
            }
            float width = GUI.s_Laying ? 0f : s_Width / s_GroupSizes[s_Group];
            return new Rect(s_Cell++ * width, s_Row * RowHeight, width, RowHeight);
        }

        public static GUILayoutOption ExpandWidth(bool expand)
        {
            return new GUILayoutOption();
        }
    }

    public sealed class GUILayoutOption
    {
    }

    public class GUIContent
    {
        public string text;
        public string tooltip;

        public GUIContent(string text, string tooltip)
        {
            this.text = text;
            this.tooltip = tooltip;
        }
    }

    public class GUIStyleState
    {
        public Texture2D background;
    }

    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public int fontSize;
        public bool wordWrap;
    }

    public class GUISkin : Object
    {
        public GUIStyle button = new GUIStyle();
    }
}
