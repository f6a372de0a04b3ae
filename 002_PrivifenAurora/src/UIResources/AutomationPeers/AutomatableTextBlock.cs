using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace Privifen.Aurora.UIResources.AutomationPeers
{
	/// <summary>
	/// This control is a simple text block that is always exposed as a control element to automation.
	/// </summary>
	public class AutomatableTextBlock : TextBlock
	{
		protected override AutomationPeer OnCreateAutomationPeer()
		{
			// The custom peer keeps this text block in the automation control view.
			return new AlwaysVisibleTextBlockAutomationPeer(this);
		}
	}
}
