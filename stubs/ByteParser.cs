// Stand-in for the maker's Sellerix.ByteParser library, which can't be had here: only the two
// members the data layer calls, encoding a Dictionary<int, int> as its count and then each key
// and value as little-endian ints.

using System.Collections.Generic;
using System.IO;

namespace Sellerix.ByteParser.DataTypes
{
    public static class ByteParserExtensions
    {
        public static byte[] ToBytes(this Dictionary<int, int> dictionary)
        {
            MemoryStream stream = new MemoryStream();
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                writer.Write(dictionary.Count);
                foreach (KeyValuePair<int, int> pair in dictionary)
                {
                    writer.Write(pair.Key);
                    writer.Write(pair.Value);
                }
            }

            return stream.ToArray();
        }

        public static T ToDataType<T>(this byte[] bytes)
        {
            using (BinaryReader reader = new BinaryReader(new MemoryStream(bytes)))
            {
                int count = reader.ReadInt32();
                Dictionary<int, int> dictionary = new Dictionary<int, int>(count);
                for (int i = 0; i < count; i++) dictionary.Add(reader.ReadInt32(), reader.ReadInt32());
                return (T) (object) dictionary;
            }
        }
    }
}
