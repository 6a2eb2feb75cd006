// Stand-in for the iTween tween plugin: each tween is an iTween component added to the tweened
// GameObject; it runs over time in Update (Time.deltaTime) and calls back by SendMessage.
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Tweens a GameObject's position, scale, rotation, renderer alpha, or a plain value, as described by a
/// Hashtable of arguments ("time" or "speed", "delay", "easetype", "islocal", the target value, and the
/// callbacks "onstart"/"onupdate"/"oncomplete" with their "...target" and "...params").
/// A new tween of the same kind on the same GameObject replaces the running one (ValueTo tweens run side
/// by side). Stop removes the tweens without calling "oncomplete"; a finished tween removes itself.
/// </summary>
public class iTween : MonoBehaviour
{
    //---------------------------------------------------------------------------------------------------
    // Types
    //---------------------------------------------------------------------------------------------------

    /// <summary>The easing curves a tween can follow.</summary>
    public enum EaseType
    {
        linear,
        easeInQuad,
        easeOutQuad,
        easeOutCubic,
        easeOutExpo,
        easeInOutExpo
    }

    private enum eKind
    {
        MoveTo,
        ScaleTo,
        RotateTo,
        RotateBy,
        PunchScale,
        FadeTo,
        ValueTo
    }

    private const float DEFAULT_TIME = 1f;
    private const EaseType DEFAULT_EASE_TYPE = EaseType.easeOutExpo;

    //---------------------------------------------------------------------------------------------------
    // Fields
    //---------------------------------------------------------------------------------------------------

    private eKind m_Kind;
    private Hashtable m_Args;
    private EaseType m_EaseType = DEFAULT_EASE_TYPE;
    private bool m_IsLocal;
    private float m_Delay;
    private float m_Time;
    private float m_Elapsed;
    private bool m_Started;
    private bool m_Stopped;

    // Start and end of the tweened vector (position, scale, Euler angles, RotateBy/PunchScale amount,
    // ValueTo Vector3; a float ValueTo or FadeTo uses x only).
    private Vector3 m_From;
    private Vector3 m_To;
    private bool m_IsFloatValue;
    private Vector3 m_RotatedSoFar;
    private Material[] m_FadeMaterials;
    private float[] m_FadeFromAlphas;

    //---------------------------------------------------------------------------------------------------
    // Static API
    //---------------------------------------------------------------------------------------------------

