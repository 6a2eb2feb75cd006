using UnityEngine;

/// <summary>
/// Moves, turns and scales its GameObject to a target over a duration with an easing curve, then calls
/// back with the animated object. Positions and angles are local unless _IsLocal is set to false.
/// </summary>
public class InterpolationAnimation : MonoBehaviour
{
    public delegate void OnInterpolationEnded(GameObject animatedObject);

    public enum EaseInOutType
    {
        Quad,
        QuadEaseOut,
        Cubique
    }

    private Vector3 m_FromPosition;
    private Vector3 m_FromEulerAngles;
    private Vector3 m_FromScale;
    private Vector3 m_ToPosition;
    private Vector3 m_ToEulerAngles;
    private Vector3 m_ToScale;
    private float m_Duration;
    private float m_ElapsedTime;
    private EaseInOutType m_EaseType;
    private OnInterpolationEnded m_OnEnded;
    private bool m_DestroyOnEnd;
    private bool m_IsLocal = true;
    private bool m_IsAnimating;

    //----------------------------------------------------------------------------------

    public bool _IsLocal
    {
        get { return m_IsLocal; }
        set { m_IsLocal = value; }
    }

    /// <summary>
    /// Adds to the object an interpolation (not started yet) to the given position, angles and scale; with
    /// destroyOnEnd it removes itself once it has ended or been stopped.
    /// </summary>
    public static InterpolationAnimation InterpolateObject(GameObject target, Vector3 position, Vector3 eulerAngles, Vector3 scale, float duration,
                                                           EaseInOutType easeType, OnInterpolationEnded onEnded, bool destroyOnEnd)
    {
        InterpolationAnimation animation = target.AddComponent<InterpolationAnimation>();
        animation.m_ToPosition = position;
        animation.m_ToEulerAngles = eulerAngles;
        animation.m_ToScale = scale;
        animation.m_Duration = duration;
        animation.m_EaseType = easeType;
        animation.m_OnEnded = onEnded;
        animation.m_DestroyOnEnd = destroyOnEnd;

        return animation;
    }

    /// <summary>
    /// The eased ratio of value between from (0) and to (1).
    /// </summary>
    public static float GetInterpolationRatio(float from, float to, float value, EaseInOutType easeType)
    {
        float t = to != from ? Mathf.Clamp01((value - from) / (to - from)) : 1f;

        switch (easeType)
        {
            case EaseInOutType.QuadEaseOut:
                return 1f - (1f - t) * (1f - t);
            case EaseInOutType.Cubique:
                return t < 0.5f ? 4f * t * t * t : 1f - Mathf.Pow(2f - 2f * t, 3f) / 2f;
            default:
                return t < 0.5f ? 2f * t * t : 1f - Mathf.Pow(2f - 2f * t, 2f) / 2f;
        }
    }

    //----------------------------------------------------------------------------------

    public void StartAnimation()
    {
        m_FromPosition = m_IsLocal ? transform.localPosition : transform.position;
        m_FromEulerAngles = m_IsLocal ? transform.localEulerAngles : transform.eulerAngles;
        m_FromScale = transform.localScale;
        m_ElapsedTime = 0f;
        m_IsAnimating = true;
    }

    /// <summary>
    /// Stops the interpolation where it is; when it was running and callComplete is set, its callback is called.
    /// </summary>
    public void StopAnimation(bool callComplete)
    {
        if (!m_IsAnimating)
        {
            return;
        }

        End(callComplete);
    }

    private void Update()
    {
        if (!m_IsAnimating)
        {
            return;
        }

        m_ElapsedTime += Time.deltaTime;
        float ratio = GetInterpolationRatio(0f, m_Duration, m_ElapsedTime, m_EaseType);

        Vector3 position = Vector3.Lerp(m_FromPosition, m_ToPosition, ratio);
        Vector3 eulerAngles = Vector3.Lerp(m_FromEulerAngles, m_ToEulerAngles, ratio);
        if (m_IsLocal)
        {
            transform.localPosition = position;
            transform.localEulerAngles = eulerAngles;
        }
        else
        {
            transform.position = position;
            transform.eulerAngles = eulerAngles;
        }
        transform.localScale = Vector3.Lerp(m_FromScale, m_ToScale, ratio);

        if (m_ElapsedTime >= m_Duration)
        {
            End(true);
        }
    }

    private void End(bool callBack)
    {
        m_IsAnimating = false;

        if (m_DestroyOnEnd)
        {
            Destroy(this);
        }

        if (callBack && m_OnEnded != null)
        {
            m_OnEnded(gameObject);
        }
    }
}
