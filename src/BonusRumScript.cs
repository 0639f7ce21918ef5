/*
 * Rum pickup that only reports how much health it restores.
 */
using UnityEngine;

public class BonusRumScript : MonoBehaviour
{
    [SerializeField] private int increaseHealth = 1;

    public int GetRum()
    {
        return increaseHealth;
    }
}
