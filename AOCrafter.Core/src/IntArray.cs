/*
 * Stores an int array as one byte blob and lets SQL queries count how often a value occurs in such
 * a blob. The blob is a four-byte count followed by that many four-byte values in BitConverter's
 * byte order. ToByteArray writes this layout, FromByteArray reads it back, and the registered
 * IntArray SQL function decodes a blob with FromByteArray before counting.
 */
namespace AOCrafter.Core
{
    using System;
    using System.Collections.Generic;
    using System.Data.SQLite;
    using System.IO;

    [SQLiteFunction(Name="IntArray", Arguments=2, FuncType=FunctionType.Scalar)]
    public class IntArray : SQLiteFunction
    {
        /// <summary>
        /// Example: {5, 7} gives 12 bytes: the count 2, then 5, then 7.
        /// </summary>
        public static byte[] ToByteArray(int[] items)
        {
            byte[] result;
            using (MemoryStream stream = new MemoryStream())
            {
                byte[] bytes = BitConverter.GetBytes(items.Length);
                stream.Write(bytes, 0, bytes.Length);
                foreach (int item in items)
                {
                    bytes = BitConverter.GetBytes(item);
                    stream.Write(bytes, 0, bytes.Length);
                }
                result = stream.ToArray();
            }
            return result;
        }

        /// <summary>
        /// args[0] is the blob and args[1] the value sought; a blob holding 5, 7, 5 searched for 5
        /// returns 2.
        /// </summary>
        public override object Invoke(object[] args)
        {
            int matches = 0;
            int[] values = FromByteArray((byte[]) args[0]);
            foreach (int value in values)
            {
                if (value == Convert.ToInt32(args[1]))
                {
                    matches++;
                }
            }
            return matches;
        }

        public static int[] FromByteArray(byte[] array)
        {
            using (MemoryStream stream = new MemoryStream(array))
            {
                List<int> list = new List<int>();
                byte[] buffer = new byte[4];
                stream.Read(buffer, 0, 4);
                int count = BitConverter.ToInt32(buffer, 0);
                // The loop reads as many items as the leading count gives, not as many as the
                // blob's length allows.
                for (int i = 0; i < count; i++)
                {
                    stream.Read(buffer, 0, 4);
                    int item = BitConverter.ToInt32(buffer, 0);
                    list.Add(item);
                }
                return list.ToArray();
            }
        }
    }
}
