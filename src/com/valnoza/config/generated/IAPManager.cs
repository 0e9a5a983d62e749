/*
 * Keeps the in-app purchase entries; it offers only All, no lookup by id.
 */
namespace com.valnoza.config.generated
{
    using System.Collections.Generic;

    public class IAPManager
    {
        public IAPManager(List<IAPEntry> all)
        {
            this.All = all;
        }

        public List<IAPEntry> All { get; set; }
    }
}
