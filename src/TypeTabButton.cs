/*
 * Tab buttons for map, tasks, settings and inventory.
 */
using UnityEngine;

public enum TypeTabButton
{
    Map,
    Tasks,
    Settings,
    Inventory
}
