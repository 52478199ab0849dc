/*
 * Animates one flare sprite through a chain of keyframe segments. Awake links them so each segment
 * starts where the previous one ended, the first from 0; SetData then picks the first segment
 * whose t2 exceeds t and interpolates alpha, local position and scale within it.
 */
using UnityEngine;

using System.Collections.Generic;

[System.Serializable]
public class FlareItemData
{
    public float t1 { get; set; }
    public float t2;

    public float a1 = 1f;
    public float a2 = 1f;

    public Vector3 p1 = Vector3.zero;
    public Vector3 p2 = Vector3.zero;

    public Vector3 s1 = Vector3.one;
    public Vector3 s2 = Vector3.one;

    public UIWidget.Pivot pivot = UIWidget.Pivot.Center;
}


public class FlareItem : MonoBehaviour
{
    public bool rotate;
    public List<FlareItemData> data;

    private UISprite sprite;

    void Awake()
    {
        float t1 = 0;

        sprite = GetComponentInChildren<UISprite>();
        sprite.alpha = 0;

        // Expects ascending t2 values; e.g. 0.3, 0.7, 1 give segments 0–0.3, 0.3–0.7 and 0.7–1.
        for (int i = 0; i < data.Count; i++)
        {
            data[i].t1 = t1;
            t1 = data[i].t2;
        }
    }

    public void SetData(float t)
    {
        if (sprite == null)
            sprite = GetComponentInChildren<UISprite>();

        FlareItemData fd = null;
        for (int i = 0; i < data.Count; i++)
        {
            if(data[i].t2 > t){
                fd = data[i];
                break;
            }
        }

        // Past every t2 the item keeps its last pose.
        if (fd == null)
            return;

        float progress = (t - fd.t1) / (fd.t2 - fd.t1);
        sprite.alpha = GetFloatBetween(fd.a1, fd.a2, progress);

        sprite.pivot = fd.pivot;

        transform.localPosition = Vector3.Lerp(fd.p1, fd.p2, progress);
        transform.localScale = Vector3.Lerp(fd.s1, fd.s2, progress);

        // Spin adds 2 degrees per call, so its speed follows frame rate.
        if (rotate)
            transform.localEulerAngles += new Vector3(0, 0, 2);

        if (t >= 0.98f)
            sprite.alpha = 0;
    }

    private float GetFloatBetween(float f1, float f2, float t)
    {
        return f1 + (f2-f1) * t;
    }
}
