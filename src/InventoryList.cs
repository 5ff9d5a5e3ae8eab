/*
 * Caches the length of its Inventory_Type array once, either on Start or on the first Get_Length
 * call, which triggers Start itself; later changes to the array are not counted.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using IO = System.IO;

[Serializable]
[ExecuteInEditMode]
public partial class InventoryList : MonoBehaviour
{
    private Inventory_Type[] inventoryList;
    private int length;
    private bool is_initialized;

    public virtual void Start()
    {
        if (!is_initialized)
        {
            length = Extensions.get_length(inventoryList);
            is_initialized = true;
        }
    }

    public virtual int Get_Length()
    {
        Start();
        return length;
    }

    public virtual new void Main()
    {
    }
}
