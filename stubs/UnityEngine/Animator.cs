// Stands in for Unity's Animator: it keeps its integer parameters and the state last played, and animates nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<int, int> ints = new Dictionary<int, int>();
        int playedStateHash;

        // Unity hashes names with CRC-32.
        public static int StringToHash(string name) { return (int)Crc32.Of(System.Text.Encoding.UTF8.GetBytes(name ?? "")); }
        /// <summary>
        /// Any id is stored here, even one the controller does not define, whereas Unity sets only
        /// defined parameters and warns about the rest.
        /// </summary>
        public void SetInteger(int id, int value) { ints[id] = value; }
        public int GetInteger(int id) { return ints.TryGetValue(id, out int v) ? v : 0; }
        public void Play(string stateName) { playedStateHash = StringToHash(stateName); }
    }

    static class Crc32
    {
        static readonly uint[] table = Build();
        static uint[] Build()
        {
            var t = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                t[n] = c;
            }
            return t;
        }
        public static uint Of(byte[] data, int start = 0, int count = -1)
        {
            uint c = 0xFFFFFFFFu;
            for (int i = start, end = count < 0 ? data.Length : start + count; i < end; i++) c = table[(c ^ data[i]) & 0xFF] ^ (c >> 8);
            return c ^ 0xFFFFFFFFu;
        }
    }
}
