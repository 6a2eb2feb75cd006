/*
 * Swings a panel of hanging Rigidbody2D hangers on show and hide. Each hanger gets a random
 * horizontal impulse and a random gravity scale before the base panel logic runs. The impulse
 * points rightward on show, and leftward on a hide with a positive duration. The hanger array is
 * filled in the editor through a context-menu command.
 */
using System.Collections.Generic;
using UnityEngine;

public class ClothingRack : UIPanel
{
    public static readonly float MIN_APPLIED_FORCE = 500f;
    public static readonly float MAX_APPLIED_FORCE = 700f;
    public const float MIN_GRAVITY_SCALE = 20f;
    public const float MAX_GRAVITY_SCALE = 30f;

    //Members
    [SerializeField]
    protected Rigidbody2D[] m_Hangars;

    //Initialization
    protected override void Start()
    {
        base.Start();

    }

    //Public members

    public override void Show(bool playSFX, bool canPause)
    {
        for (int i = 0; i < m_Hangars.Length; i++)
        {
            // Example: a roll of 600 gives an impulse of (600, 0); the float overload of
            // Random.Range can return either bound.
            m_Hangars[i].AddForce(new Vector2(Random.Range(MIN_APPLIED_FORCE, MAX_APPLIED_FORCE), 0f), ForceMode2D.Impulse);
            m_Hangars[i].gravityScale = Random.Range(MIN_GRAVITY_SCALE, MAX_GRAVITY_SCALE);
        }

        base.Show(playSFX, canPause);
    }

    public override void Hide(float duration, bool playSFX, bool canPause)
    {
        // A zero or negative duration skips the push, so an instant hide leaves the hangers
        // untouched.
        if(duration > 0f && m_Hangars != null)
        {
            for (int i = 0; i < m_Hangars.Length; i++)
            {
                m_Hangars[i].AddForce(new Vector2(Random.Range(MIN_APPLIED_FORCE, MAX_APPLIED_FORCE), 0f) * -1f, ForceMode2D.Impulse);
                m_Hangars[i].gravityScale = Random.Range(MIN_GRAVITY_SCALE, MAX_GRAVITY_SCALE);
            }
        }

        base.Hide(duration, playSFX, canPause);
    }

    //Private members
    [ContextMenu("Fetch Hangars")]
    private void FetchHangars()
    {
        List<Rigidbody2D> list = new List<Rigidbody2D>();
        // Iterating a Transform visits only its direct children, so deeper hangers are not
        // collected.
        foreach (Transform child in transform)
        {
            if (child.name.StartsWith("Hangar") && child.GetComponent<Rigidbody2D>() != null)
            {
                list.Add(child.GetComponent<Rigidbody2D>());
            }
        }

        m_Hangars = list.ToArray();
    }
}
