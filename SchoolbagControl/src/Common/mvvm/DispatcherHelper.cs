using System.Windows.Threading;
using System;

namespace SchoolbagControl.Common.mvvm {


    public static class DispatcherHelper {


        public static Dispatcher UIDispatcher {
            get;
            private set;
        }


        /// <summary>
        /// Runs the action inline when already on the UI thread, otherwise queues it. Initialize
        /// must have run first, or UIDispatcher is null.
        /// </summary>
        public static void CheckBeginInvokeOnUI(Action action)
        {
            if (UIDispatcher.CheckAccess()) {
                action();
            }
            else {
                UIDispatcher.BeginInvoke(action);
            }
        }

        /// <summary>
        /// Executes a function asynchronously on the UI thread.
        /// </summary>
        /// <param name="action">The action that will be executed.</param>
        public static DispatcherOperation RunAsync(Action action) {

            return UIDispatcher.BeginInvoke(action);

        }

        /// <summary>
        /// This method should be called once on the UI thread to ensure that
        /// the DispatcherHelper is properly initialized.
        /// </summary>
        public static void Initialize() {
            // Keeps the first dispatcher while its thread is alive, so a later call from another
            // thread does not replace it.
            if (UIDispatcher != null && UIDispatcher.Thread.IsAlive) {
                return;
            }
            UIDispatcher = Dispatcher.CurrentDispatcher;
        }
    }
}
