using System;
using System.Collections.Generic;

namespace Zaltenor.Toys
{
	/// <summary>
	/// One named setting of an export profile or a converter; the value is kept as text.
	/// </summary>
	public class Property : ICloneable
	{
		/// <summary>
		/// Separates the items of a list value; '|' never occurs in a file name.
		/// </summary>
		private const char ListSeparator = '|';

		public Property(string value)
		{
			this.Value = value;
		}

		public string Value { get; set; }

		public object Clone()
		{
			return new Property(this.Value);
		}

		public static string ArrayToValueString(string[] items)
		{
			return items == null ? string.Empty : string.Join(ListSeparator.ToString(), items);
		}

		public static string[] ValueStringToArray(string value)
		{
			if (string.IsNullOrEmpty(value))
				return new string[0];
			return value.Split(new char[] { ListSeparator }, StringSplitOptions.RemoveEmptyEntries);
		}
	}

	/// <summary>
	/// Named properties; names are matched without regard to case. An absent name reads as null.
	/// </summary>
	public class PropertyStorage : ICloneable
	{
		private readonly Dictionary<string, Property> _properties =
			new Dictionary<string, Property>(StringComparer.OrdinalIgnoreCase);

		public Property this[string name]
		{
			get
			{
				Property p;
				return this._properties.TryGetValue(name, out p) ? p : null;
			}
		}

		/// <summary>
		/// Adds a new property; a name that is already there is an error.
		/// </summary>
		public void Add(string name, Property property)
		{
			this._properties.Add(name, property);
		}

		/// <summary>
		/// Takes over copies of every property of other; its values win over the ones held here.
		/// </summary>
		public void Add(PropertyStorage other)
		{
			if (other == null)
				return;
			foreach (KeyValuePair<string, Property> pair in other._properties)
				this._properties[pair.Key] = (Property) pair.Value.Clone();
		}

		public string GetPropertyValue(string name)
		{
			Property p = this[name];
			return p == null ? null : p.Value;
		}

		public void SetPropertyValue(string name, string value)
		{
			Property p = this[name];
			if (p == null)
				this._properties.Add(name, new Property(value));
			else
				p.Value = value;
		}

		public object Clone()
		{
			PropertyStorage copy = new PropertyStorage();
			copy.Add(this);
			return copy;
		}
	}
}
