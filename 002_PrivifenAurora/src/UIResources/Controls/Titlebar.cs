using System;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Privifen.Aurora.Framework;
using System.Collections.ObjectModel;

namespace Privifen.Aurora.UIResources.Controls
{
    /// <summary>
    /// Class for custom windows titlebar.
    /// </summary>
    public class Titlebar : Control
    {
        private Button PART_Minimize;

        private Button PART_Maximize;

        private Button PART_Close;
        
        private MenuButton PART_MainMenu;

        private DataTemplate maximizeIcon;
        private DataTemplate restoreIcon;

        private Grid PART_TitleBar;

        public static readonly DependencyProperty MaxNormalIconProperty = DependencyProperty.Register(
                                                                "MaxNormalIcon",
                                                                typeof(DataTemplate),
                                                                typeof(Titlebar),
                                                                new PropertyMetadata());

        public static readonly DependencyProperty DropDownMenuProperty = DependencyProperty.Register(
                                                                "DropDownMenu",
                                                                typeof(ContextMenu),
                                                                typeof(Titlebar),
                                                                new PropertyMetadata());

        public static readonly DependencyProperty MainMenuContentProperty = DependencyProperty.Register
            ("MainMenuContent",
            typeof(object),
            typeof(Titlebar),
            new PropertyMetadata());

        public static readonly DependencyProperty StateIconProperty = DependencyProperty.Register
            ("StateIcon",
            typeof(ImageSource),
            typeof(Titlebar),
            new PropertyMetadata());

        public static readonly DependencyProperty StateIconVisibilityProperty = DependencyProperty.Register
            ("StateIconVisibility",
            typeof(Visibility),
            typeof(Titlebar),
            new PropertyMetadata(Visibility.Collapsed));

        public static readonly DependencyProperty LogoProperty = DependencyProperty.Register
            ("Logo",
            typeof(ImageSource),
            typeof(Titlebar),
            new PropertyMetadata());

        public static readonly DependencyProperty ApplicationDescriptionProperty = DependencyProperty.Register
            ("ApplicationDescription",
            typeof(string),
            typeof(Titlebar),
            new PropertyMetadata());

        public static readonly DependencyProperty ApplicationNameProperty = DependencyProperty.Register
            ("ApplicationName",
            typeof(string),
            typeof(Titlebar),
            new PropertyMetadata());

        public static readonly DependencyProperty WorkspaceTitleProperty = DependencyProperty.Register
            ("WorkspaceTitle",
            typeof(string),
            typeof(Titlebar),
            new PropertyMetadata());

        /// <summary>
        /// Event for close button.
        /// </summary>
        public event RoutedEventHandler OnClose;

        /// <summary>
        /// Event for minimize button.
        /// </summary>
        public event RoutedEventHandler OnMinimize;

        /// <summary>
        /// Event for maximize button.
        /// </summary>
        public event RoutedEventHandler OnMaximize;

        public event RoutedEventHandler OnMainMenuChecked;

        /// <summary>
        /// Collection of tabs on the titlebar.
        /// </summary>
        public ObservableCollection<RadioButton> Tabs { get; set; }

        /// <summary>
        /// Drop down menu for the titlebar
        /// </summary>
        public ContextMenu DropDownMenu
        {
            get { return (ContextMenu)GetValue(DropDownMenuProperty); }
            set { SetValue(DropDownMenuProperty, value); }
        }

        /// <summary>
        /// Content for the main menu
        /// </summary>
        public object MainMenuContent
        {
            get { return GetValue(MainMenuContentProperty); }
            set { SetValue(MainMenuContentProperty, value); }
        }

        /// <summary>
        /// Icon that is presented when the window is in max or normal dependent on state.
        /// </summary>
        public DataTemplate MaxNormalIcon
        {
            get { return (DataTemplate)GetValue(MaxNormalIconProperty); }
            set { SetValue(MaxNormalIconProperty, value); }
        }

