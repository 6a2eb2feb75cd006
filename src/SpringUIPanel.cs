/*
 * Shows and hides a panel hanging from a spring-joint rig, kicking the rig with a random vertical
 * force so it swings in and out.
 */
using System;
using UnityEngine;

public class SpringUIPanel : UIPanel 
{
	[SerializeField]
	protected StringAccessoriesBehavior m_SpringRigidBody;
	
	private const float GRAVITY_SCALE = 32.0f;
    private const float HIDE_DISTANCE = 25.0f;
    public static readonly float MIN_APPLIED_FORCE = -2000.0f;
    public static readonly float MAX_APPLIED_FORCE = -3000.0f;
		
    public override void Show(bool playSFX, bool canPause)
    {
        m_SpringRigidBody.m_HingeRigidbody.gravityScale = GRAVITY_SCALE;
        // The force's y value lies between -2000 and -3000; Hide uses the same range negated, so
        // it pushes the other way.
        m_SpringRigidBody.ApplyForceToString(new Vector2(0, UnityEngine.Random.Range(MIN_APPLIED_FORCE, MAX_APPLIED_FORCE)));
        base.Show(playSFX, canPause);
    }

    public override void Hide(float duration, bool playSFX, bool canPause)
    {
        // The spring change and push are skipped for an instant hide (duration 0 or less) or when
        // no rig is assigned.
        if (duration > 0 && m_SpringRigidBody != null)
        {
            m_SpringRigidBody.m_SpringJoint.distance = HIDE_DISTANCE;
            m_SpringRigidBody.ApplyForceToString(new Vector2(0, UnityEngine.Random.Range(MIN_APPLIED_FORCE, MAX_APPLIED_FORCE)) * (-1));
        }
        base.Hide(duration, playSFX, canPause);
    }
    
}
