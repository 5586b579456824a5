/*
 * Runs the last startup steps as one action. It hides the splash screen, brings the main form
 * forward and runs the license check. It then starts the updater on a thread-pool thread, so the
 * UI goes on without waiting for it. Finally it picks what the explorer shows first: paths given
 * on the command line are opened through ActionOpenPaths, and otherwise the last folder position
 * is restored.
 */
using System;
using System.Drawing;
using System.IO;
using System.Threading;
using Zaltenor.MV.Forms;
using Zaltenor.Mail;
using Zaltenor.Toys;
using Action = Zaltenor.Toys.Action;

namespace Zaltenor.MV.Actions
{
    public class ActionAppPostStart : Action
    {

        public ActionAppPostStart()
            :
            base(Localizer.ActionAppPostStart_ActionAppPostStart_Application_almost_started___)
        {
            this.Image = Zaltenor.MV.Properties.Resources.DefaultActionIcon;
        }

        protected override void DoWork()
        {
            try
            {
                SplashScreen.HideIt();
                if (null != Context.MainForm)
                {
                    Context.MainForm.Activate();
                }
                new ActionCheckLicense().Run();
                // NotifyBox is set to true only while the updater runs on the pool thread, and set
                // back to false when the run returns.
                ThreadPool.QueueUserWorkItem(new WaitCallback((a)=> {
                    Updater.NoErrors = true;
                    Updater.Run();
                    Updater.NoErrors = false;
                }));
                            
                if (0 < AppContext.CommandLine.CommValueList.Count)
                {
                    MainForm mainForm = Context.MainForm as MainForm;
                    new ActionOpenPaths(AppContext.CommandLine.CommValueList, mainForm.OpenFileFromWindowsHandler){ OpenFromCommandLine= true}.Run();
                }
                else if (!AppContext.Settings.LoadPSTAtStartUp &&
                    Helper.IsMailContainer(AppContext.Settings.ExplorerStartFolder))
                {
                    // Mail containers are not loaded at startup here, so a start folder that
                    // points inside a container is replaced by the directory that holds the
                    // container file. If Parse returns null, the stored value itself is taken as
                    // the file path.
                    MailContainerPath contPath = MailContainerPath.Parse(AppContext.Settings.ExplorerStartFolder);
                    string path = null != contPath ? contPath.FilePath : AppContext.Settings.ExplorerStartFolder;
                    // we can load just a folder not a mail file
                    AppContext.Settings.ExplorerStartFolder = Path.GetDirectoryName(path);
                    AppContext.Viewer.RestoreLastFolderPosition();
                }
                else
                {
                    AppContext.Viewer.RestoreLastFolderPosition(); //refresh 'explorer' start folder
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }
    }
}
