/*
 * Wraps the road block entries and finds one by level.
 */
namespace com.valnoza.config.generated
{
    using System.Collections.Generic;

    public class RoadBlocksManager
    {
        public RoadBlocksManager(List<RoadBlocksEntry> all)
        {
            this.All = all;
        }

        public List<RoadBlocksEntry> All { get; set; }

        public RoadBlocksEntry FindByLevelId(int levelId)
        {
            // Returns the first entry for the level in list order, so a second entry on the same
            // level is never found; no entry gives null.
            foreach (var a in this.All)
            {
                if (a.LevelId == levelId)
                    return a;
            }

            return null;
        }
    }
}
