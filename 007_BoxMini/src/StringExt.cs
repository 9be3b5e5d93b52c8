namespace BoxMini
{
	/// <summary>
	/// Treats null and "" as empty; whitespace-only strings are not empty.
	/// </summary>
	public static class StringExt
	{
		public static bool IsEmpty(this string str)
		{
			if (str == null)
				return true;
			return (str == "");
		}
	}
}
