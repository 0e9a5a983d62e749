/*
 * Keeps the list of boss ability types as given; it offers only All, with no lookup.
 */
namespace com.valnoza.config.generated
{
    using System.Collections.Generic;

    public class BossAbilityTypesManager
    {
        public BossAbilityTypesManager(List<BossAbilityTypesEntry> all)
        {
            this.All = all;
        }

        public List<BossAbilityTypesEntry> All { get; set; }
    }
}
