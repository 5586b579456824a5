using Zaltenor.MessageViewer.License;
using Zaltenor.Toys;

namespace Zaltenor.MV.Actions
{
    /// <summary>
    /// Opens the registration dialog (activate a key, release, proxy setup) and checks the licence
    /// again when it closes.
    /// </summary>
    public class ActionRegistration : Action
    {
        public ActionRegistration()
            : base(Localizer.BarItemLoc_Registration)
        {
            this.Image = Zaltenor.MV.Properties.Resources.DefaultActionIcon;
        }

        protected override void DoWork()
        {
            LicManager.Activate();
        }
    }
}
