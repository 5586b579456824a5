using System.Windows.Forms;
using Zaltenor.MessageViewer.License;
using Zaltenor.Toys;

namespace Zaltenor.MV.Actions
{
    /// <summary>
    /// Runs the licence check (LicManager and its protector) and tells the state it found: the
    /// serial key when licensed, the days left of an evaluation, otherwise the expiry notice. The
    /// program goes on in that state: without a licence Buy Now stays visible and an export keeps
    /// the free version's cap (Restrictions).
    /// </summary>
    public class ActionCheckLicense : Action
    {
        public ActionCheckLicense()
            : base(Localizer.Form_About_License)
        {
            this.Image = Zaltenor.MV.Properties.Resources.DefaultActionIcon;
        }

        protected override void DoWork()
        {
            LicType license = LicManager.License;
            string text;
            if (license == LicType.Permanent)
                text = Localizer.Form_About_License + ": " + LicManager.SerialKey;
            else if (license == LicType.Evaluation)
                text = Localizer.Form_About_LicTrial + " " + LicManager.DaysLeft;
            else
                text = string.Format(Zaltenor.LP.Localizer.LP_Form_Evaluation_Message2_1, Application.ProductName);

            Tracer.TraceLine(text);
            if (Context.ConsoleMode)
                System.Console.WriteLine(text);
            this.Progress.Text = text;
            this.ReportProgress();
        }
    }
}
