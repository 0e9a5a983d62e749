/*
 * Keeps the score tuner entries; it has no lookup, since the entries carry no Id.
 */
namespace com.valnoza.config.generated
{
    using System.Collections.Generic;

    public class ScoreTunerManager
    {
        public ScoreTunerManager(List<ScoreTunerEntry> all)
        {
            this.All = all;
        }

        public List<ScoreTunerEntry> All { get; set; }
    }
}
