using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace Privifen.Aurora.UIResources.AutomationPeers
{
	/// <summary>
	/// This class solves the problem with AutomatableTextBlock because it allows it to always be visible,
	/// regardless of whether the visibility is collapsed or not.
	/// </summary>
	public class AlwaysVisibleTextBlockAutomationPeer : TextBlockAutomationPeer
	{
		public AlwaysVisibleTextBlockAutomationPeer(TextBlock t) : base(t)
		{
		}

		/// <summary>
		/// Returning true puts the text block in the automation control view, whatever the base
		/// peer would decide.
		/// </summary>
		protected override bool IsControlElementCore()
		{
			return true;
		}
	}
}
