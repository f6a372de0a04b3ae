namespace Privifen.Aurora.Framework.MVVMHelper
{
    using System;
    using System.Collections.Generic;

    /// <summary>Provides a way for views to comminate with eachother and invoke
    /// methods that needs be triggered</summary>
    public class Mediator
    {
        #region Private Variables

        /// <summary>
        /// Static private variable for the Singleton pattern for the mediator.
        /// </summary>
        private static readonly Mediator instance = new Mediator();

        /// <summary>Dictonary that stores list of methods to be
        /// invoked by the view when required</summary>
        private Dictionary<ViewModelMessages, Dictionary<Guid, Action<object>>> internalList
            = new Dictionary<ViewModelMessages, Dictionary<Guid, Action<object>>>();

        #endregion Private Variables

        #region Initialization

        /// <summary>
        /// Prevents a default instance of the <see cref="Mediator" /> class from being created.
        /// </summary>
        private Mediator()
        {
        }

        /// <summary>
        /// Gets the single instance of the mediator.
        /// </summary>
        public static Mediator Instance
        {
            get
            {
                return instance;
            }
        }

        #endregion Initialization

        #region Public Functions

        /// <summary>
        /// Set the List of Methods to be invoked by the View
        /// </summary>
        /// <param name="message">The type of message.</param>
        /// <param name="callback">The method that will be called when the view is triggered.</param>
        public Guid Register(ViewModelMessages message, Action<object> callback)
        {
            // Each registration gets a fresh key, so the same callback registered twice runs twice
            // and needs two Unregister calls.
            var guid = Guid.NewGuid();
            // The per-message dictionary is created on first registration and never removed, even
            // when it empties.
            if (this.internalList.ContainsKey(message))
            {
                this.internalList[message].Add(guid, callback);
            }
            else
            {
                this.internalList.Add(message, new Dictionary<Guid, Action<object>>() { { guid, callback } });
            }

            return guid;
        }

        /// <summary>
        /// Unsubscribe a method that was registered, this happens when
        /// a methods in a ViewModel no longer needs to receive an update
        /// from the view.
        /// </summary>
        /// <param name="guid">The guid.</param>
        public void Unregister(Guid guid)
        {
            // The key is searched under every message because the caller holds only the guid; an
            // unknown guid is ignored.
            foreach (var subscribers in this.internalList)
            {
                var subscriber = subscribers.Value;
                if (subscriber.ContainsKey(guid))
                {
                    subscriber.Remove(guid);
                }
            }
        }

        /// <summary>Method that will be triggered when a view decides
        /// that it needs to invoke all the required methods to send
        /// an update to the ViewModel</summary>
        /// <param name="message">Type of message to used by the mediator.</param>
        /// <param name="args">Parameters to be used for the Action to be invoked.</param>
        public void Notify(ViewModelMessages message, Object args)
        {
            // Notifying a message with no subscribers does nothing.
            if (this.internalList.ContainsKey(message))
            {
                // The callbacks are copied first, so a callback may register or unregister
                // during this loop.
                foreach (var action in new List<Action<object>>(this.internalList[message].Values))
                {
                    // Callbacks run synchronously on the caller's thread, and an exception from
                    // one stops the rest.
                    action.Invoke(args);
                }
            }
        }

        #endregion Public Functions
    }
}
