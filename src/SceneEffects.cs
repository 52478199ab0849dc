using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Put on each "Effects"-tagged object: it registers itself at Awake, so SetEnabled reaches it
/// even while it is inactive, which a tag search would not.
/// </summary>
public class SceneEffects : MonoBehaviour
{
    private static List<GameObject> effects = new List<GameObject>();

    void Awake()
    {
        effects.Add(gameObject);
    }

    public static void SetEnabled(bool enabled)
    {
        effects.RemoveAll(o => o == null);
        foreach (GameObject o in effects)
        {
            o.SetActive(enabled);
        }
    }
}
