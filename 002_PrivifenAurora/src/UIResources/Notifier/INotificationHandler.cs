using System;
using System.Windows;

namespace Privifen.Aurora.UIResources.Notifier {
	/// <summary>
	/// Handler used to make an expire messages
	/// </summary>
	public interface INotificationHandler :IDisposable {
		/// <summary>
		/// Gets the notification window parent
		/// </summary>
		Window Owner { get; }

		/// <summary>
		/// Initializes a new message
		/// </summary>
		/// <param name="message">Message to be displayed.</param>
		void AddMessage(ExpireMessageViewModel message);

		/// <summary>
		/// Removes a message that is being processed.
		/// </summary>
		/// <param name="message">Message to be removed.</param>
		void RemoveMessage(ref ExpireMessageViewModel message);
	}
}
