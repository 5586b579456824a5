/*
 * Wraps a COM ActiveX control, picked by the class ID in the class attribute, as a Windows Forms
 * control so a form can host it and drive it through typed members. The AxHost base creates the
 * control and then calls AttachInterfaces, which stores the control's interface in the ocx field
 * that every property and method here shares. Each member first checks that field and, when it is
 * null, throws InvalidActiveXStateException naming itself and its access kind. Otherwise the
 * member forwards the call unchanged, so callers must wait until the control exists before using
 * any member.
 */
namespace AxMVCOM
{
    using System;
    using System.ComponentModel;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    [System.ComponentModel.DesignTimeVisible(true), System.Windows.Forms.AxHost.ClsidAttribute("{77AA5070-7FF3-429A-80EE-526F1606BC58}")]
    public class AxMessageViewerCtl : System.Windows.Forms.AxHost
    {
        /// <summary>
        /// Typed COM interface to the hosted control; it stays null until AttachInterfaces
        /// succeeds, and every member below tests it before forwarding.
        /// </summary>
        private MVCOM.IMessageViewerCtl ocx;

        /// <summary>
        /// Passes the same class ID as the ClsidAttribute, without braces, so the base knows which
        /// COM class to create.
        /// </summary>
        public AxMessageViewerCtl() : 
                base("77AA5070-7FF3-429A-80EE-526F1606BC58")
        {
        }

        /// <summary>
        /// Hidden from designer serialization and the property grid, so the designer does not read
        /// or write it before the control exists; both accessors forward straight to the interface.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [DispId(1)]
        public virtual MVCOM.MailItem MailItem
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("MailItem", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.MailItem;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("MailItem", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.MailItem = value;
            }
        }

        /// <summary>
        /// Only a getter is exposed here, so the value can be read but not set through this
        /// wrapper; the uint is passed through without conversion.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(5)]
        public virtual uint AdjustedHeight
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("AdjustedHeight", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.AdjustedHeight;
            }
        }

        /// <summary>
        /// Both accessors forward the string as is; the null check guards only the interface, not
        /// the value, so a null string reaches the control unchanged.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(7)]
        public virtual string LocalizationStrings
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("LocalizationStrings", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.LocalizationStrings;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("LocalizationStrings", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.LocalizationStrings = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(8)]
        public virtual bool PopupMenuVisible
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("PopupMenuVisible", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.PopupMenuVisible;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("PopupMenuVisible", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.PopupMenuVisible = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(10)]
        public virtual bool PlainTextBody
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("PlainTextBody", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.PlainTextBody;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("PlainTextBody", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.PlainTextBody = value;
            }
        }

        /// <summary>
        /// The flag goes to the control unchanged; whatever printing does with it happens inside
        /// the control.
        /// </summary>
        public virtual void PrintOut(bool vWithDialog)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("PrintOut", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.PrintOut(vWithDialog);
        }

        public virtual void Clear()
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("Clear", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.Clear();
        }

        public virtual void ExportEMF(string fileName)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("ExportEMF", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.ExportEMF(fileName);
        }

        /// <summary>
        /// The browser argument is typed object, so any value, null included, is marshalled to the
        /// control without a check here.
        /// </summary>
        public virtual void PrintOutEx(bool vWithDialog, object browser)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("PrintOutEx", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.PrintOutEx(vWithDialog, browser);
        }

        /// <summary>
        /// AxHost calls this once the control has been created; GetOcx returns the control's
        /// object, and the cast fails if that object lacks IMessageViewerCtl.
        /// </summary>
        protected override void AttachInterfaces()
        {
            try
            {
                // Any exception from GetOcx or the cast is caught and dropped, leaving ocx null,
                // so each later member call throws InvalidActiveXStateException instead.
                this.ocx = ((MVCOM.IMessageViewerCtl)(this.GetOcx()));
            }
            catch (System.Exception ex)
            {
            }
        }
    }
}
