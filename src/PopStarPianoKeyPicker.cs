/*
 * Picks a random subset of the piano keys found under this object and activates them, keeping the
 * picked keys in a reused list.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopStarPianoKeyPicker : MonoBehaviour
{
    [SerializeField] protected List<PopStarPianoKey> m_PianoKeys;

    private List<PopStarPianoKey> m_SelectedKeys;

    public void Init()
    {
        // Must run before ShuffleKeys, which clears m_SelectedKeys and would fail on null.
        m_SelectedKeys = new List<PopStarPianoKey>();
        FetchKeys();
    }

    private void Destroy()
    {
        if (m_SelectedKeys != null)
        {
            m_SelectedKeys.Clear();
            m_SelectedKeys = null;
        }
    }

    // Parameters:
    //  numberActivatedKeys: number of wanted active keys
    // Return value: Changed keys
    public List<PopStarPianoKey> ShuffleKeys(int numberActivatedKeys = 3)
    {
        // The returned list is this same instance, so a caller's reference is emptied and refilled
        // by the next call.
        m_SelectedKeys.Clear();

        foreach (PopStarPianoKey pianoKey in m_PianoKeys)
        {
            pianoKey.Deactivate(true);
        }

        // Shuffles m_PianoKeys in place, so the first numberActivatedKeys entries form the random
        // pick; asking for more keys than exist throws.
        GenericFunctions.Shuffle(m_PianoKeys);

        for (int i = 0; i < numberActivatedKeys; i++)
        {
            m_PianoKeys[i].ActivateSelected();
            m_SelectedKeys.Add(m_PianoKeys[i]);
        }

        return m_SelectedKeys;
    }

    public void DeactivateAllKeys()
    {
        foreach (PopStarPianoKey pianoKey in m_PianoKeys)
        {
            pianoKey.Deactivate(false);
        }
    }

    [ContextMenu("Fetch Fields")]
    private void FetchKeys()
    {
        // Can also be run from the inspector's context menu; passing true to
        // GetComponentsInChildren includes inactive keys.
        m_PianoKeys.Clear();

        PopStarPianoKey[] keyFieldArray = GetComponentsInChildren<PopStarPianoKey>(true);

        m_PianoKeys.AddRange(keyFieldArray);
    }
}
