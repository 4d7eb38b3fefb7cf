/*
 * Asset tables that map a cell type's integer value to a monster prefab and an explosion prefab.
 * By default each table holds five entries.
 */
using UnityEngine;

public class CellHelper : ScriptableObject
{
    [SerializeField]
    private GameObject[] _monsters = new GameObject[5];
    
    [SerializeField]
    private GameObject[] _explosions = new GameObject[5];

    public GameObject GetMonster(CellType type)
    {
        return _monsters[(int) type];
    }

    public GameObject GetExplosion(CellType type)
    {
        return _explosions[(int) type];
    }
}
