/*
 * Event data that names one attachment by its index, together with the operation asked for it:
 * run, open with, or save. Both values are fixed when the object is built.
 */
using System;

namespace Zaltenor.MV.Controls
{
    internal class AttachEventArgs : EventArgs
    {
        public enum TypeEvent
        {
            Run,
            OpenWith,
            Save
        }


        private readonly TypeEvent _type;
        private readonly int _index;

        public AttachEventArgs(int index, TypeEvent type)
        {
            this._type = type;
            this._index = index;
        }

        public int Index
        {
            get { return _index; }
        }

        public TypeEvent Type
        {
            get { return _type; }
        }
    }
}
