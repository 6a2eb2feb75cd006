using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A Bezier curve set in the inspector by its control points (in the object's local space): the curve
/// starts at the first point, ends at the last and is pulled by the ones between. Points along it are
/// taken by the distance travelled, so a thing moved with an even ratio moves at an even speed.
/// </summary>
public class BezierPath : MonoBehaviour
{
    private const int SAMPLE_COUNT = 64;

    [SerializeField] protected List<Vector3> m_ControlPoints = new List<Vector3>();

    private Vector3[] m_Samples;
    private float[] m_Distances;

    //----------------------------------------------------------------------------------

    /// <summary>
    /// The length of the path in world units.
    /// </summary>
    public float Length
    {
        get
        {
            if (m_Samples == null)
            {
                PreCalculatePoints();
            }
            return m_Distances[m_Distances.Length - 1];
        }
    }

    //----------------------------------------------------------------------------------

    /// <summary>
    /// Samples the curve from its control points as they are now, and measures it.
    /// </summary>
    public void PreCalculatePoints()
    {
        m_Samples = new Vector3[SAMPLE_COUNT + 1];
        m_Distances = new float[SAMPLE_COUNT + 1];
        for (int i = 0; i <= SAMPLE_COUNT; ++i)
        {
            m_Samples[i] = Evaluate((float)i / SAMPLE_COUNT);
            if (i > 0)
            {
                m_Distances[i] = m_Distances[i - 1] + Vector3.Distance(transform.TransformPoint(m_Samples[i - 1]), transform.TransformPoint(m_Samples[i]));
            }
        }
    }

    //----------------------------------------------------------------------------------

    /// <summary>
    /// The point at ratio t (0 = start, 1 = end) of the path's length, in world or local space.
    /// </summary>
    public Vector3 GetPointOnPath(float t, Space space)
    {
        float length = Length;
        float distance = Mathf.Clamp01(t) * length;
        int i = 1;
        while (i < SAMPLE_COUNT && m_Distances[i] < distance)
        {
            ++i;
        }
        float segment = m_Distances[i] - m_Distances[i - 1];
        Vector3 point = Vector3.Lerp(m_Samples[i - 1], m_Samples[i], segment > 0f ? (distance - m_Distances[i - 1]) / segment : 0f);
        return space == Space.World ? transform.TransformPoint(point) : point;
    }

    //----------------------------------------------------------------------------------

    private Vector3 Evaluate(float t)
    {
        if (m_ControlPoints.Count == 0)
        {
            return Vector3.zero;
        }
        Vector3[] points = m_ControlPoints.ToArray();
        for (int count = points.Length - 1; count > 0; --count)
        {
            for (int i = 0; i < count; ++i)
            {
                points[i] = Vector3.Lerp(points[i], points[i + 1], t);
            }
        }
        return points[0];
    }
}
