/*
 * Detects a flying pancake entering this trigger, tells it the height to stick at (this object's Y
 * plus an offset chosen by name in Awake, else 0) and reports it to PancakeControl.
 */
using UnityEngine;

public class PancakeCollider : MonoBehaviour
{
    PancakeControl pancakeCtrl;
    float yExtents;

    void Awake()
    {
        pancakeCtrl = PancakeControl.instance;

        if (gameObject.name.Equals("Roof"))
        {
            yExtents = 0f;
        }
        else if (gameObject.name.Contains("Kitchen_Apps"))
        {
            yExtents = transform.GetComponent<BoxCollider>().bounds.extents.y + 0.002f;
        }

    }

    void OnTriggerEnter(Collider other)
    {
        other.GetComponent<FlyingPancake>().HitCollider(transform.position.y + yExtents);
        pancakeCtrl.PancakeStuck();
    }
}
