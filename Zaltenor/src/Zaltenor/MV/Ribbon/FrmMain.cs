/*
 * Applies localized text to DevExpress ribbon and backstage elements. Each helper sets the
 * element's caption or text. When a description is given, the helper also attaches a super tooltip
 * whose title repeats the caption and whose body is the description. The helpers share no state
 * and can be called in any order. With a null or empty description, any existing tooltip is left
 * in place.
 */
using System;
using System.Windows.Forms;

using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;

using Zaltenor.MV;
using Zaltenor.MV.Ribbon.Controls;
using Zaltenor.MV.Actions;

using Zaltenor.Mail;
using Zaltenor.Toys;

namespace Zaltenor.MV.Ribbon
{
	internal class FrmMain
	{

		/// <summary>
		/// Sets the bar item's Caption. The tooltip is built only for a non-empty description, so
		/// passing "" or null changes just the caption.
		/// </summary>
		private void _LocalizeBarItem(BarItem item, string caption, string desc)
		{
			item.Caption = caption;
			if (!String.IsNullOrEmpty(desc))
			{
				DevExpress.Utils.SuperToolTip st = new DevExpress.Utils.SuperToolTip();
				DevExpress.Utils.ToolTipTitleItem title = new DevExpress.Utils.ToolTipTitleItem();
				DevExpress.Utils.ToolTipItem explain = new DevExpress.Utils.ToolTipItem();
				title.Text = caption;
				explain.Text = desc;

				// The title is added before the explanation, so the caption shows as the tooltip
				// heading above the description.
				st.Items.Add(title);
				st.Items.Add(explain);

				item.SuperTip = st;
			}
		}
		/// <summary>
		/// Same steps as the bar item helper, but a ribbon page group carries its label in Text
		/// rather than Caption.
		/// </summary>
		private void _LocalizeRibbonPageGroup(RibbonPageGroup item, string caption, string desc)
		{
			item.Text = caption;
			if (!String.IsNullOrEmpty(desc))
			{
				DevExpress.Utils.SuperToolTip st = new DevExpress.Utils.SuperToolTip();
				DevExpress.Utils.ToolTipTitleItem title = new DevExpress.Utils.ToolTipTitleItem();
				DevExpress.Utils.ToolTipItem explain = new DevExpress.Utils.ToolTipItem();
				title.Text = caption;
				explain.Text = desc;

				st.Items.Add(title);
				st.Items.Add(explain);

				item.SuperTip = st;
			}
		}
		private void _LocalizeMenuTabItem(BackstageViewTabItem item, string caption, string desc)
		{
			item.Caption = caption;
			if (!String.IsNullOrEmpty(desc))
			{
				DevExpress.Utils.SuperToolTip st = new DevExpress.Utils.SuperToolTip();
				DevExpress.Utils.ToolTipTitleItem title = new DevExpress.Utils.ToolTipTitleItem();
				DevExpress.Utils.ToolTipItem explain = new DevExpress.Utils.ToolTipItem();
				title.Text = caption;
				explain.Text = desc;

				st.Items.Add(title);
				st.Items.Add(explain);

				item.SuperTip = st;
			}
		}
		private void _LocalizeMenuButtonItem(BackstageViewButtonItem item, string caption, string desc)
		{
			item.Caption = caption;
			if (!String.IsNullOrEmpty(desc))
			{
				DevExpress.Utils.SuperToolTip st = new DevExpress.Utils.SuperToolTip();
				DevExpress.Utils.ToolTipTitleItem title = new DevExpress.Utils.ToolTipTitleItem();
				DevExpress.Utils.ToolTipItem explain = new DevExpress.Utils.ToolTipItem();
				title.Text = caption;
				explain.Text = desc;

				st.Items.Add(title);
				st.Items.Add(explain);

				item.SuperTip = st;
			}
		}
		/// <summary>
		/// This overload takes a RibbonPageGroup and sets Text like the page group helper. Overload
		/// resolution picks it by the argument's type.
		/// </summary>
		private void _LocalizeMenuButtonItem(RibbonPageGroup item, string caption, string desc)
		{
			item.Text = caption;
			if (!String.IsNullOrEmpty(desc))
			{
				DevExpress.Utils.SuperToolTip st = new DevExpress.Utils.SuperToolTip();
				DevExpress.Utils.ToolTipTitleItem title = new DevExpress.Utils.ToolTipTitleItem();
				DevExpress.Utils.ToolTipItem explain = new DevExpress.Utils.ToolTipItem();
				title.Text = caption;
				explain.Text = desc;

				st.Items.Add(title);
				st.Items.Add(explain);

				item.SuperTip = st;
			}
		}
		/// <summary>
		/// A new SuperToolTip is created on each call, so no tooltip instance is shared between
		/// elements.
		/// </summary>
		private void _LocalizeRibbonPage(RibbonPage item, string caption, string desc)
		{
			item.Text = caption;
			if (!String.IsNullOrEmpty(desc))
			{
				DevExpress.Utils.SuperToolTip st = new DevExpress.Utils.SuperToolTip();
				DevExpress.Utils.ToolTipTitleItem title = new DevExpress.Utils.ToolTipTitleItem();
				DevExpress.Utils.ToolTipItem explain = new DevExpress.Utils.ToolTipItem();
				title.Text = caption;
				explain.Text = desc;

				st.Items.Add(title);
				st.Items.Add(explain);

				item.SuperTip = st;
			}
		}

		private void _LocalizeBarItems() {
		}

		private void _InitBarItems() {
		}

		public FrmMain()
		{
		}

	}
}
