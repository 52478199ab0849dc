/*
 * Destroys its object after 0.3 seconds of frame time, counted down in Update; Awake also snaps it
 * to its parent's local origin.
 */
using UnityEngine;

public class GunShot : MonoBehaviour
{
    float lifeTime;
    UISpriteAnimation anim;

    void Awake()
    {
        lifeTime = 0.3f;
        anim = GetComponentInChildren<UISpriteAnimation>();
        transform.localPosition = Vector3.zero;
    }

    void Update()
    {
        lifeTime -= Time.deltaTime;

        if (lifeTime < 0)
        {
            Destroy(gameObject);
        }
    }
}
