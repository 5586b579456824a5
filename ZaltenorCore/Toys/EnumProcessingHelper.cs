using System;
using System.ComponentModel;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Zaltenor.Toys
{
	/// <summary>
	/// RegisterEnum&lt;T&gt;() gives an enum a type converter that shows its values as words
	/// (WaitingOnSomeoneElse -> "Waiting On Someone Else") in grids and property editors, and reads them back.
	/// </summary>
	public static class EnumProcessingHelper
	{
		public static void RegisterEnum<T>() where T : struct, Enum
		{
			TypeDescriptor.AddAttributes(typeof(T), new TypeConverterAttribute(typeof(WordsEnumConverter<T>)));
		}

		private class WordsEnumConverter<T> : EnumConverter where T : struct, Enum
		{
			public WordsEnumConverter() : base(typeof(T)) { }

			public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
			{
				if (destinationType == typeof(string) && value is T)
					return Regex.Replace(value.ToString(), @"(?<=[a-z0-9])(?=[A-Z])", " ");
				return base.ConvertTo(context, culture, value, destinationType);
			}

			public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
			{
				if (value is string text && Enum.TryParse(text.Replace(" ", ""), true, out T result))
					return result;
				return base.ConvertFrom(context, culture, value);
			}
		}
	}
}
