/*
 * Relays trigger entries to the parent as a hit message unless dontSendHit is set, and sends
 * sendSpecial when a player on another layer enters.
 */
using UnityEngine;

public class sendHit : MonoBehaviour {
    public string sendSpecial;
    public bool dontSendHit;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (!dontSendHit)
        {
            transform.parent.SendMessage("hit", other.transform);
        }
        
        if (sendSpecial != string.Empty && transform.parent.gameObject.layer != other.gameObject.layer && other.transform.tag == "player")
        {
            transform.parent.SendMessage(sendSpecial);
        }
    }
}
