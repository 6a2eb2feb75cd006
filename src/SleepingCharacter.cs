/*
 * Starts an object's named animation looping from a random point, so copies of the same character
 * don't move in step; an editor context menu fills the name from the default clip.
 */
using UnityEngine;

public class SleepingCharacter : MonoBehaviour 
{
	[SerializeField]
	private string m_AnimationName;

	private void Awake()
	{
		Animation animation = GetComponent<Animation>();
		AnimationClip clip = animation.GetClip(m_AnimationName);
		
		// If no clip has that name, nothing is played.
		if (clip != null)
		{
            // Loop the animation.
			AnimationState state = animation[m_AnimationName];
            state.wrapMode = WrapMode.Loop;
            // Randomize the animation offset.
            state.time = Random.Range(0, state.length);
			animation.Play(m_AnimationName);
		}
	}

    [ContextMenu("Set Animation Name")]
    private void ContextSetAnimationName()
    {
        Animation animation = GetComponent<Animation>();
        // Copies the name of the Animation's default clip into the serialized field.
        m_AnimationName = animation.clip.name;
    }
}
