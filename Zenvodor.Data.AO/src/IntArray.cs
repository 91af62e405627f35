/*
 * Registers a two-argument SQLite scalar function, IntArray, that counts how often an integer
 * occurs in a blob of packed integers. ToByteArray and FromByteArray write and read that blob
 * format.
 */
using System;
using System.Data.SQLite;
using System.IO;
using System.Collections.Generic;

namespace Zenvodor.Data.AO
{
	[SQLiteFunction(Name = "IntArray", Arguments = 2, FuncType = FunctionType.Scalar)]
	public class IntArray : SQLiteFunction
	{
		public IntArray() : base() { }

		public override object Invoke(object[] args)
		{
			int matches = 0;
		
			// For a blob holding {5, 7, 5} and a second argument of 5 the result is 2, and a value
			// that is absent gives 0.
			int[] values = FromByteArray((byte[])args[0]);

			foreach (int value in values)
				if (value == Convert.ToInt32(args[1]))
					matches++;

			return matches;
		}

		/// <summary>
		/// The layout is a 4-byte count followed by each value in 4 bytes, in BitConverter's
		/// machine byte order, so {5, 7, 5} becomes 16 bytes.
		/// </summary>
		public static byte[] ToByteArray(int[] items)
		{
			MemoryStream ms = new MemoryStream();

			Byte[] bytes = BitConverter.GetBytes(items.Length);
			ms.Write(bytes, 0, bytes.Length);

			foreach (int item in items)
			{
				bytes = BitConverter.GetBytes(item);
				ms.Write(bytes, 0, bytes.Length);
			}

			bytes = ms.ToArray();
			ms.Dispose();

			return bytes;
		}

		public static int[] FromByteArray(byte[] array)
		{
			List<int> list = new List<int>();

			using (MemoryStream ms = new MemoryStream(array))
			{
				Byte[] bytes = new byte[4];
				ms.Read(bytes, 0, 4);
				// The leading count, not the blob length, decides how many values are read back.
				int count = BitConverter.ToInt32(bytes, 0);

				for (int i = 0; i < count; i++)
				{
					ms.Read(bytes, 0, 4);
					int val = BitConverter.ToInt32(bytes, 0);
					list.Add(val);
				}
			}

			return list.ToArray();
		}
	}
}
