/*
 * Base for saveable inventory items, each exposing a string item ID.
 */
using UnityEngine;

public abstract class InventoryItem : ISaveable
{
    public abstract string getItemID();
}
