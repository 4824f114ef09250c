/*
 * Holds an AI flag and a tower kind, Cannon or Mortar.
 */
using UnityEngine;

public class AIHandler : MonoBehaviour
{
    public enum TowerType
    {
        Cannon,
        Mortar
    }

    public bool isAI;
    public TowerType towerType;
}
