/*
 * Walks a collection of MailLink entries and yields each one as a loaded MailItem. Each mail is
 * loaded on the first read of Current and disposed when the walk moves on, is reset or the
 * enumerator is disposed. Count is taken from the collection when the enumerator is built.
 * GetEnumerator returns this same instance, so a foreach over it shares and advances this one
 * position.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using Zaltenor.Mail;

namespace Zaltenor.MV.Detail
{
    public class MailEnumerator : IEnumerator<Zaltenor.Mail.MailItem>, IMailEnumerator, IDisposable
    {
        /// <summary>
        /// Enumerator of the wrapped collection; Dispose sets it to null.
        /// </summary>
        System.Collections.IEnumerator einfo;
        int count = 0;
        Zaltenor.Mail.MailItem current;

        public MailEnumerator(ICollection<MailLink> items)
        {
            einfo = items.GetEnumerator() ;
            count = items.Count;
        }

        ~MailEnumerator()
        {
            Dispose();
        }

        #region IEnumerator<Mail.MailItem> Members

        public int Count
        {
            get { return count; }
        }
        public Zaltenor.Mail.MailItem Current
        {
            get
            {
                if (einfo.Current == null)
                    return null;

                // Caches the loaded mail so that repeated reads of Current at one position call
                // LoadMail only once; MoveNext and Reset clear the cache.
                if (current == null)
                {
                    current = AppContext.MailManager.LoadMail(einfo.Current as MailLink);
                }
                return current;
            }
        }

        public void Dispose()
        {
            einfo = null;
            count = 0;
            ReleaseCurrent();
        }

        #endregion

        void ReleaseCurrent()
        {
            if (current != null)
            {
                current.Dispose();
                current = null;
            }
        }

        #region IEnumerable<Mail.MailItem> Members

        public IEnumerator<Zaltenor.Mail.MailItem> GetEnumerator()
        {
            // No new enumerator is made: callers get this instance with its current position and
            // its loaded mail.
            return this;
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #region IEnumerator Members

        object IEnumerator.Current
        {
            get { return Current; }
        }

        public bool MoveNext()
        {
            // Disposes the mail loaded for the previous position before advancing, so at most one
            // loaded mail is held at a time.
            this.ReleaseCurrent();

            return einfo.MoveNext();
        }

        public void Reset()
        {
            ReleaseCurrent();
            einfo.Reset();
        }

        #endregion

    }

}
