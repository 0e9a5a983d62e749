/*
 * Holds one daily reward entry: a daily amount, a bonus per consecutive day and a day-seven bonus.
 * It has no Id, so entries differ only by their place in the list.
 */
namespace com.valnoza.config.generated
{
    public class DailyRewardsEntry
    {
        public DailyRewardsEntry(
            int daily,
            int consecutivePerDayBonus,
            int daySevenBonus)
        {
            this.Daily = daily;
            this.ConsecutivePerDayBonus = consecutivePerDayBonus;
            this.DaySevenBonus = daySevenBonus;
        }

        public int Daily { get; set; }

        public int ConsecutivePerDayBonus { get; set; }

        public int DaySevenBonus { get; set; }
    }
}
