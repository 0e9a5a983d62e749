/*
 * Holds one boss ability type as a string Id, settable after construction.
 */
namespace com.valnoza.config.generated
{
    public class BossAbilityTypesEntry
    {
        public BossAbilityTypesEntry(string id)
        {
            this.Id = id;
        }

        public string Id { get; set; }
    }
}