        /// <summary>
        /// Image SOurce for the logo.
        /// </summary>
        public ImageSource Logo
        {
            get { return (ImageSource)GetValue(LogoProperty); }
            set { SetValue(LogoProperty, value); }
        }

        /// <summary>
        /// Image Source for the state
        /// </summary>
        public ImageSource StateIcon
        {
            get { return (ImageSource)GetValue(StateIconProperty); }
            set { SetValue(StateIconProperty, value); }
        }

        /// <summary>
        /// Visibility of the State Icon
        /// </summary>
        public Visibility StateIconVisibility
        {
            get { return (Visibility)GetValue(StateIconVisibilityProperty); }
            set { SetValue(StateIconVisibilityProperty, value); }
        }

        /// <summary>
        /// Application Description.
        /// </summary>
        public string ApplicationDescription
        {
            // GetValue returns null when the property was never set, so the getter then
            // returns null unless a string has been assigned or bound.
            get { return (string)GetValue(ApplicationDescriptionProperty); }
            set { SetValue(ApplicationDescriptionProperty, value); }
        }

        /// <summary>
        /// Application Name.
        /// </summary>
        public string ApplicationName
        {
            // Same as ApplicationDescription: reading this before a value is set returns
            // null.
            get { return (string)GetValue(ApplicationNameProperty); }
            set { SetValue(ApplicationNameProperty, value); }
        }

        /// <summary>
        /// Workspace Name.
        /// </summary>
        public string WorkspaceTitle
        {
            // Same as ApplicationDescription: reading this before a value is set returns
            // null.
            get { return (string)GetValue(WorkspaceTitleProperty); }
            set { SetValue(WorkspaceTitleProperty, value); }
        }

        /// <summary>
        /// Static Constructor of the Titlebar class.
        /// </summary>
        static Titlebar()
        {
            // Points the default style lookup at this type, so the template carrying the PART_
            // elements comes from the theme dictionary.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(Titlebar), new FrameworkPropertyMetadata(typeof(Titlebar)));
        }

        /// <summary>
        /// Default Constructor for the titlebar
        /// </summary>
        public Titlebar()
        {
            //Find the proper resource of the icons.           
            restoreIcon = (DataTemplate)(TryFindResource(new ComponentResourceKey(typeof(Titlebar), "RestoreIcon")));
            // TryFindResource returns null when the key is not found, so either icon may be null
            // and MaxNormalIcon then shows nothing.
            maximizeIcon = (DataTemplate)(TryFindResource(new ComponentResourceKey(typeof(Titlebar), "MaximizeIcon")));

            // The window does not exist until the control is loaded, so the initial icon can only
            // be chosen here.
            Loaded += (sender, e) => SetMaxNormalIcon();

            //Handle mouse events.
            MouseDoubleClick += (sender, e) => OnMaximizeClick(sender, e);

            // Tabs must be created before the handler is attached, and handlers see only later
            // additions; tabs assigned by replacing the collection keep no handler.
            Tabs = new ObservableCollection<RadioButton>();
            Tabs.CollectionChanged += Tabs_CollectionChanged;
        }

        /// <summary>
        /// Sets the appropriate icon for minimize and maximize
        /// </summary>
        public void SetMaxNormalIcon()
        {
            // Returns null if the control is not hosted in a window; that case falls through to
            // the maximize icon.
            var window = Window.GetWindow(this);

            if (window != null && window.WindowState == WindowState.Maximized)
            {
                MaxNormalIcon = restoreIcon;
            }
            else
            {
                MaxNormalIcon = maximizeIcon;
            }
        }

        /// <summary>
        /// Applies the template of the titlebar.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Every PART_ below is required; a missing one throws so that a broken template fails
            // at load instead of leaving a dead button.
            PART_Minimize = (Button)this.Template.FindName("PART_Minimize", this);

            if (this.PART_Minimize == null)
            {
                throw new NullReferenceException("PART Minimize was not found in the Template. Check Generic.xaml");
            }

            PART_Maximize = (Button)this.Template.FindName("PART_Maximize", this);

