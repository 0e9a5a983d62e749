namespace com.valnoza.config.generated
{
    /// <summary>
    /// Prob1 and Prob2 are cumulative percentages for one and two supers, so Prob1 >= Prob2.
    /// </summary>
    public class SuperSpawnEntry
    {
        public SuperSpawnEntry(
            int chainLength,
            int prob1,
            int prob2)
        {
            this.ChainLength = chainLength;
            this.Prob1 = prob1;
            this.Prob2 = prob2;
        }

        public int ChainLength { get; set; }

        public int Prob1 { get; set; }

        public int Prob2 { get; set; }
    }
}
