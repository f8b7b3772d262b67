/*
 * Gives a binary-reader shape over a path, with typed reads for integers, flags, floats, bytes,
 * time spans and dates, plus a close call. The constructor keeps nothing and no method touches a
 * file: each returns zero, false, an empty array, TimeSpan.Zero or the current time.
 */
using System;


namespace WinPlugin
{
    public class MetroBinaryReader
    {        
        public MetroBinaryReader(string path)
        {
        }
        public int getBaseStreamLenght() 
        {
            return 0;
        }
        public Int32 ReadInt32()
        {
            Int32 result = 0;
            return result;
        }
        public Int64 ReadInt64()
        {
            Int64 result = 0;
            return result;
        }        
        public Boolean ReadBoolean()
        {
            Boolean result = false;
            return result;
        }
        public float ReadSingle()
        {
            float result = 0;
            return result;
        }
        public byte ReadByte()
        {
            byte result = 0;
            return result;
        }
        public sbyte ReadSByte()
        {
            sbyte result = 0;
            return result;
        }
        public byte[] ReadBytes(int count)
        {
            byte[] result = new byte[0];
            return result;
        }
        public TimeSpan ReadTimeSpan()
        {
            return TimeSpan.Zero;
        }
        /// <summary>
        /// Returns the local clock at call time, so two calls give different values.
        /// </summary>
        public DateTime ReadDateTime()
        {
            return DateTime.Now;
        }
        public void Close()
        {
        }
    }
}
