/*
 * Loops a flare animation: each frame advances a clock, passes its progress over effectTime as a
 * 0–1 value to every FlareItem, and once a cycle completes waits effectPauseTime before starting
 * again from 0.
 */
using UnityEngine;
using System.Collections.Generic;

public class ButtonFlareEffect : BaseMonoBehaviour
{
    public float effectTime;
    public float effectPauseTime;

    public List<FlareItem> items;

    private float time;
    private float timePause;

    void Start()
    {
        // Forced to 1 second, overriding any inspector value.
        effectPauseTime = 1;

        time = 1;
        timePause = effectPauseTime/2;
        foreach (var item in items)
        {
            item.SetData(1);
        }
    }

    void Update()
    {
        time += Time.deltaTime;
        float t = time / effectTime;

        if (t >= 1)
        {
            timePause += Time.deltaTime;
            if (timePause > effectPauseTime)
            {
                timePause = 0;
                time = 0;
            }
        }
        else
        {
            foreach (var item in items)
            {
                item.SetData(t);
            }
        }
    }
}
