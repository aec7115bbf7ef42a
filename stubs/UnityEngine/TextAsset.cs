// Stand-in for Unity's UnityEngine.TextAsset: the bytes of a .json/.txt/.bytes file under Resources.
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] _bytes;

		internal TextAsset(string name, byte[] bytes)
		{
			_name = name;
			_bytes = bytes;
		}

		public byte[] bytes { get { return (byte[])_bytes.Clone(); } }

		// UTF-8 without the byte order mark, as Unity gives it.
		public string text
		{
			get
			{
				int skip = _bytes.Length >= 3 && _bytes[0] == 0xEF && _bytes[1] == 0xBB && _bytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(_bytes, skip, _bytes.Length - skip);
			}
		}

		public override string ToString()
		{
			return text;
		}
	}
}
