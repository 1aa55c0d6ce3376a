/*
 * Holds three inspector settings with defaults, and has no behaviour of its own.
 */
using UnityEngine;

public class cooldown : MonoBehaviour {

    public bool followPlayer;
    public float cd = 1;
    public float pushback = 100;
}
