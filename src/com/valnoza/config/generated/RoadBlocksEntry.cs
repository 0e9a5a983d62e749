/*
 * Holds one road block entry: a string Id, the LevelId it sits at, and an Order; RoadBlocksManager
 * finds entries by LevelId, not Id.
 */
namespace com.valnoza.config.generated
{
    public class RoadBlocksEntry
    {
        public RoadBlocksEntry(
            string id,
            int levelId,
            int order)
        {
            this.Id = id;
            this.LevelId = levelId;
            this.Order = order;
        }

        public string Id { get; set; }

        public int LevelId { get; set; }

        public int Order { get; set; }
    }
}
