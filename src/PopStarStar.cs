/*
 * Drives one star's reveal animation. It tints named child renderers with a colour ramp texture
 * and plays the clip. Animation events then play an explosion sound and, at the clip's end, hide
 * the star again. Init builds the renderer list and deactivates the star, so it must run before
 * SetColour.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PopStarStar : MonoBehaviour
{
    /// <summary>
    /// The colour is inserted by name, so "Red" loads
    /// Textures/ColorRamps/PopStarStarColorRamps/RedStar from Resources.
    /// </summary>
    private const string COLOUR_RAMP_PATH = "Textures/ColorRamps/PopStarStarColorRamps/{0}Star";
    private const float STAR_EXPLOSION_SFX_DELAY = 2.10f;

    public string[] m_ColourRampObjectNames;
    public AudioClip m_StarSFX;

    private List<Renderer> m_Renderers = new List<Renderer>();
    private static HashSet<AnimationClip> m_ClipsWithEvents = new HashSet<AnimationClip>();

    private void Awake()
    {
        Animation animation = GetComponent<Animation>();

        // At speed 1.5 the event at clip time 2.10 fires about 1.4 seconds after Play.
        animation[animation.clip.name].speed = 1.5f;

        // The clip is shared by the stars: its events are added once.
        if (!m_ClipsWithEvents.Add(animation.clip))
        {
            return;
        }

        Action functionToCall = new Action(ResetStar);
        AnimationEvent animEvent = new AnimationEvent();
        animEvent.time = animation.clip.length;
        // Taking the name from a delegate keeps the event in step if the method is renamed; Unity
        // calls it by name on scripts of this GameObject.
        animEvent.functionName = functionToCall.Method.Name;
        animation.clip.AddEvent(animEvent);

        functionToCall = new Action(PlayExplodeSFX);
        animEvent.time = STAR_EXPLOSION_SFX_DELAY;
        animEvent.functionName = functionToCall.Method.Name;
        animation.clip.AddEvent(animEvent);
    }

    public void ResetStar()
    {
        Init();
    }

    public void Init()
    {
        SetRendererList();
        gameObject.SetActive(false);
    }

    public void PlayAnimation()
    {
        GetComponent<Animation>().Play();
    }

    public void SetColour(string colour)
    {
        // The as cast yields null when no Texture2D is found at that path.
        Texture2D colourRampTexture = Resources.Load(string.Format(COLOUR_RAMP_PATH, colour)) as Texture2D;

        foreach(Renderer renderer in m_Renderers)
        {
            renderer.material.SetTexture("_RampTex", colourRampTexture);
        }
    }

    /// <summary>
    /// Returns the length in clip time, not divided by the 1.5 speed set in Awake.
    /// </summary>
    public float GetAnimationLength()
    {
        return GetComponent<Animation>().clip.length;
    }

    private void SetRendererList()
    {
        m_Renderers.Clear();

        for (int i = 0; i < m_ColourRampObjectNames.Length; i++)
        {
            // Children that are not found by name are skipped, so the list can be shorter than
            // m_ColourRampObjectNames.
            Transform obj = gameObject.transform.FindChildRecursively(m_ColourRampObjectNames[i]);

            if (obj != null)
            {
                m_Renderers.Add(obj.GetComponent<Renderer>());
            }
        }
    }

    private void PlayExplodeSFX()
    {
        AudioManager.Instance.PlaySFX(m_StarSFX);
    }
}
