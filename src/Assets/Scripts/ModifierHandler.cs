/*
 * Runs buffs and debuffs as timed coroutines that log when an effect starts and again once its
 * duration has passed. No stats are changed here. Several effects can run at once, each in its own
 * coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ModifierHandler : MonoBehaviour
{
    [SerializeField] private GameControl.Debuffs debuff;
    [SerializeField] private float debuffStrength;
    [SerializeField] private float debuffDuration;
    [SerializeField] private bool applyDebuff;

    [Space(5)]
    [SerializeField] private GameControl.Buffs buff;
    [SerializeField] private float buffStrength;
    [SerializeField] private float buffDuration;
    [SerializeField] private bool applyBuff;

    public void ApplyDebuff(GameControl.Debuffs debuff, float strength, float duration)
    {
        StartCoroutine(DebuffTimer(debuff, strength, duration));
    }

    public void ApplyBuff(GameControl.Buffs buff, float strength, float duration)
    {
        StartCoroutine(BuffTimer(buff, strength, duration));
    }

    private IEnumerator DebuffTimer(GameControl.Debuffs debuff, float strength, float duration)
    {
        Debug.Log("Applied " + debuff.ToString() + " at " + strength + " strength for " + duration + " seconds.");

        // WaitForSeconds uses scaled time, so a lower time scale stretches the effect.
        yield return new WaitForSeconds(duration);

        Debug.Log("Effect " + debuff.ToString() + " at " + strength + " ended");
    }

    private IEnumerator BuffTimer(GameControl.Buffs buff, float strength, float duration)
    {
        Debug.Log("Applied " + buff.ToString() + " at " + strength + " strength for " + duration + " seconds.");

        yield return new WaitForSeconds(duration);

        Debug.Log("Effect " + buff.ToString() + " at " + strength + " ended");
    }

    /// <summary>
    /// Inspector triggers: each flag is cleared and its effect started with the serialized strength
    /// and duration. Because of the else, a set buff waits one more frame when a debuff is also
    /// set.
    /// </summary>
    private void Update()
    {
        if (applyDebuff)
        {
            applyDebuff = false;
            ApplyDebuff(debuff, debuffStrength, debuffDuration);
        }
        else if (applyBuff)
        {
            applyBuff = false;
            ApplyBuff(buff, buffStrength, buffDuration);
        }
    }
}
