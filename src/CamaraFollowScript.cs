/*
 * Moves the camera target upward at a steady speed. The game manager raises that speed with
 * difficulty, halts it at game over and freezes it while paused.
 */
using UnityEngine;

public class CamaraFollowScript : MonoBehaviour
{
    [SerializeField] private Rigidbody2D myRigidbody2D;

    [Header("Movement"), Space]
    [SerializeField] private float movingSpeed = 8f;

    private float speedToIncrease;

    private bool pause;

    private void Start()
    {
        speedToIncrease = movingSpeed;
    }

    private void FixedUpdate()
    {
        if (!pause)
        {
            myRigidbody2D.velocity = new Vector2(myRigidbody2D.velocity.x, transform.up.y * movingSpeed);
        }
        else if (pause)
        {
            myRigidbody2D.velocity = new Vector2(myRigidbody2D.velocity.x, 0f);
            myRigidbody2D.gravityScale = 0f;
        }
    }

    /// <summary>
    /// The new speed is the starting value plus the level, not a running total: with a starting
    /// speed of 8, level 3 gives 11.
    /// </summary>
    public void SetSpeed(float increaseSpeed)
    {
        movingSpeed = speedToIncrease + increaseSpeed;
    }

    public void StopMoving()
    {
        movingSpeed = 0f;
        myRigidbody2D.gravityScale = 0f;
    }

    public void GetPause(bool pause)
    {
        this.pause = pause;
    }
}
