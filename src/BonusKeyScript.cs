/*
 * Key pickup that sets the key flag on every object tagged Player, not just the one that touched
 * it, using a list refreshed each frame.
 */
using UnityEngine;

public class BonusKeyScript : MonoBehaviour
{
    private GameObject[] players;

    private bool activatedKey = true;

    private void Update()
    {
        players = GameObject.FindGameObjectsWithTag("Player");
    }

    public void GiveKey()
    {
        for (int i = 0; i < players.Length; i++)
        {
            players[i].gameObject.GetComponent<PlayerScript>().ReceiveKey(activatedKey);
        }
    }
}
