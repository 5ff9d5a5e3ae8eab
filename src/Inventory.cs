/*
 * Holds an inventory as a list of item prefabs and lazily resolves each prefab's Item component
 * into a cached array. Every getter calls Start first, so the cache is built on first use even if
 * Unity has not yet run Start. The is_initialized flag ensures the cache is built only once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using IO = System.IO;
using Array = UnityScript.Lang.Array;

[Serializable]
[ExecuteInEditMode]
public partial class Inventory : MonoBehaviour
{
    public string inventoryName = string.Empty;
    public Texture2D iconImage;
    public GameObject[] itemPrefabList;
    private Item[] itemList;
    private int length;
    private bool is_initialized;

    // Use this for initialization
    public virtual void Start()
    {
        if (!is_initialized)
        {
            Array itemPrefabListTemptArray;
            itemPrefabListTemptArray = new Array((IEnumerable)itemPrefabList);
            int index;
            // The count comes from the prefab array wrapped in a UnityScript Array; a prefab
            // without an Item component leaves a null slot.
            length = itemPrefabListTemptArray.length;
            itemList = new Item[length];
            index = 0;
            for (; index < length; index++)
            {
                itemList[index] = (Item)itemPrefabList[index].GetComponent(typeof(Item));
            }
            is_initialized = true;
        }
    }

    public virtual int Get_Length()
    {
        Start();
        return length;
    }

    public virtual Item[] Get_ItemList()
    {
        Start();
        return itemList;
    }

    public virtual Item Get_Item(int index)
    {
        Start();
        // Out-of-range indexes return null instead of throwing: with 3 prefabs, index 3 or -1
        // returns null.
        if (index >= 0 && index < length)
            return itemList[index];
        else
            return null;
    }

    public virtual new void Main()
    {
        
    }
}
