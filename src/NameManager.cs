/*
 * Maps original names to replacement names from an inspector-filled list, reached through a static
 * instance that Awake assigns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class NameManager : MonoBehaviour {
    public static NameManager Instance;

    public List<NameItem> 别名列表;

    void Awake() {
        Instance = this;
    }


    /// <summary>
    /// Returns the first match's new name, or oldName unchanged when nothing matches.
    /// </summary>
    public static string GetName(string oldName) {
        if (Instance == null) {
            Debug.LogErrorFormat("NameManager not found");
            return oldName;
        }
        
        var find = Instance.别名列表.FirstOrDefault(p => p.原始名字 == oldName);
        if (find != null) {
            return find.新名字;
        }
        return oldName;
    }
}


[Serializable]
public class NameItem {
    public string 原始名字;
    public string 新名字;
}
