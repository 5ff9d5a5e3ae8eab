/*
 * Wraps an inventory prefab and reads data from its Inventory component, caching that component in
 * a field. The name and icon getters re-resolve the cache when it is empty. Get_Length and
 * Get_ItemImage use the cache as is, returning 0 or null until the constructor or Init_Inventory
 * has set it.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using IO = System.IO;

[Serializable]
public partial class Inventory_Type
{
    public GameObject inventoryPrefab;
    private Inventory inventory;

    public Inventory_Type()
    {
        // Runs only if a prefab is already assigned when the object is constructed.
        if (inventoryPrefab)
            inventory = (Inventory)inventoryPrefab.GetComponent(typeof(Inventory));
    }

    public virtual void Init_Inventory()
    {
        if (inventoryPrefab)
            inventory = (Inventory)inventoryPrefab.GetComponent(typeof(Inventory));
    }

    public virtual int Get_Length()
    {
        if (inventory)
            return inventory.Get_Length();
        else
            return 0;
    }

    public virtual Texture2D Get_ItemImage(int index, int imageIndex)
    {
        // An image index past the item's image count falls back to image 0, so with 3 images,
        // imageIndex 5 returns itemImage[0]. A missing inventory, item or image list gives null.
        if (inventory && inventory.Get_Item(index) && inventory.Get_Item(index).Get_ItemImageLength() > 0)
            if (imageIndex >= inventory.Get_Item(index).Get_ItemImageLength())
                return inventory.Get_Item(index).itemImage[0];
            else
                return inventory.Get_Item(index).itemImage[imageIndex];
        else
            return null;
    }

    public virtual Inventory Get_Inventory()
    {
        // Looks up the component on every call rather than using the cached field.
        return (Inventory)inventoryPrefab.GetComponent(typeof(Inventory));
    }

    public virtual string Get_Name()
    {
        if (!inventory)
            Init_Inventory();
        if (!inventory)
            return null;
        else
            return inventory.inventoryName;
    }

    public virtual Texture2D Get_IconImage()
    {
        if (!inventory)
            Init_Inventory();
        if (!inventory)
            return null;
        else
            return inventory.iconImage;
    }
}
