/*
 * Sets the camera's orthographic size to ScreenHeight divided by the pixel height, e.g. 800 / 1600
 * = 0.5, in Awake and again in Start.
 */
using UnityEngine;


public class CameraResizer : MonoBehaviour
{    
    public static float orthographicSize;
    public static float ScreenHeight = 800f;

    void Awake()
    {
        orthographicSize = ScreenHeight / Screen.height;

        gameObject.GetComponent<Camera>().orthographicSize = orthographicSize;
    }
    void Start()
    {
        gameObject.GetComponent<Camera>().orthographicSize = orthographicSize;
    }

    void Update()
    {

    }
}