            if (this.PART_Maximize == null)
            {
                throw new NullReferenceException("PART Maximize was not found in the Template. Check Generic.xaml");
            }

            PART_Close = (Button)this.Template.FindName("PART_Close", this);

            if (this.PART_Close == null)
            {
                throw new NullReferenceException("PART Close was not found in the Template. Check Generic.xaml");
            }

            PART_MainMenu = (MenuButton)this.Template.FindName("PART_MainMenu", this);

            if (this.PART_MainMenu == null)
            {
                throw new NullReferenceException("PART Main Menu was not found in the Template. Check Generic.xaml");
            }

            PART_TitleBar = (Grid)this.Template.FindName("PART_TitleBar", this);

            if (this.PART_TitleBar == null)
            {
                throw new NullReferenceException("PART Title Bar was not found in the Template. Check Generic.xaml");
            }

            // Handlers are attached on each template application; a reapplied template with the
            // same elements would raise each event twice.
            PART_Minimize.Click += PART_Minimize_Click;
            PART_Maximize.Click += PART_Maximize_Click;
            PART_Close.Click += PART_Close_Click;
            PART_MainMenu.Checked += PART_MainMenu_Checked;
            // Dragging starts on a press inside the title bar grid, while a double click anywhere
            // on the control goes to the maximize path.
            PART_TitleBar.MouseLeftButtonDown += PART_TitleBar_MouseLeftButtonDown;
        }

        /// <summary>
        /// Close Button Click Event.
        /// </summary>
        /// <param name="sender">Close Button.</param>
        /// <param name="e">Click Event.</param>
        private void PART_Close_Click(object sender, RoutedEventArgs e)
        {
            if (OnClose != null)
            {
                OnClose(sender, e);
            }
        }

        /// <summary>
        /// Maximize Button Click Event.
        /// </summary>
        /// <param name="sender">Maximize Button.</param>
        /// <param name="e">Click Event.</param>
        private void PART_Maximize_Click(object sender, RoutedEventArgs e)
        {
            OnMaximizeClick(sender, e);
        }

        /// <summary>
        /// Minimize Button Click Event.
        /// </summary>
        /// <param name="sender">Minimize Button</param>
        /// <param name="e">Click Event.</param>
        private void PART_Minimize_Click(object sender, RoutedEventArgs e)
        {
            if (OnMinimize != null)
            {
                OnMinimize(sender, e);
            }
        }

        /// <summary>
        /// Event for Main Menu showing checked.
        /// </summary>
        /// <param name="sender">Main Menu</param>
        /// <param name="e">Click Event.</param>
        private void PART_MainMenu_Checked(object sender, RoutedEventArgs e)
        {
            if (OnMainMenuChecked != null)
            {
                OnMainMenuChecked(sender, e);
            }
        }

        /// <summary>
        /// Event for Tabs when the collection
        /// </summary>
        /// <param name="sender">Tabs.</param>
        /// <param name="e">NotifyCollectionChangedEventArgs.</param>
        private void Tabs_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only added items are handled; removed tabs keep their group name.
            if (e.NewItems != null)
            {
                foreach (RadioButton tabButton in e.NewItems.OfType<RadioButton>())
                {
                    // A shared group name makes the tabs mutually exclusive, so checking one tab
                    // unchecks the others.
                    tabButton.GroupName = "titlebarTabGroup";
                }
            }
        }

        private void PART_TitleBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove requires the left button to be down, which this handler guarantees;
            // GetWindow returning null would throw here.
            Window.GetWindow(this).DragMove();
        }

        /// <summary>
        /// The icon is refreshed after subscribers run, so it reflects the state they have just
        /// set; with no subscriber the state stays as it was and the icon is unchanged.
        /// </summary>
        private void OnMaximizeClick(object sender, RoutedEventArgs e)
        {            
            if (OnMaximize != null)
            {
                OnMaximize(sender, e);
            }

            SetMaxNormalIcon();
        }
    }
}
