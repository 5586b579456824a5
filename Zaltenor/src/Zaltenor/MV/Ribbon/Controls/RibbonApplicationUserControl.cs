/*
 * A control hosted in a backstage view's client area. It takes its background color from the
 * parent BackstageViewClientControl and paints the backstage view image over its content.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using DevExpress.Utils;
using DevExpress.Utils.Extensions;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraBars.Ribbon.Drawing;
using DevExpress.XtraEditors;

namespace Zaltenor.MV.Ribbon.Controls
{
	internal class RibbonApplicationUserControl : BaseControl
	{
		public RibbonApplicationUserControl()
		{
			InitializeComponent();
		}

		private IContainer components;

		/// <summary>
		/// The getter ignores any stored value, and the setter still stores the value in the base.
		/// </summary>
		public override Color BackColor
		{
			get
			{
				return GetBackgroundColor();
			}
			set
			{
				base.BackColor = value;
			}
		}
		/// <summary>
		/// Transparent unless the parent is a BackstageViewClientControl.
		/// </summary>
		private Color GetBackgroundColor()
		{
			var btnClientControl = Parent as BackstageViewClientControl;
			if (btnClientControl == null)
				return Color.Transparent;
			return btnClientControl.GetBackgroundColor();
		}
		/// <summary>
		/// Two levels up: the parent's parent, or null when there is no parent or it is another
		/// type.
		/// </summary>
		public BackstageViewControl BackstageView
		{
			get
			{
				if (Parent == null)
					return null;
				return Parent.Parent as BackstageViewControl;
			}
		}
		/// <summary>
		/// Drawn after base painting so the image lies on top; skipped when the control is not
		/// hosted in a backstage view.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (BackstageView != null)
				BackstageViewPainter.DrawBackstageViewImage(e, this, BackstageView);
		}

		/// <summary>
		/// Owned components are disposed only on an explicit dispose.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// RibbonApplicationUserControl
			// 
			this.ForeColor = System.Drawing.Color.Transparent;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "RibbonApplicationUserControl";
			this.ResumeLayout(false);
		}
	}

}
