using System;
using System.Runtime.InteropServices;

namespace Zaltenor.MV.Helpers
{
    /// <summary>
    /// COM interop declarations for customising the embedded HTML document host through
    /// IDocHostUIHandler and ICustomDoc.
    /// </summary>
    class InterfacesCustomHTML
    {
        /// <summary>
        /// Handler results: S_OK means the host handled the call, and E_NOTIMPL lets the browser
        /// apply its default. The enum is uint because 0x80004001 does not fit in int.
        /// </summary>
        public enum HRESULT : uint
        {
            E_NOTIMPL = 0x80004001,
            S_OK = 0,
        }

        // Flags for IDocHostUIHandler::GetHostInfo

        public enum DOCHOSTUIFLAG
        {
            /// <summary>
            /// Each value is a single bit. Combine them with OR into DOCHOSTUIINFO.Flags; for
            /// example, NO3DBORDER | SCROLL_NO gives 12.
            /// </summary>
            DOCHOSTUIFLAG_DIALOG = 1,

            /// <summary>
            /// Suppresses the help menu item (for which you must also provide the IOleCommandTarget callback).
            /// </summary>
            DOCHOSTUIFLAG_DISABLE_HELP_MENU = 2,

            /// <summary>
            /// Avoids the use of 3D borders.
            /// </summary>
            DOCHOSTUIFLAG_NO3DBORDER = 4,
            DOCHOSTUIFLAG_SCROLL_NO = 8,
            DOCHOSTUIFLAG_DISABLE_SCRIPT_INACTIVE = 16,
            DOCHOSTUIFLAG_OPENNEWWIN = 32,
            DOCHOSTUIFLAG_DISABLE_OFFSCREEN = 64,
            DOCHOSTUIFLAG_FLAT_SCROLLBAR = 128,
            DOCHOSTUIFLAG_DIV_BLOCKDEFAULT = 256,
            DOCHOSTUIFLAG_ACTIVATE_CLIENTHIT_ONLY = 512,
            DOCHOSTUIFLAG_OVERRIDEBEHAVIORFACTORY = 1024,
            DOCHOSTUIFLAG_CODEPAGELINKEDFONTS = 2048,
            DOCHOSTUIFLAG_URL_ENCODING_DISABLE_UTF8 = 4096,
            DOCHOSTUIFLAG_URL_ENCODING_ENABLE_UTF8 = 8192,
            DOCHOSTUIFLAG_ENABLE_FORMS_AUTOCOMPLETE = 16384,
            /// <summary>
            /// No member is defined for 32768.
            /// </summary>
            DOCHOSTUIFLAG_ENABLE_INPLACE_NAVIGATION = 65536,

            /// <summary>
            /// Allow IE to do reconversions for IME (Japanese and so forth).
            /// </summary>
            DOCHOSTUIFLAG_IME_ENABLE_RECONVERSION = 131072,

            /// <summary>
            /// Turn on Theme support for the control regardless of the container host settings.
            /// </summary>
            DOCHOSTUIFLAG_THEME = 262144,
            DOCHOSTUIFLAG_NOTHEME = 524288,
            DOCHOSTUIFLAG_NOPICS = 1048576,
            DOCHOSTUIFLAG_NO3DOUTERBORDER = 2097152,
            DOCHOSTUIFLAG_DELEGATESIDOFDISPATCH = 4194304,
        }

        public enum DOCHOSTUITYPE
        {
            /// <summary>
            /// Browsing mode. Typically used when you want to embed the browser.
            /// </summary>
            DOCHOSTUITYPE_BROWSE = 0,

            /// <summary>
            /// Mode used to show HTML Editor.
            /// </summary>
            DOCHOSTUITYPE_AUTHOR = 1
        }

        /// <summary>
        /// Values for the double-click field of DOCHOSTUIINFO.
        /// </summary>
        public enum DOCHOSTUIDBLCLK
        {
            DOCHOSTUIDBLCLK_DEFAULT = 0,
            DOCHOSTUIDBLCLK_SHOWPROPERTIES = 1,
            DOCHOSTUIDBLCLK_SHOWCODE = 2
        }
        
        /// <summary>
        /// Passed by reference to TranslateAccelerator. With sequential layout the field order is
        /// the native layout, so fields must not be reordered or retyped.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=4)]
        public struct tagMSG
        {
            private IntPtr hwnd;
            private Int32 lParam;
            private UInt32 message;
            private IntPtr pt;
            private UInt32 time;
            private UInt32 wParam;
        }

        /// <summary>
        /// Filled in by GetHostInfo through a reference. Member order and types must match the
        /// native structure. Only Flags is exposed, so the other fields keep what the caller passed
        /// in.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct DOCHOSTUIINFO
        {
            private UInt32 cbSize;

            private UInt32 dwFlags; //DOCHOSTUIFLAG
            /// <summary>
            /// Takes DOCHOSTUIFLAG values cast to uint.
            /// </summary>
            public uint Flags
            {
                get { return dwFlags; }
                set { dwFlags = value; }
            }

            private UInt32 dwDoubleClick;

            /// <summary>
            /// Note:
            /// Setting this member to NULL results in Internet Explorer applying its default stylesheet.
            /// Use a reference to an empty string to discard the Internet Explorer default stylesheet.
            /// </summary>
            [MarshalAsAttribute(UnmanagedType.BStr)]
            private String pchHostCss;
            /// <summary>
            /// If not NULL, this particular string specifies XML namespaces to be used by Dynamic HTML.
            /// This allows an application to preregister custom-tag behavior library factories.
            /// </summary>
            [MarshalAsAttribute(UnmanagedType.BStr)]
            private String pchHostNS;
        }

