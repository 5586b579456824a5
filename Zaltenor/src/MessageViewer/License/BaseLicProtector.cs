/*
 * Base for license protectors. Subclasses must report the license type, days left and serial key.
 * The computer-key, init and activation hooks default to empty strings or success, so a subclass
 * overrides only what it supports. Disposal runs the overridable Dispose(bool) at most once.
 */
using MessageViewer.Helpers;
using System;

namespace MessageViewer.License {

  using System;

  public abstract class BaseLicProtector : IDisposable {

    private bool _Disposed;

    public abstract LicType License();

    public abstract int DaysLeft();

    public abstract string SerialKey();

    protected BaseLicProtector() {
    }

    public virtual string PcId() {
      return string.Empty;
    }

    public virtual string PcKey() {
      return string.Empty;
    }

    public virtual bool Init() {
      return true;
    }

    public virtual bool Activate(string key) {
      return true;
    }

    public virtual bool Activate(string key, string pckey) {
      return true;
    }

    public virtual bool Deactivate() {
      return true;
    }

    public void Dispose() {
      doDispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Runs the subclass cleanup only on the first call. The flag is set even when that cleanup
    /// throws, and the exception is swallowed.
    /// </summary>
    private void doDispose(bool disposing) {
      if (_Disposed) {
        return;
      }
      try {
        Dispose(disposing);
      } catch (Exception ) {
      }
      _Disposed = true;
    }

    protected virtual void Dispose(bool disposing) {
    }
  }
}
