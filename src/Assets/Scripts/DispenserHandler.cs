/*
 * Holds one integer, healthMax, which the scene builder sets to 300.
 */
using UnityEngine;

public class DispenserHandler : MonoBehaviour
{
    public int healthMax;
}
