/*
 * Wraps the list of tuning entries passed in, with no lookup helpers.
 */
namespace com.valnoza.config.generated
{
    using System.Collections.Generic;

    public class TuningManager
    {
        public TuningManager(List<TuningEntry> all)
        {
            this.All = all;
        }

        public List<TuningEntry> All { get; set; }
    }
}
