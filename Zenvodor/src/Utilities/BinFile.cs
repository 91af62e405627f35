using System;
using System.IO;

namespace Zenvodor.Utilities
{
    /// <summary>
    /// Reads little-endian values one after another from a byte array.
    /// </summary>
    public class BinFile : IDisposable
    {
        private BinaryReader mReader;

        public BinFile(byte[] data)
        {
            mReader = new BinaryReader(new MemoryStream(data));
        }

        public int ReadInt32()
        {
            return mReader.ReadInt32();
        }

        public uint ReadUInt32()
        {
            return mReader.ReadUInt32();
        }

        public void Dispose()
        {
            mReader.Close();
        }
    }
}
