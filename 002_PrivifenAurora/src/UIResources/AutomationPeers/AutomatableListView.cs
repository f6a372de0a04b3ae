using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace Privifen.Aurora.UIResources.AutomationPeers
{
	/// <summary>
	/// Generic list box used to display any collection.
	/// </summary>
	public class AutomatableListView : ListView
	{
		protected override AutomationPeer OnCreateAutomationPeer()
		{
			// No text block names are passed, so this peer adds no extra children.
			return new CustomTextListBoxItemAutomationPeer(this);
		}
	}
}
