using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SaveInfo : MonoBehaviour
{
    //In Initialization's order: turret closed, open, none; barrel rifled, smooth, suppressed; armor medium, light, heavy; tracks rubber, metal, wheels; girders girder, side skirts, none
    public bool[] loadout;

    //One for each weapon of GameControl.WeaponList
    public bool[] weaponResearch;

    //Tree N at N-1
    public List<int> treeXP;

    public int level;
    public int totalXP;
    public int sines;

    [Header("This match, never saved")]
    public int xpEarned;
    public int sinesEarned;

    //GameControl, before this on the same object, has loaded the weapon lists
    void Awake()
    {
        level = PlayerPrefs.GetInt("level", 1);
        totalXP = PlayerPrefs.GetInt("totalXP");
        sines = PlayerPrefs.GetInt("sines");
        loadout = LoadFlags("loadout", 15);
        weaponResearch = LoadFlags("weaponResearch", GameControl.WeaponList.Length);

        //A tree for each tree code "[NNN-" in the weapon names
        treeXP = PlayerPrefs.GetString("treeXP").Split(',', System.StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToList();
        while (treeXP.Count < GameControl.WeaponList.Max(w => int.Parse(w.name.Substring(1, 3))))
        {
            treeXP.Add(0);
        }
    }

    bool[] LoadFlags(string key, int length)
    {
        string saved = PlayerPrefs.GetString(key);
        bool[] flags = new bool[length];
        for (int i = 0; i < length && i < saved.Length; i++)
        {
            flags[i] = saved[i] == '1';
        }
        return flags;
    }

    public void SaveStats()
    {
        PlayerPrefs.SetInt("level", level);
        PlayerPrefs.SetInt("totalXP", totalXP);
        PlayerPrefs.SetInt("sines", sines);
        PlayerPrefs.SetString("loadout", string.Concat(loadout.Select(f => f ? '1' : '0')));
        PlayerPrefs.SetString("weaponResearch", string.Concat(weaponResearch.Select(f => f ? '1' : '0')));
        PlayerPrefs.SetString("treeXP", string.Join(",", treeXP));
    }

    //The save is written when its scene closes
    void OnDestroy()
    {
        SaveStats();
    }
}
