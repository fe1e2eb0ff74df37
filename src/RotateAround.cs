/*
 * Offsets the object from its start point, then circles it around that point about the Z axis each
 * frame.
 */
using UnityEngine;

public class RotateAround : MonoBehaviour
{
    public float rotationEscalar;
    private Vector3 initPos;
    private Vector3 currentPos;

    private void Awake()
    {
        initPos = transform.position;
        currentPos = initPos + Vector3.right * rotationEscalar * 0.1f;
        transform.position = currentPos;
    }

    void Update()
    {
        transform.RotateAround(initPos, Vector3.forward, rotationEscalar * Time.deltaTime);
        // Undoes the spin that RotateAround adds, so only the position orbits.
        transform.rotation = Quaternion.identity;
    }
}
