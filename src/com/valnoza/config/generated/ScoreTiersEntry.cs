/*
 * Holds one score tier entry: an int Id, the tier's ScoreLimit and a TidsToShow string stored as
 * given, without splitting.
 */
namespace com.valnoza.config.generated
{
    public class ScoreTiersEntry
    {
        public ScoreTiersEntry(
            int id,
            int scoreLimit,
            string tidsToShow)
        {
            this.Id = id;
            this.ScoreLimit = scoreLimit;
            this.TidsToShow = tidsToShow;
        }

        public int Id { get; set; }

        public int ScoreLimit { get; set; }

        public string TidsToShow { get; set; }
    }
}
