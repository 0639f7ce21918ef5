/*
 * Player runner that moves up at a difficulty-based speed, jumps, and reacts to trigger contacts
 * with damage, healing, keys and chests. Health doubles as an index into the lives sprites, so the
 * heart image is swapped on every change. Reaching zero reports the death and destroys the object
 * 1.5 seconds later. A key held by one player is held by all, since the pickup and the chest both
 * set it on every player.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerScript : MonoBehaviour
{
    [Header("Properties"), Space]
    [SerializeField] private Rigidbody2D myRigidbody2D;
    [SerializeField] private Animator myAnimator;

    [Header("Movement"), Space]
    [SerializeField] protected float movingSpeed = 8f;

    [Header("UI"), Space]
    [SerializeField] private Sprite[] lives;
    [SerializeField] private Image imageHealth;
    [SerializeField] private UIManagerScript uiManagerScript;

    [Header("Other Stuff"), Space]
    [SerializeField] private string ObsctacleLayer;
    [SerializeField] private string originalLayer;
    [SerializeField] private GameManagerScript gameManagerScript;
    [SerializeField] private AudioManagerScript audioManagerScript;

    [SerializeField] private int health = 2;
    protected float speedToIncrease;

    private bool canCollision = true;
    private bool canJump = true;
    private bool isAlive = true;
    private bool jump;
    private bool activatedKey = false;

    private bool canChangeLayer;
    private bool pause;

    private void Start()
    {
        speedToIncrease = movingSpeed;
    }

    private void FixedUpdate()
    {
        if (isAlive && !pause)
        {
            myAnimator.speed = 1;
            myRigidbody2D.velocity = new Vector2(myRigidbody2D.velocity.x, transform.up.y * movingSpeed);
        }
        else if (pause)
        {
            myAnimator.speed = 0;
            myRigidbody2D.velocity = new Vector2(myRigidbody2D.velocity.x, 0f);
            myRigidbody2D.gravityScale = 0f;
        }
    }

    public void Jump()
    {
        if (isAlive && !pause)
        {
            // jump is never reset, so after the first jump only canJump gates jumping, and JumpEnd
            // restores it together with canCollision.
            if (!jump || canJump)
            {
                myAnimator.SetTrigger("jump");
                // While canCollision is false, OnTriggerEnter2D ignores every contact, so a jump
                // passes over obstacles and pickups alike.
                canCollision = false;
                jump = true;
                canJump = false;
            }
        }   
    }

    public void JumpEnd()
    {
        // canChangeLayer is set by any trigger entered during the jump, so a player landing on one
        // is drawn on the obstacle layer until OnTriggerExit2D restores originalLayer.
        if (canChangeLayer)
        {
            gameObject.GetComponent<Renderer>().sortingLayerName = ObsctacleLayer;
            canChangeLayer = false;
        }
        canCollision = true;
        canJump = true;
    }

    public void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.tag == "Barrel" || collision.tag == "Bomb" || collision.tag == "Poison"
                        || collision.tag == "Chest" || collision.tag == "Rum" || collision.tag == "Key")
        {
            gameObject.GetComponent<Renderer>().sortingLayerName = originalLayer;
            canChangeLayer = false;
        }
    }

    public void OnTriggerEnter2D(Collider2D collision)
    {
        // Set before the canCollision check, so jumping over something still flags the layer
        // change.
        canChangeLayer = true;

        if (canCollision)
        {
            if (collision.tag == "Barrel")
            {
                audioManagerScript.CollisionSound();
                TakeDamage(collision.gameObject.GetComponent<ObstacleScript>().GetDamage());
                collision.gameObject.GetComponent<ObstacleScript>().Die();
            }
            else if (collision.tag == "Bomb")
            {
                audioManagerScript.ExplosionSound();
                TakeDamage(collision.gameObject.GetComponent<ObstacleScript>().GetDamage());
                collision.gameObject.GetComponent<ObstacleScript>().Die();
            }
            else if (collision.tag == "Poison")
            {
                TakeDamage(collision.gameObject.GetComponent<ObstacleScript>().GetDamage());
                collision.gameObject.GetComponent<ObstacleScript>().Die();
            }
            else if (collision.tag == "Chest")
            {
                if (!activatedKey)
                {
                    audioManagerScript.CollisionSound();
                    TakeDamage(collision.gameObject.GetComponent<ObstacleScript>().GetDamage());
                    collision.gameObject.GetComponent<ObstacleScript>().Die();
                }
                else if (activatedKey)
                {
                    audioManagerScript.CoinSound();
                    collision.gameObject.GetComponent<ObstacleScript>().OpenChest();
                    collision.gameObject.GetComponent<ObstacleChestScript>().DisableKey();
                    uiManagerScript.ReportWithoutKey();
                }

            }
            else if (collision.tag == "Rum")
            {
                IncreaseHealth(collision.gameObject.GetComponent<BonusRumScript>().GetRum());
                collision.gameObject.SetActive(false);
            }
            else if (collision.tag == "Key")
            {
                collision.gameObject.GetComponent<BonusKeyScript>().GiveKey();
                collision.gameObject.SetActive(false);
            }
        }
    }

    public void IncreaseHealth(int increaseHealth)
    {
        // Healing applies only at health 1: a full player gains nothing and a dead one cannot
        // revive. With the default rum value of 1, health goes from 1 to 2, so lives needs at
        // least three sprites.
        if (health > 0 && health < 2)
        {
            health += increaseHealth;
            imageHealth.sprite = lives[health];
        }
    }

    public void ReceiveKey(bool activatedKey)
    {
        this.activatedKey = activatedKey;
        uiManagerScript.ReportWithKey();
    }

    public void TakeDamage(Damage damage)
    {
        if (isAlive)
        {
            // Example: at health 2 a HIGH hit (2) gives 0 and calls Die, while a LOW hit gives 1.
            // Values below zero are clamped before indexing lives.
            health -= (int)damage;

            myAnimator.SetTrigger("damage");
            if (health < 0)
            {
                health = 0;
            }
            imageHealth.sprite = lives[health];
            if (health == 0)
            {
                Die();
            }
        }
    }

    /// <summary>
    /// TakeDamage reaches this at most once, since it checks isAlive and this clears it.
    /// ReportDeadPlayer lowers the game manager's player count.
    /// </summary>
    public void Die()
    {
        isAlive = false;
        myAnimator.SetTrigger("die");
        gameManagerScript.ReportDeadPlayer();
        Destroy(gameObject, 1.5f);
    }

    /// <summary>
    /// Uses the same base-plus-level rule as the camera target, so both gain the same amount per
    /// level.
    /// </summary>
    public void SetSpeed(float increaseSpeed)
    {
        movingSpeed = speedToIncrease + increaseSpeed;
    }

    public void GetPause(bool pause)
    {
        this.pause = pause;
    }
}
