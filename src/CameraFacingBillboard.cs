/*
 * Turns the object to face the main camera's view direction every frame; once stopMoving is set,
 * it instead freezes its rigidbody completely, lowers itself and tilts flat.
 */
using UnityEngine;
using DG.Tweening;

public class CameraFacingBillboard : MonoBehaviour
{
    Camera m_Camera;
    public bool stopMoving;

    void Awake()
    {
        m_Camera = Camera.main;
    }

    void Update()
    {
        if (stopMoving) {
            RigidbodyConstraints constraints = GetComponent<Rigidbody>().constraints;
            // Matches only the exact position-only freeze, so the drop and tilt run once; after
            // FreezeAll is set the check no longer matches.
            if (constraints == (RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ)) {
                GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
                transform.position = transform.position.addY(-0.4f);
                transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles.withX(-90));
            }
        } else
            transform.LookAt(transform.position + m_Camera.transform.rotation * Vector3.forward, Vector3.up);
    }
}
