/*
 * Turns a ToggleButton into a drop-down button. Its checked state is bound to the assigned
 * ContextMenu's IsOpen. A click opens that menu at the MenuPlacement offset from the button. When
 * the button loads, a placement still at (0,0) is moved to just below the button.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Controls.Primitives;


using Privifen.Aurora.UIResources;

namespace Privifen.Aurora.UIResources.Controls
{
    /// <summary>
    /// MenuButton
    /// </summary>
    public class MenuButton : ToggleButton 
    {
        #region Dependency Properties
        /// <summary>
        /// Context Menu type object to hold the drop down data ie Ok/Cancel/Events etc
        /// </summary>
        public static readonly DependencyProperty DropDownProperty = DependencyProperty.Register(
            "DropDown", typeof(ContextMenu), typeof(MenuButton), new UIPropertyMetadata(null));

        /// <summary>
        /// The position to show the drop down
        /// </summary>
        public static readonly DependencyProperty MenuPlacementProperty = DependencyProperty.Register(
            "MenuPlacement", typeof(Point), typeof(MenuButton), new UIPropertyMetadata(new Point(0,0)));
        #endregion Dependency Properties

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public MenuButton()
            : base()
        {
            // The binding reads DropDown.IsOpen from this button itself, so the checked look
            // follows the menu's open state, including when the menu closes on its own.
            var binding = new Binding("DropDown.IsOpen");
            binding.Source = this;
            SetBinding(MenuButton.IsCheckedProperty, binding);
            this.Loaded+=new RoutedEventHandler(MenuButton_Loaded);
        }

        /// <summary>
        /// Sets the drop down location
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuButton_Loaded(object sender, RoutedEventArgs e)
        {
            // A placement still at (0,0), whether default or set explicitly, becomes (0, button
            // height), using ActualHeight when Height is unset (NaN). For example, an auto-sized
            // button 24 pixels tall opens its menu at (0,24).
            Point point = new Point(0,0);
            if (MenuPlacement == point) 
            {
                point.Y += double.IsNaN(this.Height) ? this.ActualHeight : this.Height;
                MenuPlacement = point;
            }
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Overrides ToggleButton's click handling without calling the base, so the button never
        /// toggles itself. It only opens a closed menu; a click while the menu is open does nothing
        /// here.
        /// </summary>
        protected override void OnClick()
        {
            if (DropDown != null && DropDown.IsOpen == false) {
                DropDown.PlacementTarget = this;
                // Relative placement measures the offsets from the button's top-left corner.
                DropDown.Placement = PlacementMode.Relative;
                DropDown.HorizontalOffset = MenuPlacement.X;
                DropDown.VerticalOffset = MenuPlacement.Y;
                DropDown.IsOpen = true;
            }
        }
        #endregion Methods

        #region Properties
        /// <summary>
        /// access the drop down
        /// </summary>
        public ContextMenu DropDown
        {
                get {  return (ContextMenu)GetValue(DropDownProperty);  }
                set { SetValue(DropDownProperty, value);  }
        }
        /// <summary>
        /// access the menu placement
        /// </summary>
         public Point MenuPlacement
        {
                get {  return (Point)GetValue(MenuPlacementProperty);  }
                set { SetValue(MenuPlacementProperty, value);  }
        }
        #endregion Properties
    }
}
