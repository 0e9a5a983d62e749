/*
 * Holds one achievement row as plain data. The constructor copies each of its nine string
 * arguments into the settable property of the same name, with no parsing, validation or null
 * checks. Callers therefore get the raw text back unchanged.
 */
namespace com.valnoza.config.generated
{
    using System;

    public class AchievementsEntry
    {
        public AchievementsEntry(
            string id,
            string type,
            string parameter,
            string amounts,
            string rewards,
            string nameTid,
            string descTid,
            string iconAtlas,
            string iconName)
        {
            this.Id = id;
            this.Type = type;
            this.Parameter = parameter;
            this.Amounts = amounts;
            this.Rewards = rewards;
            this.NameTid = nameTid;
            this.DescTid = descTid;
            this.IconAtlas = iconAtlas;
            this.IconName = iconName;
        }

        public string Id { get; set; }

        public string Type { get; set; }

        public string Parameter { get; set; }

        /// <summary>
        /// Amounts is a single string, not a number list, and nothing in this class splits or
        /// checks it.
        /// </summary>
        public string Amounts { get; set; }

        public string Rewards { get; set; }

        public string NameTid { get; set; }

        public string DescTid { get; set; }

        public string IconAtlas { get; set; }

        public string IconName { get; set; }
    }
}
