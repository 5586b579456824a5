/*
 * Protector reporting a permanent license: type Permanent, -1 days left and the serial text
 * "Registered". Activation and computer-key members keep the base defaults.
 */
namespace MessageViewer.License {
  using MessageViewer.Helpers;
  using MessageViewer;

  public class PermanentLicProtector : BaseLicProtector {
    public PermanentLicProtector() {
    }

    public override LicType License() {
      return LicType.Permanent;
    }

    public override int DaysLeft() {
      return -1;
    }

    
    public override string SerialKey() {
    return "Registered";
    }
  }
}
