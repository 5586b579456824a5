using System;
using Zaltenor.Toys;

namespace Zaltenor.SmartFormats
{
	/// <summary>
	/// Turns data of one format into another; Properties carry the settings of the conversion.
	/// </summary>
	public interface IConverter : IDisposable
	{
		PropertyStorage Properties { get; set; }

		IConvData Convert(IConvData data);
	}

	/// <summary>
	/// Collects documents one after another and saves them as one.
	/// </summary>
	public interface IAccumulator : IDisposable
	{
		void Append(IConvData data);

		void Save(string path);
	}

	internal abstract class BaseConverter : IConverter
	{
		private PropertyStorage _properties = new PropertyStorage();

		public PropertyStorage Properties
		{
			get { return this._properties; }
			set { this._properties = value ?? new PropertyStorage(); }
		}

		public abstract IConvData Convert(IConvData data);

		public virtual void Dispose() {}
	}
}
