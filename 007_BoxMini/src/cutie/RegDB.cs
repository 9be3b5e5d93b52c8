/*
 * Wraps one open registry subkey held in BaseKey. Open closes any previously open key before
 * replacing it. Get, GetInt and the indexer read values from BaseKey, while Close or the finalizer
 * releases it. Reads made with no open key return "" or 0.
 */
using Microsoft.Win32;

namespace cutie
{
	class RegDB
	{
		protected RegistryKey BaseKey;
		/// <summary>
		/// 레지스트리 열기
		/// </summary>
		/// <param name="baseKey"></param>
		/// <param name="subKey"></param>
		/// <param name="writable"></param>
		public RegDB(RegistryKey baseKey, string subKey, bool writable)
		{
			Open(baseKey, subKey, writable);
		}
		public RegDB(RegistryKey baseKey, string subKey)
		{
			Open(baseKey, subKey);
		}
		public RegDB()
		{ }

		public bool Open(RegistryKey baseKey, string subKey, bool writable)
		{
			if (BaseKey != null)
			{
				BaseKey.Close();
			}
			
			// A read-only open that finds nothing fails; a writable open falls back to creating
			// the subkey.
			BaseKey = baseKey.OpenSubKey(subKey, writable);
			if (BaseKey != null)
				return true;
			if (writable == false)
				return false;
			BaseKey = baseKey.CreateSubKey(subKey);
			if (BaseKey == null)
				return false;
			return true;
		}
		/// <summary>
		/// 레지스트리 열기(read only);
		/// </summary>
		/// <param name="baseKey"></param>
		/// <param name="subKey"></param>
		/// <returns></returns>
		public bool Open(RegistryKey baseKey, string subKey)
		{
			return Open(baseKey, subKey, false);
		}
		/// <summary>
		/// 닫기
		/// </summary>
		public void Close()
		{
			if (BaseKey != null)
			{
				BaseKey.Close();
			}
			BaseKey = null;
		}
		public string Get(string key)
		{
			if (BaseKey == null)
				return "";
			object value = BaseKey.GetValue(key);
			// A missing value gives null; the cast expects a value stored as a string.
			return (string)value;
		}
		public int GetInt(string key)
		{
			if (BaseKey == null)
				return 0;
			object value = BaseKey.GetValue(key);
			// Only values stored as int, such as a registry DWORD, are returned; anything else,
			// including a missing value, gives 0.
			if (value is int)
				return (int)value;
			return 0;
		}


		public object this[string key]
		{
			get
			{
				if (BaseKey == null)
					return "";
				object value = BaseKey.GetValue(key);
				return value;
			}
			set
			{
				BaseKey.SetValue(key, value);
			}
		}

		~RegDB()
		{
			if (BaseKey != null)
			{
				BaseKey.Close();
			}
		}
	}
}
