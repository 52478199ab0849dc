/*
 * Shows load progress as a row of line sprites: Start gathers LinesParent's children sorted by
 * name and shows 30%, then Update follows the AsyncOperation given to SetOperation.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoadingBar : MonoBehaviour
{
    public static LoadingBar Instance { get; private set; }

    public Transform LinesParent;
    List<UISprite> lines;

    AsyncOperation async;

    void Start()
    {
        Instance = this;

        lines = new List<UISprite>();

        foreach (Transform line in LinesParent)
        {
            lines.Add(line.GetComponent<UISprite>());
        }

        // Names compare as strings, so 'Line10' sorts before 'Line2'.
        lines.Sort((UISprite x, UISprite y) =>
        {
            return x.name.CompareTo(y.name);
        });

        UpdatePercent(0.3f);
    }

    public void SetOperation(AsyncOperation _async)
    {
        async = _async;
    }

    void Update()
    {
        if (async == null)
            return;

        UpdatePercent(async.progress);
    }


    public void UpdatePercent(float percent)
    {
        int index = Mathf.CeilToInt(lines.Count * percent);

        for (int i = 0; i < lines.Count; i++)
        {
            if(i <= index)
                lines[i].alpha = 1;
            else
                lines[i].alpha = 0;
        }
    }
}
