/*
 * Base obstacle: its Damage value is the amount of health a hit removes, and OpenChest does
 * nothing unless a chest overrides it.
 */
using UnityEngine;

public enum Damage
{
    LOW = 1, HIGH = 2
}

public class ObstacleScript : MonoBehaviour
{
    [SerializeField] protected Animator myAnimator;

    [SerializeField] protected Damage damage = Damage.LOW;

    public Damage GetDamage()
    {
        return damage;
    }

    public virtual void OpenChest() { }

    /// <summary>
    /// With an animator, only the "destroy" trigger is set and the object is not destroyed here;
    /// without one, it is destroyed at once.
    /// </summary>
    public void Die()
    {
        if (myAnimator != null)
        {
            myAnimator.SetTrigger("destroy");
        }
        else if (myAnimator == null)
        {
            Destroy(gameObject);
        }
    }
}
