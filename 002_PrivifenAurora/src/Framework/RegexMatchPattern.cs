namespace Privifen.Aurora.Framework
{
	/// <summary>
	/// This enum refers to which pattern the regex will match based on.
	/// Theoretically, this could be expanded on for the future if additional goes beyond words.
	/// </summary>
	public enum RegexMatchPattern
	{
		/// <summary>
		/// Character is 0 and so the default. Append new members to keep existing values.
		/// </summary>
		Character,	// Match on a character pattern
		Word,		// Match on a word pattern
	}
}
