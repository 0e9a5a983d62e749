/*
 * Keeps the world entries as the list it is given, with no lookups.
 */
namespace com.valnoza.config.generated
{
    using System.Collections.Generic;

    public class WorldsManager
    {
        public WorldsManager(List<WorldsEntry> all)
        {
            this.All = all;
        }

        public List<WorldsEntry> All { get; set; }
    }
}
