using UnityEngine;

/// <summary>
/// Moves from its current position toward a target point, then spawns sparks and removes itself
/// with them half a second later.
/// </summary>
public class Bullet : MonoBehaviour
{
    public GameObject sparksPrefab;
    public float time;
    public Vector3 finish;
    public Vector3 start;
    public float allTime;

    private bool complete;
    private bool started;
    private Vector3 fromPoint;
    private float tCoef = 0;

    /// <summary>
    /// All state is reset, so each call restarts the flight from the current position over t
    /// seconds.
    /// </summary>
    public void StartMove(float t, Vector3 finishPoint)
    {
        allTime = t;
        time = 0;
        start = transform.position;
        finish = finishPoint;

        complete = false;
        started = true;
        tCoef = 0;
    }

    void Update()
    {
        if (tCoef < 1 && started)
        {
            tCoef = time / allTime;
            transform.position = Vector3.Lerp(start, finish, tCoef);
            
            time += Time.deltaTime;
        }
        else if (!complete)
        {
            // complete makes the arrival step run only once.
            complete = true;

            // offset for position
            transform.localPosition -= new Vector3(0, -300f, 0);

            // Spawn sparks
            GameObject go = Instantiate(sparksPrefab, transform.position, Quaternion.identity) as GameObject;
            go.transform.parent = transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);

            // The bullet, and the sparks under it, go once the sparks have had time to play.
            Destroy(gameObject, 0.5f);
        }
    }
}
