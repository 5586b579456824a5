/*
 * Carries an enumeratable view and a chosen type to event handlers as read-only values, both fixed
 * by the constructor.
 */
using System;

namespace Zaltenor.MV.Interfaces
{
    class ChosenEventArgs : EventArgs
    {
        private IEnumeratableView _view;
        private ChosenType _type;
        public ChosenEventArgs(IEnumeratableView view, ChosenType type)
        {
            _view = view;
            _type = type;
        }

        public IEnumeratableView View
        {
            get { return _view; }
        }

        public ChosenType ChosenType
        {
            get { return _type; }
        }
    }
}