        /// <summary>
        /// Method order defines the vtable slots. Adding, removing or reordering a method shifts
        /// every later slot. PreserveSig hands the HRESULT back to the caller instead of throwing.
        /// </summary>
        [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
        Guid("bd3f23c0-d43e-11cf-893b-00aa00bdce1a")]
        public interface IDocHostUIHandler
        {
            // Display a context menu.
            [PreserveSig]
            [return: MarshalAs(UnmanagedType.I4)]
            HRESULT ShowContextMenu(
                [In, MarshalAs(UnmanagedType.U4)] UInt32 dwID,
                [In] ref IntPtr ppt,
                [In, MarshalAs(UnmanagedType.IUnknown)] object pcmdtReserved,
                [In, MarshalAs(UnmanagedType.IDispatch)] object pdispReserved);

            // Get host UI information.
            [PreserveSig]
            [return: MarshalAs(UnmanagedType.I4)]
            HRESULT GetHostInfo(ref DOCHOSTUIINFO pInfo);

            // Shows the UI.
            [PreserveSig]
            [return: MarshalAs(UnmanagedType.I4)]
            HRESULT ShowUI(
                [In, MarshalAs(UnmanagedType.U4)] UInt32 dwID,
                [In] IntPtr pActiveObject,
                [In] IntPtr pCommandTarget,
                [In] IntPtr pFrame,
                [In] IntPtr pDoc);

            // Hides the UI.
            [PreserveSig]
            [return: MarshalAs(UnmanagedType.I4)]
            HRESULT HideUI();

            // Notifies of an updated UI state.
            [PreserveSig]
            [return: MarshalAs(UnmanagedType.I4)]
            HRESULT UpdateUI();

            // Enables or disables modeless mode.
            [PreserveSig]
            [return: MarshalAs(UnmanagedType.I4)]
            HRESULT EnableModeless(
                [In] Int32 fEnable);

            // Notifies of an activate/deactivate.
            [PreserveSig]
            [return: MarshalAs(UnmanagedType.I4)]
            HRESULT OnDocWindowActivate(
                [In] Int32 fActivate);

            // Notifies of an frame window activate/deactivate.
            [PreserveSig]
            [return: MarshalAs(UnmanagedType.I4)]
            HRESULT OnFrameWindowActivate(
                [In] Int32 fActivate);

            // Called in case an app needs to resize a border.
            [PreserveSig]
            [return: MarshalAs(UnmanagedType.I4)]
            HRESULT ResizeBorder(
                [In] ref IntPtr prcBorder,
                [In, MarshalAs(UnmanagedType.Interface)] IntPtr pUIWindow,
                [In] Int32 fRameWindow);

            // Should the application handle a virtual translate
            // accelerator.
            [PreserveSig]
            [return: MarshalAs(UnmanagedType.I4)]
            HRESULT TranslateAccelerator(
                [In] ref tagMSG lpmsg,
                [In] ref Guid pguidCmdGroup,
                [In] uint nCmdID);

            /// <summary>
            /// Lets the host supply its own registry key path for browser settings.
            /// </summary>
            [PreserveSig]
            [return: MarshalAs(UnmanagedType.I4)]
            HRESULT GetOptionKeyPath(
                [In, Out] ref String pchKey,
                [In] uint dw);

            // Get the drop target
            [PreserveSig]
            [return: MarshalAs(UnmanagedType.I4)]
            HRESULT GetDropTarget(
                [In] IntPtr pDropTarget,
                [Out] out IntPtr ppDropTarget);

            // Get the external (automation) object.
            [PreserveSig]
            [return: MarshalAs(UnmanagedType.I4)]
            HRESULT GetExternal(
                [In, Out] ref object ppDispatch);

            // Translates the document URL
            [PreserveSig]
            [return: MarshalAs(UnmanagedType.I4)]
            HRESULT TranslateUrl(
                [In] uint dwTranslate,
                [In] ref ushort pchURLIn,
                IntPtr ppchURLOut);

            // Filters the data in the given IDataObject.
            [PreserveSig]
            [return: MarshalAs(UnmanagedType.I4)]
            HRESULT FilterDataObject(
                [In] IntPtr pDO,
                [In, Out] ref IntPtr ppDORet);
        }

        // ICustomDoc from mshtml.idl
        [ComImport, Guid("3050f3f0-98b5-11cf-bb82-00aa00bdce0b"),
          InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface ICustomDoc
        {
            // Set the IDocHostUIHandler for the document.
            [PreserveSig]
            void SetUIHandler(
                [In] IDocHostUIHandler pUIHandler);
        }
    }
}
