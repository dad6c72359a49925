// Stand-in for Lidgren.Network: a small replacement written for this project, not the original library.
using System;
using System.Collections.Generic;
using System.Text;

namespace Lidgren.Network
{
	/// <summary>
	/// Bytes of one message. Numbers are written little-endian; a string is its UTF-8 byte count
	/// (7 bits a byte, low bits first) followed by the bytes.
	/// </summary>
	public sealed class NetBuffer
	{
		private readonly List<byte> m_data = new List<byte>();

		public NetBuffer() { }

		internal void SetData(byte[] data)
		{
			m_data.Clear();
			m_data.AddRange(data);
		}

		public byte[] ToArray() { return m_data.ToArray(); }

		public void Write(bool value) { m_data.Add(value ? (byte)1 : (byte)0); }
		public void Write(byte value) { m_data.Add(value); }
		public void Write(short value) { m_data.AddRange(BitConverter.GetBytes(value)); }
		public void Write(ushort value) { m_data.AddRange(BitConverter.GetBytes(value)); }
		public void Write(int value) { m_data.AddRange(BitConverter.GetBytes(value)); }
		public void Write(uint value) { m_data.AddRange(BitConverter.GetBytes(value)); }
		public void Write(long value) { m_data.AddRange(BitConverter.GetBytes(value)); }
		public void Write(ulong value) { m_data.AddRange(BitConverter.GetBytes(value)); }
		public void Write(float value) { m_data.AddRange(BitConverter.GetBytes(value)); }
		public void Write(double value) { m_data.AddRange(BitConverter.GetBytes(value)); }

		public void Write(string value)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(value ?? "");
			uint n = (uint)bytes.Length;
			while (n >= 0x80)
			{
				m_data.Add((byte)(n | 0x80));
				n >>= 7;
			}
			m_data.Add((byte)n);
			m_data.AddRange(bytes);
		}
	}
}
