/*
 * Holds one score entry: a string Id and its integer Amount, found through ScoreManager.FindById.
 */
namespace com.valnoza.config.generated
{
    public class ScoreEntry
    {
        public ScoreEntry(
            string id,
            int amount)
        {
            this.Id = id;
            this.Amount = amount;
        }

        public string Id { get; set; }

        public int Amount { get; set; }
    }
}
