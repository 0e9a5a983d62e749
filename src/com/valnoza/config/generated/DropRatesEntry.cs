/*
 * Holds one drop rate entry under an int Id: ten integer weights, set by the constructor in the
 * order red, blue, green, yellow, purple, flea, happy, grumpy, sleepy, deliver.
 * DropRatesManager.FindById finds an entry by Id.
 */
namespace com.valnoza.config.generated
{
    /// <summary>
    /// Drop weights: five colours, then five specials. They are relative weights, not percentages.
    /// </summary>
    public class DropRatesEntry
    {
        public DropRatesEntry(
            int id,
            int red,
            int blue,
            int green,
            int yellow,
            int purple,
            int flea,
            int happy,
            int grumpy,
            int sleepy,
            int deliver)
        {
            this.Id = id;
            // As weights, each value counts by its share of the weights drawn from: with weights
            // 2, 1 and 1, the first comes up two times in four, half the time.
            this.Red = red;
            this.Blue = blue;
            this.Green = green;
            this.Yellow = yellow;
            this.Purple = purple;
            this.Flea = flea;
            this.Happy = happy;
            this.Grumpy = grumpy;
            this.Sleepy = sleepy;
            this.Deliver = deliver;
        }

        public int Id { get; set; }

        public int Red { get; set; }

        public int Blue { get; set; }

        public int Green { get; set; }

        public int Yellow { get; set; }

        public int Purple { get; set; }

        public int Flea { get; set; }

        public int Happy { get; set; }

        public int Grumpy { get; set; }

        public int Sleepy { get; set; }

        public int Deliver { get; set; }
    }
}
