/*
 * Moves a grenade sprite from vStart toward vEnd with Vector3.Slerp over the time given to Show,
 * keeping its current x. It then hides the sprite and destroys the object three seconds later. The
 * static instance points at the latest grenade, so Complete can report whether its flight has
 * ended.
 */
using UnityEngine;

public class Grenade : MonoBehaviour
{
    bool started;
    float t;

    public Vector3 vStart;
    public Vector3 vEnd;

    float time, timer;

    private static Grenade instance;

    public static bool Complete
    {
        get
        {
            if (instance == null)
            {
                return true;
            }

            // Also true when no grenade has been shown, or the last one was destroyed, since
            // Unity's == null covers destroyed objects.
            return (instance.timer >= instance.time);
        }
    }

    bool complete;
    void Update()
    {
        if (!started)
        {
            return;
        }

        timer += Time.deltaTime;
        t = (timer / time);
        if (t > 1)
        {
            if (complete)
            {
                return;
            }
            complete = true;
            GetComponentInChildren<UISprite>().alpha = 0;

            Destroy(gameObject, 3);
        }
        else
        {
            Vector3 v = Vector3.Slerp(vStart, vEnd, t);
            v.x = transform.localPosition.x;
            transform.localPosition = v;
        }

    }

    public void Show(float timeToFly)
    {
        SoundManager.Play(Sound.SOUND_GRENADE_THROW, 3, false, 0, transform);
        instance = this;

        t = 0;
        time = timeToFly;
        started = true;
    }

    public static void Show(GameObject prefab, float time)
    {
        GameObject go = Instantiate(prefab) as GameObject;
        go.transform.parent = null;

        Grenade g = go.GetComponent<Grenade>();
        go.transform.localPosition = g.vStart;
        go.transform.localScale = new Vector3(0.003f, 0.003f, 1);

        g.Show(time);
    }
}
