/*
 * Locks the main camera to a 5:8 portrait aspect and copies the follow target's full position, z
 * included, every physics step.
 */
using UnityEngine;

public class CamaraScript : MonoBehaviour
{
    private Transform cameraTransform;

    private void Start()
    {
        Camera.main.aspect = 5f / 8f; // Portrait Mode
        cameraTransform = GameObject.FindGameObjectWithTag("CamaraFollow").transform;
    }

    private void FixedUpdate()
    {
        transform.position = cameraTransform.position;
    }
}
