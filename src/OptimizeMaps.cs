/*
 * Groups this object's children by numeric chapter name and shows only the chapters next to a
 * given one. Initialize builds the chapter-to-levels map once; Optimize reads that map, so it
 * needs Initialize to have run first.
 */
using UnityEngine;
using System.Collections.Generic;

public class OptimizeMaps : MonoBehaviour {
    Dictionary<int, List<GameObject>> allLevels;

    public void Initialize() {
        if (allLevels != null)
            return;

        allLevels = new Dictionary<int, List<GameObject>>();
        for (int i = 0; i < transform.childCount; ++i) {
            Transform chapter = transform.GetChild(i);
            int id;
            // Children with non-numeric names are ignored. If two children parse to the same
            // number, Add throws.
            if (int.TryParse(chapter.name, out id)) {
                List<GameObject> levels = new List<GameObject>();
                for (int j = 0; j < chapter.childCount; ++j) {
                    Transform level = chapter.GetChild(j);
                    levels.Add(level.gameObject);
                }
                allLevels.Add(id, levels);
            }
        }
    }

    public void Optimize(int current) {
        foreach (var kvp in allLevels) {
            kvp.Value.ForEach(level => {
                // For current 4, chapters 3, 4 and 5 are active and all others are hidden.
                level.SetActive((kvp.Key <= current + 1) && (kvp.Key >= current - 1));
            });
        }
    }
}
