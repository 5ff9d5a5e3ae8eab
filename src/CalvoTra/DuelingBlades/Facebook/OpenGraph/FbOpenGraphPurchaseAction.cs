/*
 * Open Graph purchase action that always points at one fixed page, whatever was bought.
 */
namespace CalvoTra.DuelingBlades.Facebook.OpenGraph
{
    public class FbOpenGraphPurchaseAction : FbOpenGraphAction
    {
        public FbOpenGraphPurchaseAction() : base(FbOpenGraphActionType.PURCHASE)
        {
        }

        /// <summary>
        /// No item data is passed, so every purchase action uses the same page.
        /// </summary>
        public override string GetPostURL()
        {
            return "purchase_items.html";
        }
    }
}
