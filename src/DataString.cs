/*
 * Frames UTF-8 strings, string arrays and serialized objects as a two-byte length prefix followed
 * by the payload bytes, and reads such frames back from a byte array. The readers share a ref
 * index. Each one reads the prefix at that index, validates the length with CheckLength, copies
 * the payload and moves the index past it, so successive calls walk consecutive frames in the
 * order they were written.
 */
using System.Collections.Generic;
using System.Text;

namespace Quabetro.Elneto.MessageLogServer.CommonLibrary
{
	public static class DataString
	{
		#region GetBuffer
		public static byte[] GetBuffer(string str)
		{
			byte[] buf = Encoding.UTF8.GetBytes(str);

			byte[] data = new byte[2 + buf.Length];
			int i = 0;

			// Copies only the first two bytes of the int's BitConverter representation, which is
			// in machine byte order; the readers decode them with ToInt16 on the same assumption.
			System.Buffer.BlockCopy(System.BitConverter.GetBytes(buf.Length), 0, data, i, 2);
			i += 2;

			System.Buffer.BlockCopy(buf, 0, data, i, buf.Length);
			i += buf.Length;

			return data;
		}

		public static byte[] GetBuffer(string[] str)
		{
			int index = 0;

			// Sizes the output before writing: each string costs two prefix bytes plus its UTF-8
			// byte count, so {"ab", "é"} gives 2+2 + 2+2 = 8 bytes.
			int totalStringLength = 0;
			for (int i = 0; i < str.Length; i++)
				totalStringLength += Encoding.UTF8.GetByteCount(str[i]);

			byte[] data = new byte[str.Length * 2 + totalStringLength];
			for (int i = 0; i < str.Length; i++)
			{
				byte[] strBuffer = Encoding.UTF8.GetBytes(str[i]);

				System.Buffer.BlockCopy(System.BitConverter.GetBytes(strBuffer.Length), 0, data, index, 2);
				index += 2;

				System.Buffer.BlockCopy(strBuffer, 0, data, index, strBuffer.Length);
				index += strBuffer.Length;
			}

			return data;
		}

		public static byte[] GetBuffer(byte[] data, ref int nextReadIndex)
		{
			int strLen = System.BitConverter.ToInt16(data, nextReadIndex);
			nextReadIndex += 2;
			// Throws InvalidDataException before allocating if the prefix is negative or would run
			// past the end of data.
			CheckLength(data, nextReadIndex, strLen);

			byte[] buffer = new byte[strLen];

			System.Buffer.BlockCopy(data, nextReadIndex, buffer, 0, strLen);
			nextReadIndex += strLen;

			return buffer;
		}

		public static byte[] GetBuffer(object obj)
		{
			byte[] buf = ObjectUtility.ObjectToByteArray(obj);

			byte[] data = new byte[2 + buf.Length];
			int i = 0;

			System.Buffer.BlockCopy(System.BitConverter.GetBytes(buf.Length), 0, data, i, 2);
			i += 2;

			System.Buffer.BlockCopy(buf, 0, data, i, buf.Length);
			i += buf.Length;

			return data;
		}
		#endregion

		public static string GetString(byte[] data, ref int nextReadIndex)
		{
			int strLen = System.BitConverter.ToInt16(data, nextReadIndex);
			nextReadIndex += 2;
			CheckLength(data, nextReadIndex, strLen);

			byte[] buffer = new byte[strLen];

			System.Buffer.BlockCopy(data, nextReadIndex, buffer, 0, strLen);
			nextReadIndex += strLen;

			return Encoding.UTF8.GetString(buffer);
		}

		public static byte[] GetObjectBuffer(byte[] data, ref int nextReadIndex)
		{
			int strLen = System.BitConverter.ToInt16(data, nextReadIndex);
			nextReadIndex += 2;
			CheckLength(data, nextReadIndex, strLen);

			byte[] buffer = new byte[strLen];

			System.Buffer.BlockCopy(data, nextReadIndex, buffer, 0, strLen);
			nextReadIndex += strLen;

			return buffer;
		}

		public static string[] GetStrings(byte[] data, ref int nextReadIndex)
		{
			List<string> lstStrings = new List<string>();
			// Consumes every remaining frame up to the end of data, so this must be the last read
			// on the buffer.
			while (nextReadIndex < data.Length)
			{
				int strLen = System.BitConverter.ToInt16(data, nextReadIndex);
				nextReadIndex += 2;
				if (strLen < 0)
					throw new System.IO.InvalidDataException("Length prefix is negative.");
				CheckLength(data, nextReadIndex, strLen);

				byte[] buffer = new byte[strLen];
				System.Buffer.BlockCopy(data, nextReadIndex, buffer, 0, strLen);

				lstStrings.Add(Encoding.UTF8.GetString(buffer));
				nextReadIndex += strLen;
			}

			return lstStrings.ToArray();
		}

		private static void CheckLength(byte[] data, int index, int length)
		{
			// With a 10-byte array and index 2, only lengths 0 to 8 pass, and 9 throws.
			if (length < 0 || length > data.Length - index)
				throw new System.IO.InvalidDataException("Length prefix exceeds the remaining buffer size.");
		}
	}
}
