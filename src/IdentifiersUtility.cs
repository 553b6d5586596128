/*
 * Keeps a static list of registered identifier names with no duplicates, and checks whether a
 * GameObject's ObjectIdentifier reports one of them. The static constructor seeds six names before
 * any member runs. Register and UnRegister change that shared list at runtime, and GetIdName reads
 * it through IsIDName.
 */
using System.Collections.Generic;
using PrilaVan;
using UnityEngine;

public class IdentifiersUtility {
    private static List<string> m_RegistryIDNames;

    static IdentifiersUtility() {
        m_RegistryIDNames = new List<string>(100);

        Register("Zombie_Usual");
        Register("Zombie_Big");
        Register("Zombie_Barrel");

        Register("Ent_Usual");
        Register("Ent_Big");
        Register("Ent_Boss");
    }

    public static void Register(string idName) {
        if (string.IsNullOrEmpty(idName)) return;
        // Duplicates are ignored here, so a single Remove in UnRegister takes a name out of the
        // registry completely.
        if (m_RegistryIDNames.Contains(idName)) return;
        m_RegistryIDNames.Add(idName);
    }

    public static void UnRegister(string idName) {
        if (string.IsNullOrEmpty(idName)) return;
        m_RegistryIDNames.Remove(idName);
    }

    public static bool IsIDName(string idName) {
        return m_RegistryIDNames.Contains(idName);
    }

    /// <summary>
    /// Succeeds only when source is non-null, carries an ObjectIdentifier, and that component's
    /// GetName() is registered. On any failed step idName stays null and false is returned.
    /// </summary>
    public static bool GetIdName(GameObject source, out string idName) {
        idName = null;
        bool isCan = source != null;

        if (isCan) {
            ObjectIdentifier id = source.GetComponent<ObjectIdentifier>();
            isCan = id != null;

            if (isCan) {
                string _idName = id.GetName();

                isCan = IsIDName(_idName);
                if (isCan) {
                    idName = _idName;
                }
            }
        }

        return isCan;
    }
}
