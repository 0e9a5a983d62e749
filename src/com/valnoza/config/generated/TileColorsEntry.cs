namespace com.valnoza.config.generated
{
    /// <summary>
    /// Bits is 1 shifted left by Number. Special is 0 for the basic colours.
    /// </summary>
    public class TileColorsEntry
    {
        public TileColorsEntry(
            string id,
            int number,
            int bits,
            int special)
        {
            this.Id = id;
            this.Number = number;
            this.Bits = bits;
            this.Special = special;
        }

        public string Id { get; set; }

        public int Number { get; set; }

        public int Bits { get; set; }

        public int Special { get; set; }
    }
}
