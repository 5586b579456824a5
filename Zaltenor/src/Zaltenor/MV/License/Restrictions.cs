using System.Collections.Generic;
using Zaltenor.Toys;
using Zaltenor.MessageViewer.License;

namespace Zaltenor.MV.License
{
	/// <summary>
	/// Ограничения на фичи
	/// </summary>
	class Restrictions
	{
		#region CONST

		/// <summary>
		/// Ограничение на экспорт письма для free версии
		/// </summary>
		public const int EXPORT_MAX_ALLOWED = 50;
		#endregion

		/// <summary>
		///  Лимитирование элементов
		/// </summary>
		public static void LimitItems<T>(ref List<T> items)
		{
			// Keeps the first 50 items and drops the rest; for example, 120 items become 50. A
			// list of 50 or fewer is left unchanged.
			if (items.Count > EXPORT_MAX_ALLOWED)
				items.RemoveRange(EXPORT_MAX_ALLOWED, items.Count - EXPORT_MAX_ALLOWED);
		}

		/// <summary>
		/// Проверка элементов на ограничения
		/// </summary>
		public static void LimitItemsCheck<T>(ref List<T> items)
		{
			// Commercial licenses skip the cap. Other licenses see a warning, and then the
			// caller's list is trimmed in place.
			if (LicManager.License != LicType.Permanent && items.Count > EXPORT_MAX_ALLOWED)
			{
				NotifyBox.ShowWarning(Localizer.Action_ExportMails_Only50);
				Restrictions.LimitItems(ref items);
			}
		}
	}
}
