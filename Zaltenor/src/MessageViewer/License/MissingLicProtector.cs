/*
 * Protector reporting a missing license: type Missing, -1 days left and the serial text
 * "Evaluation"; other members keep the base defaults.
 */
namespace MessageViewer.License {
  using MessageViewer.Helpers;

  public class MissingLicProtector : BaseLicProtector 
  {
    public MissingLicProtector() {
    }

    public override LicType License() {
      return LicType.Missing;
    }

    public override int DaysLeft() {
      return -1;
    }

    
    public override string SerialKey() {
      return "Evaluation";
    }
  }
}
