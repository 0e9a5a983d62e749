/*
 * Keeps the super spawn table as the one list it receives, unchecked.
 */
namespace com.valnoza.config.generated
{
    using System.Collections.Generic;

    public class SuperSpawnManager
    {
        public SuperSpawnManager(List<SuperSpawnEntry> all)
        {
            this.All = all;
        }

        public List<SuperSpawnEntry> All { get; set; }
    }
}
