/*
 * Holds the achievement entries in a settable list and looks one up by Id.
 */
namespace com.valnoza.config.generated
{
    using System.Collections.Generic;

    public class AchievementsManager
    {
        public AchievementsManager(List<AchievementsEntry> all)
        {
            this.All = all;
        }

        public List<AchievementsEntry> All { get; set; }

        /// <summary>
        /// Linear scan using string equality. With duplicate Ids the earliest entry in the list
        /// wins, and null comes back when nothing matches.
        /// </summary>
        public AchievementsEntry FindById(string id)
        {
            foreach (var a in this.All)
            {
                if (a.Id == id)
                    return a;
            }

            return null;
        }
    }
}
