/*
 * Wraps the score entries and finds one by string id.
 */
namespace com.valnoza.config.generated
{
    using System.Collections.Generic;

    public class ScoreManager
    {
        public ScoreManager(List<ScoreEntry> all)
        {
            this.All = all;
        }

        public List<ScoreEntry> All { get; set; }

        public ScoreEntry FindById(string id)
        {
            foreach (var a in this.All)
            {
                // Ordinal, case-sensitive compare; the first match wins and none gives null.
                if (a.Id == id)
                    return a;
            }

            return null;
        }
    }
}
