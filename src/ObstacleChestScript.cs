/*
 * Chest obstacle that, when opened with a key, plays its coin animation and then takes the key
 * back from every player by sending false through ReceiveKey.
 */
using UnityEngine;

public class ObstacleChestScript : ObstacleScript
{
    private bool activatedKey = false;
    private GameObject[] players;

    private void Update()
    {
        players = GameObject.FindGameObjectsWithTag("Player");
    }

    public void DisableKey()
    {
        for (int i = 0; i < players.Length; i++)
        {
            players[i].gameObject.GetComponent<PlayerScript>().ReceiveKey(activatedKey);
        }
    }

    public override void OpenChest()
    {
        myAnimator.SetTrigger("coin");
        base.OpenChest();
    }
}
