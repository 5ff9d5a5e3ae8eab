/*
 * Holds an item's image list, name, class string, stats and prices, plus a cached image count;
 * ItemStat pairs a stat name with a single value.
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
public partial class ItemStat
{
    public string statName;
    public float stat = 1f;

    public virtual int Get_Length()
    {
        // The stat is wrapped in a one-element array, so this returns 1 whatever the value.
        var tempStats = new Array(new object[] { stat });
        int length = tempStats.length;
        return length;
    }
}

[Serializable]
 [ExecuteInEditMode]
public partial class Item : MonoBehaviour
{
    public Texture2D[] itemImage;
    public string itemName;
    public string toolClass;
    public ItemStat[] stat;
    public int buyPrice = 1;
    public int sellPrice = 1;
    private int itemImageLength;
    private bool is_initialized;

    public virtual void Start()
    {
        if (!is_initialized)
        {
            Array itemImageTempArray;
            // Counts the images through a UnityScript Array wrapper once, guarded by
            // is_initialized.
            itemImageTempArray = new Array((IEnumerable)itemImage);
            itemImageLength = itemImageTempArray.length;
            is_initialized = true;
        }
    }

    public virtual int Get_ItemImageLength()
    {
        Start();
        // Recounts on every call and overwrites the cached value, so images added or removed after
        // Start are reflected.
        var itemImageTempArray = new Array((IEnumerable)itemImage);
        itemImageLength = itemImageTempArray.length;
        return itemImageLength;
    }

    public virtual new void Main()
    {
       
    }
}
