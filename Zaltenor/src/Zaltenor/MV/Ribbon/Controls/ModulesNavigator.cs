/*
 * Switches the ribbon and a content panel between view modules tied to navigation-bar groups. Each
 * group's Tag is a NavBarGroupTagObject that holds the name its ribbon pages are tagged with and
 * the module type. ChangeGroup shows only that group's pages and builds the module through its
 * parameterless constructor on the first visit. It caches the module in the tag and puts it in the
 * panel in place of the previous one.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using DevExpress.XtraNavBar;
using DevExpress.XtraEditors;
using DevExpress.XtraBars.Ribbon;
using System.Windows.Forms;

namespace Zaltenor.MV.Ribbon.Controls
{
	/// <summary>
	/// Контроллер модулей представления массива писем
	/// </summary>
	class ModulesNavigator
	{
		private RibbonControl ribbon;
		private PanelControl panel;
		
		/// <summary>
		/// Конструктор. Создание контроллера модулей представления
		/// </summary>
		/// <param name="ribbon">риббон-контрол, в котором будут отображаться закладки для каждого отображаемого модуля</param>
		/// <param name="panel">Панель, в которую будет помещаться модуль</param>
		public ModulesNavigator(RibbonControl ribbon, PanelControl panel)
		{
			this.ribbon = ribbon;
			this.panel = panel;
		}

		/// <summary>
		/// Переход к другой группе представления
		/// </summary>
		/// <param name="group">Группа представления</param>
		/// <param name="moduleData">Передаваемый модулю контекст</param>
		public void ChangeGroup(DevExpress.XtraNavBar.NavBarGroup group, object moduleData)
		{
			// True until the first visible page seen in the first pass is selected.
			bool selectFirstPage = true;

			NavBarGroupTagObject groupTag = group.Tag as NavBarGroupTagObject;
			if (groupTag == null)
				return;

			List<RibbonPage> invis = new List<RibbonPage>();

			//set page visibility
			foreach (RibbonPage page in ribbon.Pages)
			{
				// Formatting turns a null Tag into an empty string, so untagged pages are skipped
				// and keep their visibility.
				if (!String.IsNullOrEmpty(String.Format("{0}", page.Tag)))
				{
					// Equals on the name is true only when the Tag is an equal string.
					bool visible = groupTag.Name.Equals(page.Tag);
					// Pages that must become visible are held back until after module setup, while
					// pages being hidden are changed at once. A hidden page tagged "Mail" waits in
					// invis when the group is named "Mail".
					if (visible != page.Visible && visible)
						invis.Add(page);
					else
						page.Visible = visible;
				}

				if (page.Visible && selectFirstPage)
				{
					ribbon.SelectedPage = page;
					selectFirstPage = false;
				}
			}

			//prepare module
			bool firstShow = groupTag.Module == null;
			// Only the first visit creates and initializes the module; later visits reuse the
			// cached one.
			if (firstShow)
			{
				// Without a parameterless constructor, Module stays null and the panel is left
				// unchanged.
				ConstructorInfo moduleConstructor = groupTag.ModuleType.GetConstructor(Type.EmptyTypes);
				if (moduleConstructor != null)
				{
					groupTag.Module = moduleConstructor.Invoke(null) as BaseModule;
					groupTag.Module.InitModule(ribbon, moduleData);
				}
			}

			foreach (RibbonPage page in invis)
				page.Visible = true;

			// Once the deferred pages are shown, the first visible page is selected again and
			// replaces the earlier choice.
			foreach (RibbonPage page in ribbon.Pages)
				if (page.Visible)
				{
					ribbon.SelectedPage = page;
					break;
				}

			//show module
			if (groupTag.Module != null)
			{
				// Only the first control is checked; the outgoing module gets HideModule before
				// the panel is cleared.
				if (panel.Controls.Count > 0)
				{
					BaseModule baseModule = panel.Controls[0] as BaseModule;
					if (baseModule != null)
						baseModule.HideModule();
				}

				panel.Controls.Clear();
				panel.Controls.Add(groupTag.Module);
				groupTag.Module.Dock = DockStyle.Fill;
				// The module is told whether this is its first showing.
				groupTag.Module.ShowModule(firstShow);
			}
		}

		/// <summary>
		/// Текущий модуль отображения массива писем
		/// </summary>
		public BaseModule CurrentModule
		{
			get
			{
				// Null when the panel is empty or its first control is not a BaseModule.
				if (panel.Controls.Count == 0)
					return null;

				return panel.Controls[0] as BaseModule;
			}
		}
	}

	/// <summary>
	/// Holds a group's page-tag name, its module type, and the module instance created on the first
	/// visit.
	/// </summary>
	class NavBarGroupTagObject
	{
		private string name;
		private Type moduleType;
		private BaseModule module;

		public NavBarGroupTagObject(string name, Type moduleType)
		{
			this.name = name;
			this.moduleType = moduleType;
			this.module = null;
		}

		public string Name
		{
			get { return this.name; }
		}

		public System.Type ModuleType
		{
			get { return this.moduleType; }
		}

		public BaseModule Module
		{
			get { return this.module; }
			set { this.module = value; }
		}
	}
}
