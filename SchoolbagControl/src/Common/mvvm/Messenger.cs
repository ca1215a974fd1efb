using System;
using System.Collections.Generic;

namespace SchoolbagControl.Common.mvvm
{
    /// <summary>
    /// 消息中介: holds what each recipient registered.
    /// </summary>
    public interface IMessenger
    {
        void Unregister(object recipient);
    }

    public class Messenger : IMessenger
    {
        private static readonly object CreationLock = new object();
        private static Messenger _defaultInstance;

        private readonly Dictionary<object, List<Delegate>> _recipients = new Dictionary<object, List<Delegate>>();

        /// <summary>
        /// The messenger shared by the whole program, made on first use.
        /// </summary>
        public static Messenger Default
        {
            get
            {
                lock (CreationLock)
                {
                    if (_defaultInstance == null)
                    {
                        _defaultInstance = new Messenger();
                    }
                    return _defaultInstance;
                }
            }
        }

        /// <summary>
        /// Drops everything the recipient registered.
        /// </summary>
        public void Unregister(object recipient)
        {
            if (recipient == null)
            {
                return;
            }
            lock (_recipients)
            {
                _recipients.Remove(recipient);
            }
        }
    }
}
