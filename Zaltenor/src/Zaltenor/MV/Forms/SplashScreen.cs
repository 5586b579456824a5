/*
 * Keeps one splash form in a static field so it can be shown and hidden from static calls. ShowIt
 * creates the form on first use and shows it, and HideIt closes it and clears the field, so the
 * next ShowIt builds a new form.
 */
namespace Zaltenor.MV.Forms {
  using System.Windows.Forms;
  using System.Security.Cryptography;
using System.ComponentModel;

  internal partial class SplashScreen : System.Windows.Forms.Form {
    #region Fields

    private static SplashScreen _self;
    #endregion

    #region Construction
    private SplashScreen() {
      //
      // Required for Windows Form Designer support
      //
      InitializeComponent();
    }
    #endregion

    #region Public

    /// <summary>
    /// Refresh forces an immediate repaint so the image appears before startup work continues; any
    /// failure drops the instance.
    /// </summary>
    public static void ShowIt() {
      try {
        if (_self == null) {
          _self = new SplashScreen();
        }

        Cursor.Current = Cursors.AppStarting;
        _self.Show();
        _self.Refresh();
      } catch {
        _self = null;
      }
    }

    /// <summary>
    /// The finally block clears _self even if Close throws.
    /// </summary>
    public static void HideIt() {
      try {
        if (_self != null) {
          _self.Close();
          Cursor.Current = Cursors.Arrow;
          Toys.Context.Yield();
        }
      } finally {
        _self = null;
      }
    }
    #endregion

    #region Protected

    protected override void Dispose( bool disposing ) {
      if( disposing ) {
        if (components != null) {
          components.Dispose();
        }
      }

      base.Dispose( disposing );
    }
    #endregion
  }
}
