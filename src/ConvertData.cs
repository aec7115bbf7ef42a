/*
 * Converts objects to and from bytes with BinaryFormatter, as a Base64 string for text storage or
 * as a raw byte array. SaveData pairs with LoadData and GetByteData with LoadByteData. Serialized
 * types must be marked Serializable or Serialize throws.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

public class ConvertData
{
	public static string SaveData(object data)
	{
		BinaryFormatter binaryFormatter = new BinaryFormatter();
		MemoryStream memoryStream = new MemoryStream();
		binaryFormatter.Serialize(memoryStream, data);
		// GetBuffer returns the stream's whole internal array, which can be longer than the bytes
		// written, so the Base64 text may carry trailing zero bytes.
		return Convert.ToBase64String(memoryStream.GetBuffer());
	}

	public static byte[] GetByteData(object data)
	{
		BinaryFormatter binaryFormatter = new BinaryFormatter();
		MemoryStream memoryStream = new MemoryStream();
		binaryFormatter.Serialize(memoryStream, data);
		return memoryStream.GetBuffer();
	}

	public static object LoadData(string data)
	{
		BinaryFormatter binaryFormatter = new BinaryFormatter();
		// Convert.FromBase64String throws FormatException on text that is not valid Base64.
		MemoryStream serializationStream = new MemoryStream(Convert.FromBase64String(data));
		object result = binaryFormatter.Deserialize(serializationStream);
		return result;
	}

	public static object LoadByteData(byte[] data)
	{
		BinaryFormatter binaryFormatter = new BinaryFormatter();
		MemoryStream serializationStream = new MemoryStream(data);
		object result = binaryFormatter.Deserialize(serializationStream);
		return result;
	}

}
