using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;

namespace Privifen.Aurora.UIResources.AutomationPeers
{
    /// <summary>
    /// Used for all controls that inherit from ContentControl rather than
    /// passing AutomationIDs to them.
    /// 
    /// </summary>
    public class AutomatableContentControl : ContentControl
    {
        /// <summary>
        /// The empty default lets the State getter call ToString before any value is assigned.
        /// </summary>
        public static readonly DependencyProperty StateProperty = DependencyProperty.Register(
            "State", typeof (string), typeof (AutomatableContentControl), new PropertyMetadata(""));

        public static readonly DependencyProperty LocalizedControlTypeProperty = DependencyProperty.Register(
            "LocalizedControlType", typeof(string), typeof(AutomatableContentControl), new PropertyMetadata(""));

        protected override AutomationPeer OnCreateAutomationPeer()
        {
            // This peer publishes State through the Value pattern.
            return new ContentControlAutomationPeer(this);
        }

        public string State
        {
            get { return GetValue(StateProperty)?.ToString(); }
            set { SetValue(StateProperty, value); }
        }

        public string LocalizedControlType
        {
            get { return (string)GetValue(LocalizedControlTypeProperty); }
            set { SetValue(LocalizedControlTypeProperty, value); }
        }
    }

    /// <summary>
    /// Exposes a content control to automation as a control element whose Value is the owner's
    /// State. Owners that are not AutomatableContentControl report a null Value.
    /// </summary>
    public class ContentControlAutomationPeer : FrameworkElementAutomationPeer, IValueProvider
    {
        private readonly ContentControl _owner;

        /// <summary>
        /// Initializes a new instance of the <see cref="ContentControlAutomationPeer"/> class.
        /// </summary>
        /// <param name="owner">The owner.</param>
        public ContentControlAutomationPeer(ContentControl owner) : base(owner)
        {
            _owner = owner;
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
            return "ContentControl";
        }

        /// <summary>
        /// When overridden in a derived class, is called by <see cref="M:System.Windows.Automation.Peers.AutomationPeer.GetName"/>.
        /// </summary>
        /// <returns>
        /// The string that contains the label.
        /// </returns>
        protected override string GetNameCore()
        {
            // The name is the background brush as text, or null when no background is set.
            return _owner.Background?.ToString();
        }

        /// <summary>
        /// A string containing the human readable name of this element’s control type, to be used for messages to the end user.
        /// </summary>
        /// <returns>
        /// A string containing human readable name of this element’s control type.
        /// </returns>
        protected override string GetLocalizedControlTypeCore()
        {
            var owner = Owner as AutomatableContentControl;
            // Falls back to "content control" when the owner is another ContentControl or leaves
            // LocalizedControlType empty.
            if (owner!=null && !string.IsNullOrEmpty(owner.LocalizedControlType))
            {
                return owner.LocalizedControlType;
            }
            return "content control";
        }

        protected override bool IsControlElementCore()
        {
            // Keeps the element in the automation control view.
            return true;
        }

        public override object GetPattern(PatternInterface patternInterface)
        {
            // Returning itself for Value is what lets testing tools read State.
            if (patternInterface == PatternInterface.Value)
            {
                return this;
            }

            return base.GetPattern(patternInterface);
        }

        public void SetValue(string value)
        {
        }

        public string Value
        {
            // Read from the owner each time it is requested.
            get { return (Owner as AutomatableContentControl)?.State; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }
    }
}
