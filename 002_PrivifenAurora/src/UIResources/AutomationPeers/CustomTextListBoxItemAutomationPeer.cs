using System.Collections.Generic;
using System.Linq;
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace Privifen.Aurora.UIResources.AutomationPeers
{
	/// <summary>
	/// Reports its owner as a list item and appends named text blocks from the owner's template as
	/// extra children, after the base children and in the order given.
	/// </summary>
	public class CustomTextListBoxItemAutomationPeer : FrameworkElementAutomationPeer
	{
		private List<string> textBlockNames;

		/// <summary>
		/// Initializes a new instance of the <see cref="CustomTextListBoxItemAutomationPeer"/> class.
		/// </summary>
		/// <param name="owner">The owner.</param>
		public CustomTextListBoxItemAutomationPeer(Control owner, params string[] textBlockNames)
			: base(owner)
		{
			// Copied into a list. Calling with no names gives an empty list and no extra children.
			this.textBlockNames = textBlockNames.ToList();
		}

		/// <summary>
		/// When overridden in a derived class, is called by <see cref="M:System.Windows.Automation.Peers.AutomationPeer.GetClassName"/>
		///             that gets a human readable name that, in addition to <see cref="M:System.Windows.Automation.Peers.AutomationPeer.GetName"/>,
		///             differentiates the control represented by this <see cref="T:System.Windows.Automation.Peers.AutomationPeer"/>.
		/// </summary>
		/// <returns>
		/// The string that contains the name.
		/// </returns>
		protected override string GetClassNameCore()
		{
			return "ListBoxItem";
		}

		/// <summary>
		/// Gets the control type for the element that is associated with the UI Automation peer.
		/// </summary>
		/// <returns>
		/// The <see cref="F:System.Windows.Automation.Peers.AutomationControlType.ListItem"/> enumeration value.
		/// </returns>
		protected override AutomationControlType GetAutomationControlTypeCore()
		{
			return AutomationControlType.ListItem; //return control type for this parent element
		}

		/// <summary>
		/// Gets the collection of peers that are child elements of this automation peer.
		/// </summary>
		/// <returns>
		/// An ordered list of automation peers.
		/// </returns>
		protected override List<AutomationPeer> GetChildrenCore()
		{
			List<AutomationPeer> children = base.GetChildrenCore();
			var control = Owner as Control;
			if (control != null)
			{
				// Get reference to wrapped child elements
				foreach (string name in textBlockNames)
				{
					// A name missing from the template, or naming something other than a
					// TextBlock, is skipped.
					TextBlock textBlock = control.Template.FindName(name, control) as TextBlock;
					if(textBlock != null)
						children.Add(new AlwaysVisibleTextBlockAutomationPeer(textBlock)); // add the FrameworkElement, wrapped in an AutomationPeer, to the collection of child elements to be exposed
				}
			}
			return children;
		}
	}
}
