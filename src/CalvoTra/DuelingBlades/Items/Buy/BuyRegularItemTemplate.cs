/*
 * Subclass of BuyItemTemplate that adds nothing beyond a constructor passing both arguments
 * unchanged.
 */
using UnityEngine;

namespace CalvoTra.DuelingBlades.Items.Buy
{
    public class BuyRegularItemTemplate : BuyItemTemplate
    {
        public BuyRegularItemTemplate(int id, ItemTemplate itemTemplate) : base(id, itemTemplate) { }
    }
}
