/*
 * Wraps the score tier entries and finds one by Id.
 */
namespace com.valnoza.config.generated
{
    using System.Collections.Generic;

    public class ScoreTiersManager
    {
        public ScoreTiersManager(List<ScoreTiersEntry> all)
        {
            this.All = all;
        }

        public List<ScoreTiersEntry> All { get; set; }

        public ScoreTiersEntry FindById(int id)
        {
            // Scans All in order; the first entry with the Id wins, and an unknown Id yields null.
            foreach (var a in this.All)
            {
                if (a.Id == id)
                    return a;
            }

            return null;
        }
    }
}
