using Privifen.Aurora.Framework.MVVMHelper.Behaviors.CommandArgs;
using Privifen.Aurora.Framework.MVVMHelper.Commands;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Privifen.Aurora.UIResources.Controls.ObservableListBox
{
    public partial class FileListBoxItem : RemovableListBoxItem
    {
        private RelayCommand<MouseButtonCommandArgs> mouseDoubleClickCommand;
        private RelayCommand<MouseButtonCommandArgs> previewMouseLeftButtonDownCommand;

        public static readonly DependencyProperty IsValidProperty =
           DependencyProperty.Register(
            "IsValid",
            typeof(bool),
            typeof(FileListBoxItem),
             new PropertyMetadata(true));

        /// <summary>
        /// Constructor.
        /// </summary>
        public FileListBoxItem()
        {
            InitializeComponent();

            // Default commands are set before any binding can replace them; a caller may overwrite
            // either property later.
            MouseDoubleClick = global::Privifen.Aurora.Framework.MVVMHelper.Commands.DSCommands.DoubleClick;
            PreviewMouseLeftButtonDown = global::Privifen.Aurora.Framework.MVVMHelper.Commands.DSCommands.PreviewMouseLeftButtonDown;
        }


        /// <summary>
        /// Gets the command associated with a double click of this item.
        /// </summary>
        public ICommand MouseDoubleClickCommand
        {
            get
            {
                // Created once and cached, so bindings always receive the same command instance.
                if (mouseDoubleClickCommand == null)
                {
                    mouseDoubleClickCommand = new RelayCommand<MouseButtonCommandArgs>((MouseButtonCommandArgs param) =>
                    {
                        Item_MouseDoubleClick(param);
                    });
                }

                return mouseDoubleClickCommand;
            }
        }

        /// <summary>
        /// Gets the command associated with a click of this item.
        /// </summary>
        public ICommand PreviewMouseLeftButtonDownCommand
        {
            get
            {
                if (previewMouseLeftButtonDownCommand == null)
                {
                    previewMouseLeftButtonDownCommand = new RelayCommand<MouseButtonCommandArgs>((MouseButtonCommandArgs param) =>
                    {
                        Item_PreviewMouseLeftButtonDownCommand(param);
                    });
                }

                return previewMouseLeftButtonDownCommand;
            }
        }

        /// <summary>
        /// Forwards to the settable command, so the behavior follows whatever was last assigned to
        /// MouseDoubleClick; a null command does nothing.
        /// </summary>
        private void Item_MouseDoubleClick(MouseButtonCommandArgs mouseButtonCommandArgs)
        {
            if (this.MouseDoubleClick != null)
            {
                this.MouseDoubleClick.Execute(mouseButtonCommandArgs);
            }
        }

        /// <summary>
        /// Forwards to PreviewMouseLeftButtonDown when it is set; a null command does nothing.
        /// </summary>
        private void Item_PreviewMouseLeftButtonDownCommand(MouseButtonCommandArgs mouseButtonCommandArgs)
        {
            if (this.PreviewMouseLeftButtonDown != null)
            {
                this.PreviewMouseLeftButtonDown.Execute(mouseButtonCommandArgs);
            }
        }

        /// Gets or sets the mouse double click command.
        public ICommand MouseDoubleClick { get; set; }

        /// Gets or sets the preview mouse left button down command.
        public ICommand PreviewMouseLeftButtonDown { get; set; }

        /// <summary>
        /// Contains the file passed to the FileName, Extension, and FileToImage converters;
        /// </summary>
        public object File { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the file is a valid reference within the package.
        /// </summary>
        public bool IsValid
        {
            get { return (bool)this.GetValue(IsValidProperty); }
            set { this.SetValue(IsValidProperty, value); }
        }


        /// <summary>
        /// Method for Remove_Click
        /// </summary>
        /// <param name="sender">Remove Button</param>
        /// <param name="e">RoutedEventArgs</param>
        private void remove_Click(object sender, RoutedEventArgs e)
        {
            this.Remove();
        }

        /// <summary>
        /// Method for Remove_MouseEnter
        /// </summary>
        /// <param name="sender">Remove Button</param>
        /// <param name="e">RoutedEventArgs</param>
        private void remove_MouseEnter(object sender, MouseEventArgs e)
        {
            // While the pointer is over the remove button, double clicks are suppressed so that
            // clicking remove fast does not also open the file.
            this.AllowDoubleClick = false;
        }

        /// <summary>
        /// Method for Remove_MouseLeave
        /// </summary>
        /// <param name="sender">Remove Button</param>
        /// <param name="e">RoutedEventArgs</param>
        private void remove_MouseLeave(object sender, MouseEventArgs e)
        {
            // Restores double click once the pointer leaves the remove button.
            this.AllowDoubleClick = true;
        }
    }
}