    /// <summary>Builds an argument table from name/value pairs; names are lower-cased.</summary>
    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            table[LowerKey(args[i])] = args[i + 1];
        }
        return table;
    }

    /// <summary>Moves to "position" (Vector3 or Transform) or "x"/"y"/"z"; world space unless "islocal".</summary>
    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, args, eKind.MoveTo);
    }

    /// <summary>Scales (localScale) to "scale" (Vector3 or Transform) or "x"/"y"/"z".</summary>
    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Launch(target, args, eKind.ScaleTo);
    }

    /// <summary>Rotates to "rotation" (Euler Vector3, Quaternion or Transform) or "x"/"y"/"z" in degrees.</summary>
    public static void RotateTo(GameObject target, Hashtable args)
    {
        Launch(target, args, eKind.RotateTo);
    }

    /// <summary>Rotates (in its own space) by "amount" or "x"/"y"/"z", counted in full turns.</summary>
    public static void RotateBy(GameObject target, Hashtable args)
    {
        Launch(target, args, eKind.RotateBy);
    }

    /// <summary>Shakes localScale by "amount" in a dying wobble that ends at the starting scale.</summary>
    public static void PunchScale(GameObject target, Hashtable args)
    {
        Launch(target, args, eKind.PunchScale);
    }

    /// <summary>Fades the alpha of the materials of its renderers (children included) to "alpha".</summary>
    public static void FadeTo(GameObject target, Hashtable args)
    {
        Launch(target, args, eKind.FadeTo);
    }

    /// <summary>Runs a value "from" -> "to" (float or Vector3) and sends it to "onupdate" every frame.</summary>
    public static void ValueTo(GameObject target, Hashtable args)
    {
        Launch(target, args, eKind.ValueTo);
    }

    /// <summary>Removes every tween of the GameObject without calling "oncomplete".</summary>
    public static void Stop(GameObject target)
    {
        if (target == null)
        {
            return;
        }

        foreach (iTween tween in target.GetComponents<iTween>())
        {
            tween.Dispose();
        }
    }

    /// <summary>The number of tweens running or waiting on the GameObject.</summary>
    public static int Count(GameObject target)
    {
        int count = 0;
        if (target != null)
        {
            foreach (iTween tween in target.GetComponents<iTween>())
            {
                if (!tween.m_Stopped)
                {
                    count++;
                }
            }
        }
        return count;
    }

    //---------------------------------------------------------------------------------------------------
    // Creation
    //---------------------------------------------------------------------------------------------------

    private static object LowerKey(object key)
    {
        string name = key as string;
        return name != null ? name.ToLowerInvariant() : key;
    }

    private static void Launch(GameObject target, Hashtable args, eKind kind)
    {
        // The caller's table may be reused for later tweens: work on a copy with lower-cased keys.
        Hashtable cleanArgs = new Hashtable();
        foreach (DictionaryEntry entry in args)
        {
            cleanArgs[LowerKey(entry.Key)] = entry.Value;
        }

        if (kind != eKind.ValueTo)
        {
            foreach (iTween running in target.GetComponents<iTween>())
            {
                if (running.m_Kind == kind)
                {
                    running.Dispose();
                }
            }
        }

        iTween tween = target.AddComponent<iTween>();
        tween.m_Kind = kind;
        tween.m_Args = cleanArgs;
        tween.m_Delay = tween.GetFloat("delay", 0f);
        tween.m_IsLocal = cleanArgs["islocal"] is bool && (bool)cleanArgs["islocal"];
        if (cleanArgs["easetype"] is EaseType)
        {
            tween.m_EaseType = (EaseType)cleanArgs["easetype"];
        }
    }

    private void Dispose()
    {
        if (!m_Stopped)
        {
            m_Stopped = true;
            enabled = false;
            Destroy(this);
        }
    }

    //---------------------------------------------------------------------------------------------------
    // Running
    //---------------------------------------------------------------------------------------------------

    private void Update()
    {
        if (m_Stopped)
        {
            return;
        }
        if (m_Args == null)
        {
            // A copy made by Instantiate carries no arguments: it has nothing to run.
            Dispose();
            return;
        }

        float deltaTime = Time.deltaTime;
        if (!m_Started)
        {
            m_Delay -= deltaTime;
            if (m_Delay > 0.0001f)
            {
                return;
            }

            // What is left of this frame after the delay counts towards the tween.
            deltaTime = Math.Max(0f, -m_Delay);
            BeginTween();
            SendCallback("onstart", null, false);
            if (m_Stopped)
            {
                return;
            }
        }

        m_Elapsed += deltaTime;
        float ratio = 1f;
        if (m_Time > 0f && m_Elapsed < m_Time - 0.0001f)
        {
            ratio = m_Elapsed / m_Time;
        }

        object value = Apply(ratio);
        if (m_Kind == eKind.ValueTo)
        {
            SendCallback("onupdate", value, true);
        }
        else
        {
            SendCallback("onupdate", null, false);
        }

        if (ratio >= 1f && !m_Stopped)
        {
            Dispose();
            SendCallback("oncomplete", null, false);
        }
    }

    /// <summary>Reads the start and end values (now, after the delay) and the duration.</summary>
    private void BeginTween()
    {
        m_Started = true;
        Transform t = transform;
        switch (m_Kind)
        {
            case eKind.MoveTo:
                m_From = m_IsLocal ? t.localPosition : t.position;
                m_To = ReadTarget("position", m_From);
                break;

            case eKind.ScaleTo:
                m_From = t.localScale;
                m_To = ReadTarget("scale", m_From);
                break;

            case eKind.RotateTo:
                m_From = m_IsLocal ? t.localEulerAngles : t.eulerAngles;
                m_To = ReadTarget("rotation", m_From);
                // Turn the short way round on each axis.
                m_To = new Vector3(m_From.x + ShortAngle(m_To.x - m_From.x),
                                   m_From.y + ShortAngle(m_To.y - m_From.y),
                                   m_From.z + ShortAngle(m_To.z - m_From.z));
                break;

            case eKind.RotateBy:
                m_From = Vector3.zero;
                m_To = ReadTarget("amount", Vector3.zero) * 360f;
                m_RotatedSoFar = Vector3.zero;
                break;

            case eKind.PunchScale:
                m_From = t.localScale;
                m_To = ReadTarget("amount", Vector3.zero);
                break;

            case eKind.FadeTo:
                Renderer[] renderers = GetComponentsInChildren<Renderer>();
                m_FadeMaterials = new Material[renderers.Length];
                m_FadeFromAlphas = new float[renderers.Length];
                for (int i = 0; i < renderers.Length; i++)
                {
                    m_FadeMaterials[i] = renderers[i].material;
                    if (m_FadeMaterials[i] != null)
                    {
                        m_FadeFromAlphas[i] = m_FadeMaterials[i].color.a;
                    }
                }
                m_From = Vector3.zero;
                m_To = new Vector3(GetFloat("alpha", 0f), 0f, 0f);
                break;

            case eKind.ValueTo:
                if (m_Args["from"] is Vector3)
                {
                    m_From = (Vector3)m_Args["from"];
                    m_To = (Vector3)m_Args["to"];
                }
                else
                {
                    m_IsFloatValue = true;
                    m_From = new Vector3(GetFloat("from", 0f), 0f, 0f);
                    m_To = new Vector3(GetFloat("to", 0f), 0f, 0f);
                }
                break;
        }

        if (m_Args.Contains("speed") && m_Kind != eKind.ValueTo && m_Kind != eKind.FadeTo && m_Kind != eKind.PunchScale)
        {
            float speed = GetFloat("speed", 0f);
            m_Time = speed > 0f ? (m_To - m_From).magnitude / speed : 0f;
        }
        else
        {
            m_Time = GetFloat("time", DEFAULT_TIME);
        }
    }

    /// <summary>Sets the tweened property for a ratio of the time in [0, 1]; returns a ValueTo's value.</summary>
    private object Apply(float ratio)
    {
        float eased = Ease(m_EaseType, ratio);
        Vector3 current = m_From + (m_To - m_From) * eased;
        Transform t = transform;

        switch (m_Kind)
        {
            case eKind.MoveTo:
                if (m_IsLocal)
                {
                    t.localPosition = current;
                }
                else
                {
                    t.position = current;
                }
                break;

            case eKind.ScaleTo:
                t.localScale = current;
                break;

            case eKind.RotateTo:
                if (m_IsLocal)
                {
                    t.localRotation = Quaternion.Euler(current);
                }
                else
                {
                    t.rotation = Quaternion.Euler(current);
                }
                break;

            case eKind.RotateBy:
                t.Rotate(current - m_RotatedSoFar, Space.Self);
                m_RotatedSoFar = current;
                break;

            case eKind.PunchScale:
                t.localScale = m_From + m_To * Punch(ratio);
                break;

            case eKind.FadeTo:
                for (int i = 0; i < m_FadeMaterials.Length; i++)
                {
                    if (m_FadeMaterials[i] != null)
                    {
                        Color color = m_FadeMaterials[i].color;
                        color.a = m_FadeFromAlphas[i] + (m_To.x - m_FadeFromAlphas[i]) * eased;
                        m_FadeMaterials[i].color = color;
                    }
                }
                break;

            case eKind.ValueTo:
                if (m_IsFloatValue)
                {
                    return current.x;
                }
                return current;
        }
        return null;
    }

    //---------------------------------------------------------------------------------------------------
    // Arguments and callbacks
    //---------------------------------------------------------------------------------------------------

    private float GetFloat(string key, float defaultValue)
    {
        object value = m_Args[key];
        return value != null ? Convert.ToSingle(value) : defaultValue;
    }

    /// <summary>The end vector: the named Vector3, Transform or Quaternion, then any "x"/"y"/"z" given.</summary>
    private Vector3 ReadTarget(string key, Vector3 current)
    {
        Vector3 result = current;
        object value = m_Args[key];
        if (value is Vector3)
        {
            result = (Vector3)value;
        }
        else if (value is Quaternion)
        {
            result = ((Quaternion)value).eulerAngles;
        }
        else if (value is Transform)
        {
            Transform other = (Transform)value;
            switch (m_Kind)
            {
                case eKind.ScaleTo:
                    result = other.localScale;
                    break;
                case eKind.RotateTo:
                    result = m_IsLocal ? other.localEulerAngles : other.eulerAngles;
                    break;
                default:
                    result = m_IsLocal ? other.localPosition : other.position;
                    break;
            }
        }

        if (m_Args.Contains("x"))
        {
            result.x = GetFloat("x", 0f);
        }
        if (m_Args.Contains("y"))
        {
            result.y = GetFloat("y", 0f);
        }
        if (m_Args.Contains("z"))
        {
            result.z = GetFloat("z", 0f);
        }
        return result;
    }

    /// <summary>
    /// Sends the callback named by args[name] to args[name + "target"] (default: the tweened GameObject),
    /// with the given value, or else with args[name + "params"] when present.
    /// </summary>
    private void SendCallback(string name, object value, bool hasValue)
    {
        string method = m_Args[name] as string;
        if (string.IsNullOrEmpty(method))
        {
            return;
        }

        GameObject receiver = gameObject;
        if (m_Args[name + "target"] != null)
        {
            receiver = (GameObject)m_Args[name + "target"];
        }
        if (receiver == null)
        {
            return;
        }

        if (!hasValue)
        {
            value = m_Args[name + "params"];
        }
        receiver.SendMessage(method, value, SendMessageOptions.RequireReceiver);
    }

    //---------------------------------------------------------------------------------------------------
    // Curves
    //---------------------------------------------------------------------------------------------------

    private static float ShortAngle(float degrees)
    {
        degrees %= 360f;
        if (degrees > 180f)
        {
            degrees -= 360f;
        }
        else if (degrees < -180f)
        {
            degrees += 360f;
        }
        return degrees;
    }

    /// <summary>A wobble that peaks near 1 early on and dies down to 0 at the end.</summary>
    private static float Punch(float ratio)
    {
        if (ratio >= 1f)
        {
            return 0f;
        }
        return (1f - ratio) * (float)Math.Sin(ratio * 6f * Math.PI);
    }

    /// <summary>Maps a ratio of the time in [0, 1] to a ratio of the distance along the curve.</summary>
    private static float Ease(EaseType easeType, float t)
    {
        switch (easeType)
        {
            case EaseType.easeInQuad:
                return t * t;
            case EaseType.easeOutQuad:
                return t * (2f - t);
            case EaseType.easeOutCubic:
                return 1f - (1f - t) * (1f - t) * (1f - t);
            case EaseType.easeOutExpo:
                return t >= 1f ? 1f : 1f - (float)Math.Pow(2.0, -10.0 * t);
            case EaseType.easeInOutExpo:
                if (t <= 0f || t >= 1f)
                {
                    return t <= 0f ? 0f : 1f;
                }
                if (t < 0.5f)
                {
                    return (float)Math.Pow(2.0, 20.0 * t - 10.0) / 2f;
                }
                return (2f - (float)Math.Pow(2.0, -20.0 * t + 10.0)) / 2f;
            default:
                return t;
        }
    }
}
