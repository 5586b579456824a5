/*
 * Collects the mail files found under one directory, searching subfolders too when asked. A
 * DirectoryEnumerator walks the folder; its step event drives this action's progress and
 * cancellation, and its errors are shown to the user. After the walk, only files whose extension
 * maps to a mail format are kept in Result.
 */
using System;

namespace Zaltenor.MV.Actions
{
    using System.Collections.Generic;
    using Zaltenor.Mail;
    using Zaltenor.Toys;
    using Localizer = Zaltenor.MV.Localizer;

    internal class ActionEnumFiles : Action
    {
        private List<string> _files;
        private DirectoryEnumerator _enumerator = new DirectoryEnumerator();

        private bool _withPST = true;

        public ActionEnumFiles(string directory, bool recursive)
            :
            base(Localizer.Action_EnumFiles_Name, Localizer.Action_EnumFiles_Description)
        {
            this.CanBeCanceled = true;
            _enumerator.RootFolder = directory;
            _enumerator.FoldersWithSubfolders = recursive;
        }

        /// <summary>
        /// Null until DoWork has finished enumerating; after that it holds only the files whose
        /// extension maps to a mail format.
        /// </summary>
        public List<string> Result
        {
            get
            {
                return _files;
            }
        }

        public bool EnumeratePST
        {
            get
            {
                return _withPST;
            }
            set
            {
                _withPST = value;
            }
        }

        protected override void DoWork()
        {
            _enumerator.EnumerateStep += new EventHandler<DirectoryEnumerateEventArgs>(_Enumerator_EnumerateStep);
            _enumerator.ExceptionHappened += new EventHandler<ExceptionEventArgs>(_Enumerator_ExceptionHappened);
            try
            {
                _enumerator.Enumerate();
                _files = new List<string>();
                foreach (string file in _enumerator.Files)
                {
                    if (Helper.GetFileTypeByExtension(file) != MailFileFormat.NONE)
                    {
                        _files.Add(file);
                    }
                }
            }
            finally
            {
                // Removing with new delegate instances works because delegates to the same method
                // on the same object compare equal. Doing it in finally keeps handlers from piling
                // up if the action runs again.
                _enumerator.EnumerateStep -= new EventHandler<DirectoryEnumerateEventArgs>(_Enumerator_EnumerateStep);
                _enumerator.ExceptionHappened -= new EventHandler<ExceptionEventArgs>(_Enumerator_ExceptionHappened);
            }
        }

        private void _Enumerator_ExceptionHappened(object sender, ExceptionEventArgs e)
        {
            NotifyBox.ShowError(e.Exception.Message);
        }

        private void _Enumerator_EnumerateStep(object sender, DirectoryEnumerateEventArgs e)
        {
            // When ReportProgressIfNeeded returns false, Cancel is set and the enumerator stops.
            e.Cancel = !ReportProgressIfNeeded();
        }
    }
}
