using UnityEngine;

/// <summary>
/// Measures frames per second each second; put in the first scene, it is kept across scenes.
/// </summary>
public class FPSCounter : MonoBehaviour
{
    public static float CurrentFPS { get; private set; }

    private int frames;
    private float time;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    void Update()
    {
        frames++;
        time += Time.deltaTime;
        if (time >= 1f)
        {
            CurrentFPS = frames / time;
            frames = 0;
            time = 0;
        }
    }
}
