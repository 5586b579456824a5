// Stands in for the command-line parser library, version 1.8 API (no registry serves it):
// options are attributes on public fields, read by CommandLineParser.ParseArguments.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace CommandLine
{
	/// <summary>
	/// An option on a field: "-short value" or "--long value" ("--long=value"); a bool field is a flag
	/// without value. An empty short name means the option has a long name only.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class OptionAttribute : Attribute
	{
		public OptionAttribute(string shortName, string longName)
		{
			ShortName = shortName;
			LongName = longName;
		}

		public string ShortName { get; private set; }
		public string LongName { get; private set; }
	}

	/// <summary>
	/// An option whose value is split on the separator into a list of strings.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class OptionListAttribute : OptionAttribute
	{
		public OptionListAttribute(string shortName, string longName, char separator)
			: base(shortName, longName)
		{
			Separator = separator;
		}

		public char Separator { get; private set; }
	}

	/// <summary>
	/// The field that receives every argument that is not an option or an option's value; it is set to
	/// a new instance of the concrete list type, even when there are no such arguments.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class ValueListAttribute : Attribute
	{
		public ValueListAttribute(Type concreteType)
		{
			ConcreteType = concreteType;
		}

		public Type ConcreteType { get; private set; }
	}

	public interface ICommandLineParser
	{
		bool ParseArguments(string[] args, object options);
	}

	public class CommandLineParser : ICommandLineParser
	{
		/// <summary>
		/// Fills the attributed fields of options from args. Returns false on an unknown option, an
		/// option without its value (the next argument is missing or is itself an option), or a value
		/// that does not convert to the field's type.
		/// </summary>
		public bool ParseArguments(string[] args, object options)
		{
			var fields = options.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public);
			IList values = null;
			foreach (FieldInfo field in fields)
			{
				var valueList = (ValueListAttribute)Attribute.GetCustomAttribute(field, typeof(ValueListAttribute));
				if (valueList != null)
				{
					values = (IList)Activator.CreateInstance(valueList.ConcreteType);
					field.SetValue(options, values);
				}
			}

			for (int i = 0; i < args.Length; i++)
			{
				string arg = args[i];
				if (!_IsOption(arg))
				{
					if (values == null)
						return false;
					values.Add(arg);
					continue;
				}

				bool isLong = arg.StartsWith("--");
				string name = arg.Substring(isLong ? 2 : 1);
				string value = null;
				int eq = name.IndexOf('=');
				if (isLong && eq >= 0)
				{
					value = name.Substring(eq + 1);
					name = name.Substring(0, eq);
				}

				FieldInfo field = _FindField(fields, name, isLong);
				if (field == null)
					return false;
				var option = (OptionAttribute)Attribute.GetCustomAttribute(field, typeof(OptionAttribute));

				if (field.FieldType == typeof(bool))
				{
					if (value != null)
						return false;
					field.SetValue(options, true);
					continue;
				}

				if (value == null)
				{
					if (i + 1 >= args.Length || _IsOption(args[i + 1]))
						return false;
					value = args[++i];
				}

				var list = option as OptionListAttribute;
				if (list != null)
				{
					field.SetValue(options, new List<string>(value.Split(list.Separator)));
					continue;
				}

				try
				{
					field.SetValue(options, Convert.ChangeType(value, field.FieldType, CultureInfo.InvariantCulture));
				}
				catch (Exception ex) when (ex is FormatException || ex is OverflowException || ex is InvalidCastException)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// "-x" and "--x" are options; a lone "-" is a value.
		/// </summary>
		private static bool _IsOption(string arg)
		{
			return arg.Length > 1 && arg[0] == '-';
		}

		private static FieldInfo _FindField(FieldInfo[] fields, string name, bool isLong)
		{
			if (name.Length == 0)
				return null;
			foreach (FieldInfo field in fields)
			{
				var option = (OptionAttribute)Attribute.GetCustomAttribute(field, typeof(OptionAttribute));
				if (option != null && name == (isLong ? option.LongName : option.ShortName))
					return field;
			}
			return null;
		}
	}
}
