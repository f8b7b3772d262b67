/*
 * Mirrors the reader as a binary-writer shape over a path, with one write method per value type
 * and a close call; the constructor stores nothing and every body is empty, so no bytes are
 * written anywhere.
 */
using System;


namespace WinPlugin
{
    public class MetroBinaryWriter
    {       
        public MetroBinaryWriter(string path)
        {
        }
        public void WriteInt32(Int32 value)
        {
        }
        public void WriteInt64(Int32 value)
        {
        }        
        public void WriteBoolean(Boolean value)
        {
        }

        public void WriteSingle(float value)
        {
        }

        public void WriteByte(byte value)
        {
        }

        public void WriteSByte(sbyte value)
        {
        }

        public void WriteBytes(byte[] value)
        {
        }

        public void WriteDateTime(DateTime value)
        {
        }

        public void WriteTimeSpan(TimeSpan value)
        {
        }

        public void Close()
        {
        }
    }
}
