/*
 * Moves the object along its local Y or X axis on a sine wave centred on the position Init
 * records. Init sets a random starting phase and speed jitter, and Update advances only while
 * neither the global pause nor this component's own pause is set.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class Hover : MonoBehaviour
{
	public enum eDirection
	{
		Horizontal,
		Vertical
	}

	//Public Values
	public eDirection m_HoverDirection = eDirection.Vertical;
	public float m_HoverOffset = 20f;
	public float m_TimeScale = 1f;
	public bool m_HoverOnStart = true;
	[Range(0f, 10f)]
	[FormerlySerializedAs("m_RandomOffsetRange")]
	public float m_RandomAnimationOffset;
	public float m_RandomTimeScaleOffset = 0.15f;

	//Private Values
	private Vector3 m_InitialPosition = Vector3.zero;
	private float m_TimeScaleOffset;
	private float m_AnimationTime;
	private bool m_IsPaused;

	//Use this for Initialization
	void Start()
	{
		Init();
	}

	//Update is called once per frame
	void Update()
	{
		if (!PauseManager.Instance.IsPaused && !m_IsPaused)
		{
			// Phase grows at m_TimeScale plus the jitter, in radians per second; for example, 1 +
			// (-0.1) gives 0.9.
			m_AnimationTime += Time.deltaTime * (m_TimeScale + m_TimeScaleOffset);

			if (m_HoverDirection == eDirection.Vertical)
			{
				transform.localPosition = m_InitialPosition + new Vector3(0f, Mathf.Sin(m_AnimationTime) * m_HoverOffset, 0f);
			}

			if (m_HoverDirection == eDirection.Horizontal)
			{
				transform.localPosition = m_InitialPosition + new Vector3(Mathf.Sin(m_AnimationTime) * m_HoverOffset, 0f, 0f);
			}
		}
	}

	public void Pause()
	{
		m_IsPaused = true;
	}

	public void Resume()
	{
		m_IsPaused = false;
	}

	//Public Functions
	public void Init()
	{
		// Call Init again after moving the object, because the swing stays centred on this stored
		// position.
		m_InitialPosition = transform.localPosition;
		m_AnimationTime = Random.Range(0f, m_RandomAnimationOffset);
		if (m_RandomTimeScaleOffset != 0f)
		{
			// The integer overload excludes its upper bound, so this is 0 or 1 with even odds of a
			// negative jitter.
			int randomSign = Random.Range(0, 2);
			m_TimeScaleOffset = Random.Range(0f, m_RandomTimeScaleOffset);
			if (randomSign > 0)
			{
				m_TimeScaleOffset *= -1f;
			}
		}
		m_IsPaused = !m_HoverOnStart;
	}
}
