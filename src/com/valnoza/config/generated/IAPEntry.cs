/*
 * Holds one in-app purchase entry: the product id, its price in cents as an int (199 for 1.99),
 * and a CrmName string.
 */
namespace com.valnoza.config.generated
{
    public class IAPEntry
    {
        public IAPEntry(
            string id,
            int priceCents,
            string crmName)
        {
            this.Id = id;
            this.PriceCents = priceCents;
            this.CrmName = crmName;
        }

        public string Id { get; set; }

        public int PriceCents { get; set; }

        public string CrmName { get; set; }
    }
}
