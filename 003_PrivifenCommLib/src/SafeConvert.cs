namespace Privifen.CommLib
{
	using System;
	using System.Globalization;

	/// <summary>
	/// The  <b>SafeConvert</b> class provides extended conversion methods for primitive types.
	/// </summary>
	public static class SafeConvert
	{
		#region To<PrimitiveType> methods

		/// <summary>
		/// Converts a string to a boolean based upon the following values:
		/// 1) Y, YES, T, TRUE (not case sensitive) or '1' -> true
		/// 2) N, NO, F, FALSE (not case sensitive) or '0' -> false
		/// Conversion attempts to a zero or empty string value will return false.
		/// </summary>
		/// <param name="value">An object that contains the value you wish to convert.</param>
		/// <returns>A boolean value.</returns>
		public static bool ToBool(object value)
		{
			return ToBool(value, false);
		}

		/// <summary>
		/// Converts a string to a boolean based upon the following values:
		/// 1) Y, YES, T, TRUE (not case sensitive) or '1' -> true
		/// 2) N, NO, F, FALSE (not case sensitive) or '0' -> false
		/// Conversion attempts to a zero or empty string value will return false.
		/// </summary>
		/// <param name="value">An object that contains the value you wish to convert.</param>
		/// <param name="defaultValue">A default value if conversion fails.</param>
		/// <returns>A boolean value.</returns>
		public static bool ToBool(object value, bool defaultValue)
		{
			// defaultValue is used only for null, DBNull, blank strings or a conversion that
			// throws. Text that is not recognised gives false, whatever default is passed.
			try
			{
				if ((value == null) || (value is DBNull))
				{
					return defaultValue;
				}

				// isString keeps a numeric string such as "1" out of the IConvertible branch
				// below. Without it, string.ToBoolean would accept only "True"/"False" and throw
				// on "Y" or "1".
				if (TestForEmptyString(value, out var isString))
				{
					return defaultValue;
				}

				// if it's numeric or anything other than a string
				if ((value is IConvertible) && (!isString))
				{
					// Numbers become true for any nonzero value, so 2.5 gives true. A DateTime or
					// Guid throws here and falls back to defaultValue.
					return ((IConvertible)value).ToBoolean(null);
				}
				else
				{
					// mixed strings and numbers we'll compare text first
					var tempText = value.ToString().Trim();
					// Text is trimmed and compared ordinally, ignoring case. Only the true words
					// are listed, because "N", "NO", "F", "FALSE" and "0" all reach the false
					// result below anyway.
					if (string.Compare(tempText, "Y", StringComparison.OrdinalIgnoreCase) == 0)
					{
						return true;
					}

					if (string.Compare(tempText, "YES", StringComparison.OrdinalIgnoreCase) == 0)
					{
						return true;
					}

					if (string.Compare(tempText, "T", StringComparison.OrdinalIgnoreCase) == 0)
					{
						return true;
					}

					if (string.Compare(tempText, "TRUE", StringComparison.OrdinalIgnoreCase) == 0)
					{
						return true;
					}

					// then try to parse it as a number
					if (int.TryParse(tempText, out var tempValueAsNumber))
					{
						if (tempValueAsNumber != 0)
						{
							return true;
						}
					}
					else // not text and not a number, false is the default
					{
						return false;
					}
				}
			}
			catch
			{
				return defaultValue;
			}

			// Reached only when integer text parsed to zero.
			return false;
		}

		/// <summary>
		/// Converts a string to a decimal value using Float NumberStyles and InvariantCulture.
		/// </summary>
		/// <param name="value">An object that contains the value you wish to convert.</param>
		/// <returns>A decimal value, or System.Decimal.Zero if conversion fails.</returns>
		public static decimal ToDecimal(object value)
		{
			return ToDecimal(value, Decimal.Zero, NumberStyles.Float, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Converts a string to a decimal value using Float NumberStyles and InvariantCulture.
		/// </summary>
		/// <param name="value">An object that contains the value you wish to convert.</param>
		/// <param name="defaultValue">A default value if conversion fails.</param>
		/// <returns>A decimal value.</returns>
		public static decimal ToDecimal(object value, decimal defaultValue)
		{
			return ToDecimal(value, defaultValue, NumberStyles.Float, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Converts a string to a decimal, using the NumberStyles and InvariantCulture values specified.
		/// </summary>
		/// <param name="value">An object that contains the value you wish to convert.</param>
		/// <param name="defaultValue">A default value if conversion fails.</param>
		/// <param name="style">Numeric style descriptor to use for the conversion.</param>
		/// <returns>A decimal value.</returns>
		public static decimal ToDecimal(object value, decimal defaultValue, NumberStyles style)
		{
			return ToDecimal(value, defaultValue, style, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Converts a string to a decimal, using the NumberStyles and culture info specified.
		/// </summary>
		/// <param name="value">An object that contains the value you wish to convert.</param>
		/// <param name="defaultValue">A default value if conversion fails.</param>
		/// <param name="style">Numeric style descriptor to use for the conversion.</param>
		/// <param name="cultureInfo">Culture information to use for numeric format.</param>
		/// <returns>A decimal value.</returns>
		public static decimal ToDecimal(object value, decimal defaultValue, NumberStyles style, IFormatProvider cultureInfo)
		{
			try
			{
				if (value is string)
				{
					if (IsNullOrWhiteSpace((string)value))
					{
						return defaultValue;
					}
				}

				if ((value == null) || (value is DBNull))
				{
					return defaultValue;
				}

				// The check compares the value's ToString text, so both a boxed bool and the
				// string "true" end up here. A boxed true gives "True" and becomes 1, for example,
				// before IConvertible.ToDecimal is reached.
				if (value.ToString().Equals("True", StringComparison.OrdinalIgnoreCase))
				{
					return 1;
				}

				if (value.ToString().Equals("False", StringComparison.OrdinalIgnoreCase))
				{
					return 0;
				}

				// Non-string primitives convert directly through IConvertible with a null
				// provider. A char or DateTime throws at this point, and the catch turns that into
				// defaultValue.
				if ((value is IConvertible) && (!(value is string)))
				{
					return ((IConvertible)value).ToDecimal(null);
				}

				// Only strings are stripped of grouping and currency marks. "$1,234.50%" becomes
				// "1234.50", which parses as 1234.50. The percent sign is removed, and the value
				// is not divided by 100.
				if (value is string)
				{
					if (((string)value).Contains(","))
					{
						value = ((string)value).Replace(",", string.Empty);
					}

					if (((string)value).Contains("#"))
					{
						value = ((string)value).Replace("#", string.Empty);
					}

					if (((string)value).Contains("$"))
					{
						value = ((string)value).Replace("$", string.Empty);
					}

					if (((string)value).Contains("%"))
					{
						value = ((string)value).Replace("%", string.Empty);
					}
				}

				// A non-IConvertible object is parsed from its ToString text without stripping.
				// decimal.Parse throws on bad text, and the catch returns defaultValue.
				return decimal.Parse(value.ToString(), style, cultureInfo);
			}
			catch
			{
				return defaultValue;
			}
		}

		/// <summary>
		/// Converts a string to a double using Float NumberStyles and null culture.
		/// </summary>
		/// <param name="value">An object that contains the value you wish to convert.</param>
		/// <returns>A double, or zero if conversion fails.</returns>
		public static double ToDouble(object value)
		{
			return ToDouble(value, 0.0, NumberStyles.Float);
		}

		/// <summary>
		/// Converts a string to a double using Float NumberStyles and null culture.
		/// </summary>
		/// <param name="value">An object that contains the value you wish to convert.</param>
		/// <param name="defaultValue">A default value if conversion fails.</param>
		/// <returns>A double value.</returns>
		public static double ToDouble(object value, double defaultValue)
		{
			return ToDouble(value, defaultValue, NumberStyles.Float);
		}

		/// <summary>
		/// Converts a string to a double using the NumberStyles and null culture specified.
		/// </summary>
		/// <param name="value">An object that contains the value you wish to convert.</param>
		/// <param name="defaultValue">A default value if conversion fails.</param>
		/// <param name="style">Numeric style descriptor to use for the conversion.</param>
		/// <returns>A double value.</returns>
		public static double ToDouble(object value, double defaultValue, NumberStyles style)
		{
			try
			{
				if ((value == null) || value is DBNull)
				{
					return defaultValue;
				}

				if (TestForEmptyString(value))
				{
					return defaultValue;
				}

				// The True/False check runs before the IConvertible branch, so a boxed bool gives
				// 1.0 or 0.0.
				if (value.ToString().Equals("True", StringComparison.OrdinalIgnoreCase))
				{
					return 1.0;
				}

				if (value.ToString().Equals("False", StringComparison.OrdinalIgnoreCase))
				{
					return 0.0;
				}

				if (value is IConvertible && !(value is string))
				{
					return ((IConvertible)value).ToDouble(null);
				}

				// The null provider means the current culture parses the text. "1,5" therefore
				// reads differently depending on the machine's culture. Unlike ToDecimal, no
				// characters are stripped.
				return double.TryParse(value.ToString(), style, null, out var retVal) ? retVal : defaultValue;
			}
			catch
			{
				return defaultValue;
			}
		}

		/// <summary>
		/// Converts a string to a float using Float NumberStyles and null culture.
		/// </summary>
		/// <param name="value">An object that contains the value you wish to convert.</param>
		/// <returns>A float value, or zero if conversion fails.</returns>
		public static float ToFloat(object value)
		{
			return ToFloat(value, 0.0f, NumberStyles.Float);
		}

		/// <summary>
		/// Converts a string to a float using Float NumberStyles and null culture.
		/// </summary>
		/// <param name="value">An object that contains the value you wish to convert.</param>
		/// <param name="defaultValue">A default value if conversion fails.</param>
		/// <returns>A float value.</returns>
		public static float ToFloat(object value, float defaultValue)
		{
			return ToFloat(value, defaultValue, NumberStyles.Float);
		}

		/// <summary>
		/// Converts a string to a float using the NumberStyles and null culture specified.
		/// </summary>
		/// <param name="value">An object that contains the value you wish to convert.</param>
		/// <param name="defaultValue">A default value if conversion fails.</param>
		/// <param name="style">Numeric style descriptor to use for the conversion.</param>
		/// <returns>A float value.</returns>
		public static float ToFloat(object value, float defaultValue, NumberStyles style)
		{
			try
			{
				if ((value == null) || value is DBNull)
				{
					return defaultValue;
				}

				if (TestForEmptyString(value))
				{
					return defaultValue;
				}

				if (value.ToString().Equals("True", StringComparison.OrdinalIgnoreCase))
				{
					return 1;
				}

				if (value.ToString().Equals("False", StringComparison.OrdinalIgnoreCase))
				{
					return 0;
				}

				if ((value is IConvertible) && (!(value is string)))
				{
					// The value converts through double and is then narrowed. A value beyond float
					// range becomes infinity and does not fall back to the default.
					return (float)((IConvertible)value).ToDouble(null);
				}

				return float.TryParse(value.ToString(), style, null, out var retVal) ? retVal : defaultValue;
			}
			catch
			{
				return defaultValue;
			}
		}

		/// <summary>
		/// Converts a string into a GUID.
		/// </summary>
		/// <param name="value">An object that contains the value you wish to convert.</param>
		/// <returns>A GUID.</returns>
		/// <exception cref="System.FormatException">If conversion fails.</exception>
		public static Guid ToGuid(object value)
		{
			if ((value == null) || (value is DBNull))
			{
				return Guid.Empty;
			}

			if (TestForEmptyString(value))
			{
				return Guid.Empty;
			}

			// This is the only converter with no catch. Malformed text, or an object whose
			// ToString is not a GUID, throws FormatException to the caller.
			return new Guid(value.ToString());
		}

		/// <summary>
		/// Converts a string to an Int16 using Integer NumberStyles and Invariant Culture.
		/// </summary>
		/// <param name="value">An object that contains the value you wish to convert.</param>
		/// <returns>An Int16 value, or zero if conversion fails.</returns>
		public static short ToInt16(object value)
		{
			return ToInt16(value, 0, NumberStyles.Integer, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Converts a string to an Int16 using Integer NumberStyles and Invariant Culture.
		/// </summary>
		/// <param name="value">An object that contains the value you wish to convert.</param>
		/// <param name="defaultValue">A default value if conversion fails.</param>
		/// <returns>An Int16 value.</returns>
		public static short ToInt16(object value, short defaultValue)
		{
			return ToInt16(value, defaultValue, NumberStyles.Integer, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Converts a string to an Int16 using the NumberStyles and Invariant Culture specified.
		/// </summary>
		/// <param name="value">An object that contains the value you wish to convert.</param>
		/// <param name="defaultValue">A default value if conversion fails.</param>
		/// <param name="style">Numeric style descriptor to use for the conversion.</param>
		/// <returns>An Int16 value.</returns>
		public static short ToInt16(object value, short defaultValue, NumberStyles style)
		{
			return ToInt16(value, defaultValue, style, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Converts a string to an Int16 using the NumberStyles and Culture Info specified.
		/// </summary>
		/// <param name="value">An object that contains the value you wish to convert.</param>
		/// <param name="defaultValue">A default value if conversion fails.</param>
		/// <param name="style">Numeric style descriptor to use for the conversion.</param>
		/// <param name="cultureInfo">Culture information to use for numeric format.</param>
		/// <returns>An Int16 value.</returns>
		public static short ToInt16(object value, short defaultValue, NumberStyles style, IFormatProvider cultureInfo)
		{
			try
			{
				if ((value == null) || value is DBNull)
				{
					return defaultValue;
				}

				if (TestForEmptyString(value))
				{
					return defaultValue;
				}

				// For a non-IConvertible object, its ToString text is parsed with no stripping of
				// characters.
				if (!(value is IConvertible))
				{
					return short.Parse(value.ToString(), style, cultureInfo);
				}
				else
				{
					// The marks are stripped before the True/False check. An IConvertible value is
					// replaced by its stripped string, so "$1,200" parses as 1200. The stripping
					// is not limited to strings here.
					value = ((IConvertible)value).ToString(CultureInfo.InvariantCulture);
					if (value.ToString().Contains(","))
					{
						value = value.ToString().Replace(",", string.Empty);
					}

					if (value.ToString().Contains("#"))
					{
						value = value.ToString().Replace("#", string.Empty);
					}

					if (value.ToString().Contains("$"))
					{
						value = value.ToString().Replace("$", string.Empty);
					}

					if (value.ToString().Contains("%"))
					{
						value = value.ToString().Replace("%", string.Empty);
					}

					// A boxed bool formats as "True"/"False" and maps to 1/0 here.
					if (value.ToString().Equals("True", StringComparison.OrdinalIgnoreCase))
					{
						return 1;
					}

					if (value.ToString().Equals("False", StringComparison.OrdinalIgnoreCase))
					{
						return 0;
					}

					// Overflow past short range throws, and the catch returns defaultValue.
					// "40000" therefore gives the default and is not wrapped.
					return short.Parse(value.ToString(), style, cultureInfo);
				}
			}
			catch
			{
				return defaultValue;
			}
		}

		/// <summary>
		/// Converts a string to an Int32 using Integer NumberStyles and Invariant Culture.
		/// </summary>
		/// <param name="value">An object that contains the value you wish to convert.</param>
		/// <returns>An Int32 value, or zero if conversion fails.</returns>
		public static int ToInt32(object value)
		{
			return ToInt32(value, 0, NumberStyles.Integer, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Converts a string to an Int32 using the NumberStyles and Invariant Culture specified.
		/// </summary>
		/// <param name="value">An object that contains the value you wish to convert.</param>
		/// <param name="style">Numeric style descriptor to use for the conversion.</param>
		/// <returns>An Int32 value, or zero if conversion fails.</returns>
		public static int ToInt32(object value, NumberStyles style)
		{
			return ToInt32(value, 0, style, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Converts a string to an Int32 using Integer NumberStyles and Invariant Culture.
		/// </summary>
		/// <param name="value">An object that contains the value you wish to convert.</param>
		/// <param name="defaultValue">A default value if conversion fails.</param>
		/// <returns>An Int32 value.</returns>
		public static int ToInt32(object value, int defaultValue)
		{
			return ToInt32(value, defaultValue, NumberStyles.Integer, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Converts a string to an Int32 using the NumberStyles and Invariant Culture specified.
		/// </summary>
		/// <param name="value">An object that contains the value you wish to convert.</param>
		/// <param name="defaultValue">A default value if conversion fails.</param>
		/// <param name="style">Numeric style descriptor to use for the conversion.</param>
		/// <returns>An Int32 value.</returns>
		public static int ToInt32(object value, int defaultValue, NumberStyles style)
		{
			return ToInt32(value, defaultValue, style, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Converts a string to an Int32 using the NumberStyles and Culture Info specified.
		/// </summary>
		/// <param name="value">An object that contains the value you wish to convert.</param>
		/// <param name="defaultValue">A default value if conversion fails.</param>
		/// <param name="style">Numeric style descriptor to use for the conversion.</param>
		/// <param name="cultureInfo">Culture information to use for numeric format.</param>
		/// <returns>An Int32 value.</returns>
		public static int ToInt32(object value, int defaultValue, NumberStyles style, IFormatProvider cultureInfo)
		{
			try
			{
				if ((value == null) || value is DBNull)
				{
					return defaultValue;
				}

				if (TestForEmptyString(value))
				{
					return defaultValue;
				}

				if (value is IConvertible readValue)
				{
					// Formatting with the invariant culture before stripping keeps a double such
					// as 1.5 as "1.5". Integer parsing then rejects the decimal point and the
					// default is returned, because the fraction is never truncated.
					string tempVal = readValue.ToString(CultureInfo.InvariantCulture);
					if (tempVal.Contains(","))
					{
						tempVal = tempVal.Replace(",", string.Empty);
					}

					if (tempVal.Contains("#"))
					{
						tempVal = tempVal.Replace("#", string.Empty);
					}

					if (tempVal.Contains("$"))
					{
						tempVal = tempVal.Replace("$", string.Empty);
					}

					if (tempVal.Contains("%"))
					{
						tempVal = tempVal.Replace("%", string.Empty);
					}

					if (tempVal.Equals("True", StringComparison.OrdinalIgnoreCase))
					{
						return 1;
					}

					if (tempVal.Equals("False", StringComparison.OrdinalIgnoreCase))
					{
						return 0;
					}

					// A string is IConvertible, so the stripped text can be re-assigned to the
					// same variable before parsing.
					readValue = tempVal;
					return int.Parse(readValue.ToString(CultureInfo.InvariantCulture), style, cultureInfo);
				}

				// Reached only for objects that do not implement IConvertible.
				return int.Parse(value.ToString(), style, cultureInfo);
			}
			catch
			{
				return defaultValue;
			}
		}

		/// <summary>
		/// Converts a string to an Int64 using Integer NumberStyles and Invariant Culture.
		/// </summary>
		/// <param name="value">An object that contains the value you wish to convert.</param>
		/// <returns>An Int64 value, or zero if conversion fails.</returns>
		public static long ToInt64(object value)
		{
			return ToInt64(value, 0, NumberStyles.Integer, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Converts a string to an Int64 using the NumberStyles and Invariant Culture specified.
		/// </summary>
		/// <param name="value">An object that contains the value you wish to convert.</param>
		/// <param name="style">Numeric style descriptor to use for the conversion.</param>
		/// <returns>An Int64 value.</returns>
		public static long ToInt64(object value, NumberStyles style)
		{
			return ToInt64(value, 0, style, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Converts a string to an Int64 using Integer NumberStyles and Invariant Culture.
		/// </summary>
		/// <param name="value">An object that contains the value you wish to convert.</param>
		/// <param name="defaultValue">A default value if conversion fails.</param>
		/// <returns>An Int64 value.</returns>
		public static long ToInt64(object value, long defaultValue)
		{
			return ToInt64(value, defaultValue, NumberStyles.Integer, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Converts a string to an Int64 using the NumberStyles and Invariant Culture specified.
		/// </summary>
		/// <param name="value">An object that contains the value you wish to convert.</param>
		/// <param name="defaultValue">A default value if conversion fails.</param>
		/// <param name="style">Numeric style descriptor to use for the conversion.</param>
		/// <returns>An Int64 value.</returns>
		public static long ToInt64(object value, long defaultValue, NumberStyles style)
		{
			return ToInt64(value, defaultValue, style, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Converts a string to an Int64 using the NumberStyles and Culture Info specified.
		/// </summary>
		/// <param name="value">An object that contains the value you wish to convert.</param>
		/// <param name="defaultValue">A default value if conversion fails.</param>
		/// <param name="style">Numeric style descriptor to use for the conversion.</param>
		/// <param name="cultureInfo">Culture information to use for numeric format.</param>
		/// <returns>An Int64 value.</returns>
		public static long ToInt64(object value, long defaultValue, NumberStyles style, IFormatProvider cultureInfo)
		{
			try
			{
				if ((value == null) || value is DBNull)
				{
					return defaultValue;
				}

				if (TestForEmptyString(value))
				{
					return defaultValue;
				}

				// The rules match ToInt16, but the range is long.
				if (!(value is IConvertible))
				{
					return long.Parse(value.ToString(), style, cultureInfo);
				}
				else
				{
					value = ((IConvertible)value).ToString(CultureInfo.InvariantCulture);
					if (value.ToString().Contains(","))
					{
						value = value.ToString().Replace(",", string.Empty);
					}

					if (value.ToString().Contains("#"))
					{
						value = value.ToString().Replace("#", string.Empty);
					}

					if (value.ToString().Contains("$"))
					{
						value = value.ToString().Replace("$", string.Empty);
					}

					if (value.ToString().Contains("%"))
					{
						value = value.ToString().Replace("%", string.Empty);
					}

					if (value.ToString().Equals("True", StringComparison.OrdinalIgnoreCase))
					{
						return 1;
					}

					if (value.ToString().Equals("False", StringComparison.OrdinalIgnoreCase))
					{
						return 0;
					}

					return long.Parse(value.ToString(), style, cultureInfo);
				}
			}
			catch
			{
				return defaultValue;
			}
		}

		/// <summary>
		/// Converts an object to a string.  No format does not specified so most values will return their typical string value. 
		/// </summary>
		/// <param name="value">An object that contains the value you wish to convert.</param>
		/// <returns>A string representation of the value provided.</returns>
		public static string ToString(object value)
		{
			return ToString(value, string.Empty);
		}

		/// <summary>
		/// Converts an object to a string.  No format does not specified so most values will return their typical string value. 
		/// </summary>
		/// <param name="value">An object that contains the value you wish to convert.</param>
		/// <param name="defaultValue">A default value if conversion fails.</param>
		/// <returns>A string representation of the value provided.</returns>
		public static string ToString(object value, string defaultValue)
		{
			// Whitespace-only text returns defaultValue. Other text is returned untrimmed.
			if ((value == null) || (value is DBNull) || string.IsNullOrEmpty(value.ToString().Trim()))
			{
				return defaultValue;
			}

			if (value is IConvertible)
			{
				// A null provider formats with the current culture, so a number or date may render
				// differently on other machines.
				return ((IConvertible)value).ToString(null);
			}

			return value.ToString();
		}

		/// <summary>
		/// Converts an object to a string and trims any leading or trailing white space.
		/// </summary>
		/// <param name="value">An object that contains the value you wish to convert.</param>
		/// <returns>A trimmed string.</returns>
		public static string ToTrimmedString(object value)
		{
			string temp = ToString(value);
			// ToString never returns null unless the caller's default is null, which only happens
			// through this path's empty default.
			return temp.Trim();
		}

		/// <summary>
		/// Converts a string to an UInt16 using Integer NumberStyles and Invariant Culture.
		/// </summary>
		/// <param name="value">An object that contains the value you wish to convert..</param>
		/// <returns>An unsigned Int16 value, or zero if conversion fails.</returns>
		public static ushort ToUInt16(object value)
		{
			return ToUInt16(value, 0, NumberStyles.Integer, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Converts a string to an UInt16 using Integer NumberStyles and Invariant Culture.
		/// </summary>
		/// <param name="value">An object that contains the value you wish to convert.</param>
		/// <param name="defaultValue">A default value if conversion fails.</param>
		/// <returns>An unsigned Int16 value, or zero if conversion fails.</returns>
		public static ushort ToUInt16(object value, ushort defaultValue)
		{
			return ToUInt16(value, defaultValue, NumberStyles.Integer, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Converts a string to a unsigned Int16 using the NumberStyles and Invariant Culture specified.
		/// </summary>
		/// <param name="value">An object that contains the value you wish to convert.</param>
		/// <param name="defaultValue">A default value if conversion fails.</param>
		/// <param name="style">Numeric style descriptor to use for the conversion.</param>
		/// <returns>An unsigned Int16 value.</returns>
		public static ushort ToUInt16(object value, ushort defaultValue, NumberStyles style)
		{
			return ToUInt16(value, defaultValue, style, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Converts a string to a unsigned Int16 using the NumberStyles and Culture Info specified.
		/// </summary>
		/// <param name="value">An object that contains the value you wish to convert.</param>
		/// <param name="defaultValue">A default value if conversion fails.</param>
		/// <param name="style">Numeric style descriptor to use for the conversion.</param>
		/// <param name="cultureInfo">Culture information to use for numeric format.</param>
		/// <returns>An unsigned Int16 value.</returns>
		public static ushort ToUInt16(object value, ushort defaultValue, NumberStyles style, IFormatProvider cultureInfo)
		{
			try
			{
				if ((value == null) || value is DBNull)
				{
					return defaultValue;
				}

				if (TestForEmptyString(value))
				{
					return defaultValue;
				}

				if (!(value is IConvertible))
				{
					// With Integer style, a leading minus is allowed by the style but is out of
					// range for ushort. "-1" throws, and the catch returns defaultValue.
					return ushort.Parse(value.ToString(), style, cultureInfo);
				}
				else
				{
					if (value.ToString().Contains(","))
					{
						value = value.ToString().Replace(",", string.Empty);
					}

					if (value.ToString().Contains("#"))
					{
						value = value.ToString().Replace("#", string.Empty);
					}

					if (value.ToString().Contains("$"))
					{
						value = value.ToString().Replace("$", string.Empty);
					}

					if (value.ToString().Contains("%"))
					{
						value = value.ToString().Replace("%", string.Empty);
					}

					if (value.ToString().Equals("True", StringComparison.OrdinalIgnoreCase))
					{
						return 1;
					}

					if (value.ToString().Equals("False", StringComparison.OrdinalIgnoreCase))
					{
						return 0;
					}

					return ushort.Parse(value.ToString(), style, cultureInfo);
				}
			}
			catch
			{
				return defaultValue;
			}
		}

		/// <summary>
		/// Converts a string to an UInt32 using Integer NumberStyles and Invariant Culture.
		/// </summary>
		/// <param name="value">An object that contains the value you wish to convert.</param>
		/// <returns>An unsigned Int32 value, or zero if conversion fails.</returns>
		public static uint ToUInt32(object value)
		{
			return ToUInt32(value, 0, NumberStyles.Integer, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Converts a string to an UInt32 using the NumberStyles and Invariant Culture specified.
		/// </summary>
		/// <param name="value">An object that contains the value you wish to convert.</param>
		/// <param name="style">Numeric style descriptor to use for the conversion.</param>
		/// <returns>An unsigned Int32 value, or zero if conversion fails.</returns>
		public static uint ToUInt32(object value, NumberStyles style)
		{
			return ToUInt32(value, 0, style, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Converts a string to an UInt32 using Integer NumberStyles and Invariant Culture.
		/// </summary>
		/// <param name="value">An object that contains the value you wish to convert.</param>
		/// <param name="defaultValue">A default value if conversion fails.</param>
		/// <returns>An unsigned Int32 value.</returns>
		public static uint ToUInt32(object value, uint defaultValue)
		{
			return ToUInt32(value, defaultValue, NumberStyles.Integer, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Converts a string to an UInt32 using the NumberStyles and Invariant Culture specified.
		/// </summary>
		/// <param name="value">An object that contains the value you wish to convert.</param>
		/// <param name="defaultValue">A default value if conversion fails.</param>
		/// <param name="style">Numeric style descriptor to use for the conversion.</param>
		/// <returns>An unsigned Int32 value.</returns>
		public static uint ToUInt32(object value, uint defaultValue, NumberStyles style)
		{
			return ToUInt32(value, defaultValue, style, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Converts a string to an UInt32 using the NumberStyles and Culture Info specified.
		/// </summary>
		/// <param name="value">An object that contains the value you wish to convert.</param>
		/// <param name="defaultValue">A default value if conversion fails.</param>
		/// <param name="style">Numeric style descriptor to use for the conversion.</param>
		/// <param name="cultureInfo">Culture information to use for numeric format.</param>
		/// <returns>An unsigned Int32 value.</returns>
		public static uint ToUInt32(object value, uint defaultValue, NumberStyles style, IFormatProvider cultureInfo)
		{
			try
			{
				if ((value == null) || value is DBNull)
				{
					return defaultValue;
				}

				if (TestForEmptyString(value))
				{
					return defaultValue;
				}

				if (value is IConvertible writeValue)
				{
					// The same strip-then-parse sequence as ToInt32, with uint range. A negative
					// value falls back to the default.
					string tempVal = writeValue.ToString(CultureInfo.InvariantCulture);
					if (tempVal.Contains(","))
					{
						tempVal = tempVal.Replace(",", string.Empty);
					}

					if (tempVal.Contains("#"))
					{
						tempVal = tempVal.Replace("#", string.Empty);
					}

					if (tempVal.Contains("$"))
					{
						tempVal = tempVal.Replace("$", string.Empty);
					}

					if (tempVal.Contains("%"))
					{
						tempVal = tempVal.Replace("%", string.Empty);
					}

					if (tempVal.Equals("True", StringComparison.OrdinalIgnoreCase))
					{
						return 1;
					}

					if (tempVal.Equals("False", StringComparison.OrdinalIgnoreCase))
					{
						return 0;
					}

					writeValue = tempVal;
					return uint.Parse(writeValue.ToString(CultureInfo.InvariantCulture), style, cultureInfo);
				}

				return uint.Parse(value.ToString(), style, cultureInfo);
			}
			catch
			{
				return defaultValue;
			}
		}

		private static bool TestForEmptyString(object value)
		{
			return TestForEmptyString(value, out var isString);
		}

		/// <summary>
		/// isString tells callers whether value was a string even when it is not empty, so they do
		/// not have to test the type again. Null is not a string and returns false. Callers check
		/// null separately, before calling this.
		/// </summary>
		private static bool TestForEmptyString(object value, out bool isString)
		{
			isString = value is string;

			if (isString && IsNullOrWhiteSpace((string)value))
			{
				return true;
			}

			return false;
		}

		#endregion

		public static DateTime ToDateTime(object value)
		{
			// Returned when the value is null, DBNull or a blank string, or when it cannot be
			// parsed. The default is a fixed date, so callers cannot tell a failed conversion from
			// a stored value that equals it.
			var defaultDateTime = new DateTime(1970, 1, 7);
			return ToDateTime(value, defaultDateTime, CultureInfo.InvariantCulture);
		}
		
		public static DateTime ToDateTime(object value, DateTime defaultDateTime)
		{
			return ToDateTime(value, defaultDateTime, CultureInfo.InvariantCulture);
		}

		public static DateTime ToDateTime(object value, DateTime defaultDateTime, IFormatProvider cultureInfo)
		{
			// Reference equality with the DBNull singleton covers every DBNull, because DBNull has
			// a single instance.
			if ((value == null) || (value == DBNull.Value))
			{
				return defaultDateTime;
			}

			if (TestForEmptyString(value))
			{
				return defaultDateTime;
			}

			try
			{
				DateTime retVal;
				if (value is DateTime)
				{
					// A DateTime passes through unchanged. The culture matters only for text.
					retVal = Convert.ToDateTime(value, cultureInfo);
					return retVal;
				}
				// Text that cannot be parsed returns defaultDateTime and does not throw. No
				// DateTimeStyles are applied, so the Kind of the result follows what the text
				// itself specifies.
				if (DateTime.TryParse(value.ToString(), cultureInfo, DateTimeStyles.None, out retVal))
				{
					return retVal;
				}

			}
			catch
			{
				return defaultDateTime;
			}

			return defaultDateTime;
		}

		/// <summary>
		/// The text must be valid Base64. Invalid text or null throws, because this method has no
		/// fallback.
		/// </summary>
		public static byte[] ConvertRecordTimestampToBinary(string recordTimestamp)
		{
			return Convert.FromBase64String(recordTimestamp);
		}

		/// <summary>
		/// This is the inverse of ConvertRecordTimestampToBinary. A round trip returns the same
		/// bytes.
		/// </summary>
		public static string ConvertRecordTimestampToString(byte[] recordTimestamp)
		{
			return Convert.ToBase64String(recordTimestamp);
		}

		private static bool IsNullOrWhiteSpace(string value)
		{
			// Any whitespace-only text counts as empty, by trimming, matching what
			// string.IsNullOrWhiteSpace does.
			if (string.IsNullOrEmpty(value) || string.IsNullOrEmpty(value.Trim()))
			{
				return true;
			}

			return false;
		}
	}
}
