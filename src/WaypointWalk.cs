/*
 * Walks forward at five units per second, re-aiming at the other waypoint on each Waypoint-tagged
 * trigger.
 */
using UnityEngine;

public class WaypointWalk : MonoBehaviour {
    public Transform[] waypoints;
    public int i;

    void Start()
    {
        transform.LookAt(waypoints[i]);
    }

    void Update () {
        transform.Translate(0, 0, 5 * Time.deltaTime);
    }

    private void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.CompareTag("Waypoint"))
        {
            // Only indices 0 and 1 alternate; other values of i stay unchanged.
            if (i == 0) { i = 1; }
            else if (i == 1) { i = 0; }
            transform.LookAt(waypoints[i]);
        }
    }
}
