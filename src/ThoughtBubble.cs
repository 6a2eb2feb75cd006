/*
 * Shows an item inside a thought bubble. Awake places the item on its anchor, parks the appear
 * clip at its end and hides the bubble. ShowThoughtBubble later makes it visible, resets the
 * item's alpha and plays the appear clip followed by the hold clip.
 */
using UnityEngine;
using TelraTia.Extensions;

public class ThoughtBubble : MonoBehaviour
{
	protected const float ITEM_SCALE = 0.1f;

    /// <summary>
    /// Local position of the item relative to m_ItemAnchor after re-parenting.
    /// </summary>
    private readonly Vector3 ITEM_OFFSET = new Vector3(1.5f, -0.5f, 0);

	[SerializeField]
	protected Animation m_Animation;
	[SerializeField]
	protected Transform m_ItemAnchor;
    [SerializeField]
    protected Transform m_BubbleItem;
    [SerializeField]
    protected AnimationClip m_AppearAnimationClip;
    [SerializeField]
    protected AnimationClip m_HoldAnimationClip;

    private void Awake()
    {
        // The appear clip's time is set to its end and then paused through the extension, before
        // the object is deactivated.
        m_Animation[m_AppearAnimationClip.name].time = m_Animation[m_AppearAnimationClip.name].length;
        m_Animation.PauseAnimationOnFirstFrame(m_AppearAnimationClip.name);

        // Offset the item by the anchor.
        m_BubbleItem.parent = m_ItemAnchor;
        // Called right after re-parenting, so the item's scale is set relative to its new anchor.
        m_BubbleItem.SetLossyScale(Vector3.one);
        m_BubbleItem.localPosition = ITEM_OFFSET;

        // The bubble stays inactive until ShowThoughtBubble is called.
        m_Animation.gameObject.SetActive(false);
    }

    public void ShowThoughtBubble()
    {
        m_Animation.gameObject.SetActive(true);

        // Restore the item's alpha to its max value.
        if (m_BubbleItem != null)
        {
            // Only the first Renderer found under the item has its alpha forced to 1; with no
            // renderer, the alpha is left as is.
            Renderer itemRenderer = m_BubbleItem.GetComponentInChildren<Renderer>();

            if (itemRenderer != null)
            {
                Color renderColor = itemRenderer.material.color;
                renderColor.a = 1;
                itemRenderer.material.color = renderColor;
            }
        }

        // Appear the bubble, then hold it.
        m_Animation.Play(m_AppearAnimationClip.name);
        // The hold clip is queued to start once the appear clip ends.
        m_Animation.PlayQueued(m_HoldAnimationClip.name);
    }
}
