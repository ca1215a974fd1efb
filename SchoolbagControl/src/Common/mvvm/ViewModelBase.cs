using System.Windows;

namespace SchoolbagControl.Common.mvvm
{
    internal class ViewModelBase : NotificationObject
    {
        private IMessenger _messengerInstance;

        /// <summary>
        /// Falls back to the shared Messenger.Default when no messenger was given. The
        /// parameterless constructor passes null, so it always gets the shared one.
        /// </summary>
        protected IMessenger MessengerInstance
        {
            get { return _messengerInstance ?? Messenger.Default; }
            set { _messengerInstance = value; }
        }

        /// <summary>
        /// Initializes a new instance of the ViewModelBase class.
        /// </summary>
        public ViewModelBase(IMessenger messenger)
        {
            MessengerInstance = messenger;
        }

        /// <summary>
        /// Initializes a new instance of the ViewModelBase class.
        /// </summary>
        public ViewModelBase()
            : this(null)
        {
        }


        /// <summary>
        /// Called when this object is no longer needed.
        /// </summary>
        public virtual void Cleanup()
        {
            // Unregisters from whichever messenger the getter returns now. Registration must have
            // used that same instance.
            MessengerInstance.Unregister(this);
        }
    }
}
