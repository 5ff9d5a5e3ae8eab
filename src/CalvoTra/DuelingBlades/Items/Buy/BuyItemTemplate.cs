/*
 * Base for shop offers, pairing an offer Id with an ItemTemplate. Each cost property asks the
 * template on every read rather than storing a price.
 */
namespace CalvoTra.DuelingBlades.Items.Buy
{
    public abstract class BuyItemTemplate
    {
        public readonly int Id;
        public readonly ItemTemplate Template;

        protected BuyItemTemplate(int id, ItemTemplate template)
        {
            this.Id = id;
            this.Template = template;
        }

        public int GoldCost
        {
            get { return Template.GetGoldPrice(); }
        }

        public int CreditsCost
        {
            get { return Template.GetCreditsPrice(); }
        }
        
        public int DiamondsCost
        {
            get { return Template.GetDiamondsPrice(); }
        }
    }
}
