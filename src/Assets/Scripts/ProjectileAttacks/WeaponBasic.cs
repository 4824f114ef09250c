/*
 * Holds one weapon's settings for the inspector: name, description and image, damage and volleys,
 * damage over time, bounces, splits, research costs, and the tank that owns it. It has no methods.
 */
using System.Collections.Generic;
using UnityEngine;

public class WeaponBasic : MonoBehaviour {

    public string weaponName;
    public string description;
    public Sprite image;

    [Header("Damage")]
    public int damage;
    public int damageRange;
    /// <summary>
    /// Projectile and volley counts default to 1; the other numbers default to 0.
    /// </summary>
    public int projectileCount = 1;
    public int volleyCount = 1;
    public float volleyDelay;
    public float speed;

    [Header("Damage Over Time")]
    public int DOTDamage;
    public int DOTRange;
    public int DOTHits;

    [Header("Bounces")]
    public int bounceNumber;
    public bool explodeOnBounce;
    public int bounceDamageBoost;

    [Header("Splits")]
    public bool apexSplit;
    public bool apexShoot;
    public List<GameObject> apexShootSplitObjects;
    public int apexShootSplitCount;
    public bool onExplodeSplit;
    public List<GameObject> splitObjects;
    public int splitNumber;

    [Header("Research")]
    public int levelRequired;
    public int xpRequired;
    public int sinesRequired;

    [Header("Read Only")]
    public GameObject parentTank;
    public Initialization parentInit;
}
