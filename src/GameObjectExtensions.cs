/*
 * Adds an extension reporting whether a GameObject is active in its hierarchy.
 */
using UnityEngine;

public static class GameObjectExtensions 
{
    public static bool GetActive(this GameObject target)
    {
        return target.activeInHierarchy;
    }
}
