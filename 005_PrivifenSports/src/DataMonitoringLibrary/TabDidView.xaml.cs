/*
 * Lets the user pick a DID file, one of its data sources and a query, then shows the query's
 * result rows in a grid, each row a slice of a character buffer that real-time data from the
 * selected port overwrites. A port change detaches from the old port's real-time event, clears the
 * rows and attaches to the new port. Picking a DID loads the definition and selects its first data
 * source. That selection loads the query list and selects its first query, which builds the rows
 * and sizes the buffer to the farthest row end. UpdateData writes text into the buffer and
 * UpdateDidData refreshes each row whose range the write touched, both under didDataLock, while
 * DidItemData holds one row and raises a notice when its text changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Threading;
using System.Data;

using Privifen.Sports.Did;

namespace Privifen.Sports.DataMonitoringLibrary
{
    /// <summary>
    /// Interaction logic for TabDidView.xaml
    /// </summary>
    public partial class TabDidView : UserControl, INotifyPropertyChanged, IMonitorTabPageControl
    {
        /// <summary>
        /// DIDs for selection list
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<FileBindingElement> DIDs { get; set; }
        /// <summary>
        /// Rows of the current query, rebuilt by comboBoxQuery_SelectionChanged and bound to
        /// dataGridDid; each row names a range of DataBuffer.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<DidItemData> DidItems { get; set; }
        /// <summary>
        /// Definition loaded from the chosen file. It is cleared and replaced whenever another file
        /// is picked, and it is null until the first load, so real-time data is ignored until then.
        /// </summary>
        protected DataInterfaceDefinition selectedDid;
        protected PortInfo selectedPort;
        /// <summary>
        /// Guards DataBuffer and DidItems so that real-time writes and the UI's rebuilds, clears
        /// and toggles do not interleave.
        /// </summary>
        private readonly object didDataLock = new object();

        private PropertyChangedEventHandler propertyChanged;
        /// <summary>
        /// The ref parameter lets += store the combined delegate back into the caller's handler
        /// variable, so this view is called on later port changes.
        /// </summary>
        public void SetSelectedPortEvent(ref MonitorWindow.SelectedPortChangeHandler portEvent)
        {
   	        portEvent += new MonitorWindow.SelectedPortChangeHandler(TabDidView_SelectedPortChange);
        }
        public event PropertyChangedEventHandler PropertyChanged
        {
            // Lock-free add: combines the handler with a snapshot and publishes the result with
            // CompareExchange, retrying when another thread replaced the field in between, so no
            // concurrent subscription is lost.
            add { PropertyChangedEventHandler handler = propertyChanged; PropertyChangedEventHandler snapshot; do { snapshot = handler; PropertyChangedEventHandler combined = (PropertyChangedEventHandler)Delegate.Combine(snapshot, value); handler = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref propertyChanged, combined, snapshot); } while (handler != snapshot); }
            // Same retry loop, removing instead of combining.
            remove { PropertyChangedEventHandler handler = propertyChanged; PropertyChangedEventHandler snapshot; do { snapshot = handler; PropertyChangedEventHandler removed = (PropertyChangedEventHandler)Delegate.Remove(snapshot, value); handler = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref propertyChanged, removed, snapshot); } while (handler != snapshot); }
        }

        private void TabDidView_SelectedPortChange(PortInfo selectedPort)
        {
            // Must run while selectedPort still holds the old port, otherwise the old port's
            // real-time event would keep writing into this view.
            ClearPortSetup();

            this.selectedPort = selectedPort;
            // Blanks the current rows before the new port's data arrives; it does nothing when
            // there are no rows.
            buttonClear_Click(null, null);

            SetupPort();

            // Before the tab is first shown the list is still empty and not yet bound; LoadDids
            // fills it and, with nothing selected yet, selects the port's DID itself.
            if (DIDs.Count == 0)
            {
                LoadDids();
            }
            else
            {
                // The list already exists, so only the selection moves to the new port's DID.
                LoadSelectedDid();
            }
        }

        /// <summary>
        /// Selects the port's DID in the combo box, adding an entry when the file is not listed;
        /// with no port or no DID path the selection is cleared. Setting SelectedItem to a
        /// different item raises comboBoxDids_SelectionChanged, which does the loading.
        /// </summary>
        private void LoadSelectedDid()
        {
            if ((selectedPort != null) && (selectedPort.DidPath != null))
            {
                // Both sides of the match are FilePath values of a FileBindingElement built from a
                // path, so the port's path is wrapped the same way before comparing.
                FileBindingElement tmpElement = new FileBindingElement(selectedPort.DidPath.LocalPath);
                var listElements = from FileBindingElement ele in DIDs
                                   where ele.FilePath == tmpElement.FilePath
                                   select ele;

                FileBindingElement didElement = listElements.FirstOrDefault();
                if (didElement == null)
                {
                    didElement = new FileBindingElement(selectedPort.DidPath.LocalPath);
                    ((Collection<FileBindingElement>)comboBoxDids.ItemsSource).Add(didElement);
                }
                comboBoxDids.SelectedItem = didElement;
            }
            else
            {
                comboBoxDids.SelectedItem = null;
            }
        }

        /// <summary>
        /// Files chosen through the open dialog; LoadDids re-adds them after the folder files, so
        /// they survive a rebuild of the list.
        /// </summary>
        protected ObservableCollection<FileBindingElement> browsedDids = new ObservableCollection<FileBindingElement>();

        /// <summary>
        /// When true, incoming spaces are stored as they are; when false they are stored as NUL
        /// characters, and Clear fills with NUL instead of spaces.
        /// </summary>
        public bool ShowSpaces
        {
            get;
            set;
        }

        public bool OnlyShownRows
        {
            get;
            set;
        }

        /// <summary>
        /// Character image of the current query's data, one position per data offset; it is
        /// replaced, not resized, when a query is chosen.
        /// </summary>
        public StringBuilder DataBuffer
        {
            get;
            private set;
        }

        /// <summary>
        /// UpdatedStart and UpdatedEnd bound what UpdateData has written: Start is only ever
        /// lowered to a write's offset and End only raised to a write's end.
        /// </summary>
        public uint UpdatedStart
        {
            get;
            set;
        }
        public uint UpdatedEnd
        {
            get;
            set;
        }
        /// <summary>
        /// Span width: for Start 10 and End 25 it is 15. Being uint, it needs Start not above End.
        /// </summary>
        public uint UpdateLength
        {
            get { return UpdatedEnd - UpdatedStart; }
        }

        /// <summary>
        /// DataContext is the view itself, so the XAML bindings resolve against its properties. Any
        /// exception is shown in a message box and not rethrown.
        /// </summary>
        public TabDidView()
        {
            try
            {
                InitializeComponent();

                DIDs = new ObservableCollection<FileBindingElement>();
                this.DataContext = this;

                ShowSpaces = true;
                OnlyShownRows = false;
                DataBuffer = new StringBuilder();
                // A new DidFolderPath setting rebuilds the DID list through
                // Settings_PropertyChanged.
                Privifen.Sports.DataMonitoringLibrary.Properties.Settings.Default.PropertyChanged += Settings_PropertyChanged;
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Attaches the real-time handler to the selected port's processor and does nothing with no
        /// port; ClearPortSetup is its counterpart.
        /// </summary>
        private void SetupPort()
        {
            try
            {
                if (selectedPort == null)
                {
                    return;
                }
                selectedPort.ErtdProtocolProcessor.EventRealTimeData += ErtdProtocolProcessor_EventRealTimeData;
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }
        private void ClearPortSetup()
        {
            try
            {
                if (selectedPort == null)
                {
                    return;
                }
                selectedPort.ErtdProtocolProcessor.EventRealTimeData -= ErtdProtocolProcessor_EventRealTimeData;
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Rewrites the whole buffer from offset 0, turning NUL into spaces when checked or spaces
        /// into NUL when unchecked. For example, A, B and two NULs become A, B and two spaces.
        /// UpdateData then refreshes every row, since the write covers the whole buffer.
        /// </summary>
        private void buttonSpaces_Checked(object sender, RoutedEventArgs e)
        {
            lock (didDataLock)
            {
                if (buttonSpaces.IsChecked.Value == true)
                {
                    UpdateData(DataBuffer.ToString().Replace(Convert.ToChar(0), ' '), 0);
                }
                else
                {
                    UpdateData(DataBuffer.ToString().Replace(' ', Convert.ToChar(0)), 0);
                }
            }
        }

        private void buttonOnlyShown_Checked(object sender, RoutedEventArgs e)
        {
            bool show = buttonOnlyShown.IsChecked.Value;
        }

        /// <summary>
        /// Also called with null arguments on a port change.
        /// </summary>
        private void buttonClear_Click(object sender, RoutedEventArgs e)
        {
            if ((DidItems == null) || (DidItems.Count == 0))
            {
                return;
            }

            // The whole buffer, which reaches the farthest row end, is cleared. The fill character
            // follows the Spaces toggle, matching how incoming data is shown.
            lock (didDataLock)
            {
                UpdateData(new string(ShowSpaces == true ? ' ' : Convert.ToChar(0), DataBuffer.Length), 0);
            }
        }

        // Port Events
        //------------------------------------------------------------------------------------
        private void ErtdProtocolProcessor_EventRealTimeData(object sender, Privifen.CommLib.ErtdDataArgs ev)
        {
            // Data is dropped until a DID has been loaded.
            if (selectedDid == null)
            {
                return;
            }

            string tmpUpdate;
            // Serializes buffer writes and notifications with the UI thread's buffer and row
            // changes.
            lock (didDataLock)
            {
                if (ShowSpaces == true)
                {
                    tmpUpdate = ev.Data;
                }
                else
                {
                    // With spaces hidden, each space in the update is stored as a NUL.
                    tmpUpdate = ev.Data.Replace(' ', Convert.ToChar(0));
                }
                // The event's offset is used directly as the buffer index of the chunk's first
                // character.
                UpdateData(tmpUpdate, ev.Offset);

                if (propertyChanged != null)
                {
                    // An empty property name tells WPF bindings that every property of the view
                    // may have changed.
                    propertyChanged(this, new PropertyChangedEventArgs(string.Empty));
                }
            }
        }

        /// <summary>
        /// Only the DidFolderPath setting matters here; other setting changes are ignored.
        /// </summary>
        private void Settings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "DidFolderPath")
            {
                LoadDids();
            }
        }

        /// <summary>
        /// Loaded can run more than once; the list is built only while it is still empty.
        /// </summary>
        private void DidView_Loaded(object sender, RoutedEventArgs e)
        {
            // Refresh DID Files if change folder - after event
            if (DIDs.Count == 0)
            {
                LoadDids();
            }
        }

        /// <summary>
        /// Three cases: no added item clears the grid, the Browse entry opens a file dialog, and
        /// any other entry loads that definition. Any failure is reported and clears the selection,
        /// which re-enters this handler with no added item and so clears the grid.
        /// </summary>
        private void comboBoxDids_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // No items were selected (last item was removed)
                if (e.AddedItems.Count == 0)
                {
                    dataGridDid.DataContext = null;

                    return;
                }

                FileBindingElement selectedItem = (FileBindingElement)e.AddedItems[0];

                // Show open file if "Browse" was the selected DID
                if (selectedItem.FilePath == Privifen.Sports.DataMonitoringLibrary.Properties.Settings.Default.ItfBrowseText)
                {
                    // The dialog starts in the DID folder and lists only files with the DID
                    // extension.
                    Microsoft.Win32.OpenFileDialog openDialog = new Microsoft.Win32.OpenFileDialog();
                    openDialog.CheckFileExists = true;
                    openDialog.CheckPathExists = true;
                    openDialog.DefaultExt = Privifen.Sports.DataMonitoringLibrary.Properties.Settings.Default.DidExtension;
                    openDialog.Filter = string.Format("Data Interface Definition (*{0})|*{0}", Privifen.Sports.DataMonitoringLibrary.Properties.Settings.Default.DidExtension);
                    openDialog.InitialDirectory = Privifen.Sports.DataMonitoringLibrary.Properties.Settings.Default.DidFolderPath;
                    openDialog.Multiselect = false;

                    if (openDialog.ShowDialog() == true)
                    {
                        FileBindingElement tmpEle = new FileBindingElement(openDialog.FileName);

                        // Kept in browsedDids as well, so a later LoadDids rebuild keeps it.
                        browsedDids.Add(tmpEle);
                        DIDs.Add(tmpEle);
                        // Selecting it re-enters this handler with the new file, which then takes
                        // the load branch.
                        comboBoxDids.SelectedItem = tmpEle;

                        if ((selectedPort != null) && (tmpEle != null))
                        {
                            // new Uri needs an absolute path; a relative one throws and ends in
                            // the catch below.
                            selectedPort.DidPath = new Uri(tmpEle.FilePath);
                        }
                    }
                    else
                    {
                        // No file was selected
                        if (e.RemovedItems.Count == 0)
                        {
                            // No previous selection
                            comboBoxDids.SelectedItem = null;
                        }
                        else
                        {
                            // Select previously selected Did
                            comboBoxDids.SelectedItem = e.RemovedItems[0];
                            // The reselect above re-enters this handler and loads that file again;
                            // the port's path is set back as well.
                            if (selectedPort != null)
                            {
                                selectedPort.DidPath = new Uri(((FileBindingElement)e.RemovedItems[0]).FilePath);
                            }
                        }
                    }
                }
                else
                {
                    if (selectedDid != null)
                    {
                        // The old definition is cleared before the replacement is loaded.
                        selectedDid.Clear();
                        selectedDid = null;
                    }
                    selectedDid = new DataInterfaceDefinition();
                    selectedDid.Load(selectedItem.FilePath);
                    // Adds a string column named Data to the loaded result table.
                    selectedDid.Result.Columns.Add("Data", typeof(string));

                    // Unbinds the query list so that queries from the previous file are not shown
                    // while the sources are rebound.
                    comboBoxQuery.DataContext = null;
                    comboBoxDataSources.DataContext = selectedDid.DataSource;
                    if (comboBoxDataSources.Items.Count > 0)
                    {
                        // Selecting the first source raises comboBoxDataSources_SelectionChanged,
                        // which binds the queries and selects the first one, building the rows.
                        comboBoxDataSources.SelectedIndex = 0;
                    }
                    comboBoxDataSources.DisplayMemberPath = "provider";

                    if (selectedPort != null)
                    {
                        selectedPort.DidPath = new Uri(selectedItem.FilePath);
                    }
                }

                // Force value changed event
                if (propertyChanged != null)
                {
                    // Raised after each pass that does not throw, including a cancelled browse.
                    propertyChanged(this, new PropertyChangedEventArgs("selectedPort"));
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(string.Format("Failed to open the DID file.{0}Error: {1}", "\n", ex.Message));
                comboBoxDids.SelectedItem = null;
            }
        }

        /// <summary>
        /// Resets the grid and query list, then binds the loaded definition's queries. It needs
        /// selectedDid already set, which comboBoxDids_SelectionChanged ensures before binding the
        /// sources.
        /// </summary>
        private void comboBoxDataSources_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            dataGridDid.DataContext = null;
            // Clearing to -1 first makes the later selection of index 0 a real change.
            // comboBoxQuery_SelectionChanged therefore runs and rebuilds the rows even when the
            // previous index was also 0.
            comboBoxQuery.SelectedIndex = -1;
            comboBoxQuery.DataContext = selectedDid.Query;
            if (comboBoxQuery.Items.Count > 0)
            {
                comboBoxQuery.SelectedIndex = 0;
            }
            comboBoxQuery.DisplayMemberPath = "name";
        }

        /// <summary>
        /// Rows of selectedDid.Result whose Results_Id equals the selected query's list index
        /// become the grid rows: the second query, index 1, takes the rows with Results_Id 1.
        /// </summary>
        private void comboBoxQuery_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (comboBoxQuery.SelectedIndex < 0) // selection cleared or no item
            {
                // Index -1, from the reset in comboBoxDataSources_SelectionChanged or from an
                // empty list, builds nothing.
                return;
            }

            var orders = from order in selectedDid.Result.AsEnumerable()
                         where order.Field<int>("Results_Id") == comboBoxQuery.SelectedIndex
                         select order;

            // Row numbers start at 1 and follow the result table's order.
            int i = 1;
            lock (didDataLock)
            {
                DidItems = new ObservableCollection<DidItemData>();

                foreach (var order in orders)
                {
                    int offset, length;
                    // An offset or length that does not parse stays 0.
                    int.TryParse(order["offset"].ToString(), out offset);
                    int.TryParse(order["length"].ToString(), out length);

                    DidItems.Add(new DidItemData(i, order["description"].ToString(), offset, length));
                    i++;
                }

                string tmpDataBuffer = "";

                // DefaultIfEmpty yields 0 with no rows, so Max does not throw on an empty
                // sequence.
                int tmpEnd = DidItems.Select(item => item.Offset + item.Length).DefaultIfEmpty().Max();
                // The buffer is sized to the farthest row end and filled with spaces. Example:
                // offset 40 and length 10 give 50 spaces. With no rows the length is 0, so UpdateData
                // ignores all data.
                tmpDataBuffer = tmpDataBuffer.PadRight(tmpEnd, ' ');
                DataBuffer = new StringBuilder(tmpDataBuffer);
            }

            dataGridDid.DataContext = null;
            // Bound outside the lock; each new row shows empty Data until real-time data reaches
            // its range.
            dataGridDid.DataContext = DidItems;
        }

        /// <summary>
        /// Copies data into DataBuffer starting at offset and refreshes the affected rows; every
        /// caller holds didDataLock. Characters past the buffer end are dropped: with a
        /// 50-character buffer, offset 45 and 10 characters, positions 45 to 49 are written and the
        /// last 5 are ignored.
        /// </summary>
        private void UpdateData(string data, uint offset)
        {
            try
            {
                if (DataBuffer.Length == 0)
                {
                    // An empty buffer means there are no rows, so the write is ignored.
                    return;
                }

                for (int i = 0; i < data.Length; i++)
                {
                    if (DataBuffer.Length <= offset + i)
                    {
                        break;
                    }
                    DataBuffer[(int)offset + i] = data[i];
                }

                // Passed the full input length, not the count actually written. Every row lies
                // inside the buffer, so the overlap test picks the same rows either way.
                UpdateDidData(offset, data.Length);

                if (offset < UpdatedStart)
                {
                    UpdatedStart = offset;
                }
                if ((offset + data.Length) > UpdatedEnd)
                {
                    UpdatedEnd = (uint)(offset + data.Length);
                }
            }
            catch (Exception innerEx)
            {
                System.Windows.Forms.MessageBox.Show(innerEx.Message);
            }
        }

        /// <summary>
        /// Reloads Data for each row whose range overlaps the write, comparing half-open ranges. A
        /// write at 45 of length 10 covers 45 to 54; it refreshes a row at offset 40 of length 10
        /// (40 to 49) but not a row starting at 55.
        /// </summary>
        private void UpdateDidData(uint offset, int length)
        {
            if (length == 0)
            {
                return;
            }
            uint dataStart = offset;
            // Held as long so that offset plus length cannot overflow.
            long dataEnd = offset + length;

            try
            {
                foreach (DidItemData item in DidItems)
                {
                    int tmpStart = item.Offset;
                    int tmpEnd = item.Offset + item.Length;

                    if ((dataStart < tmpEnd) && (dataEnd > tmpStart))
                    {
                        // The row's Data setter raises a notice only when the slice text actually
                        // changed.
                        item.Data = DataBuffer.ToString().Substring(item.Offset, item.Length);
                    }
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Rebuilds DIDs in order: the Browse entry, then each file in DidFolderPath with the DID
        /// extension (top folder only), then the browsed files. It then restores the previous
        /// selection by path.
        /// </summary>
        public void LoadDids()
        {
            try
            {
                // Read before Clear, which removes the selected item from the list.
                FileBindingElement selectedItem = (FileBindingElement)comboBoxDids.SelectedItem;
                DIDs.Clear();
                DIDs.Add(new FileBindingElement(Privifen.Sports.DataMonitoringLibrary.Properties.Settings.Default.ItfBrowseText));

                if (System.IO.Directory.Exists(Privifen.Sports.DataMonitoringLibrary.Properties.Settings.Default.DidFolderPath))
                {
                    string[] Files = System.IO.Directory.GetFiles(Privifen.Sports.DataMonitoringLibrary.Properties.Settings.Default.DidFolderPath, string.Format("*{0}", Privifen.Sports.DataMonitoringLibrary.Properties.Settings.Default.DidExtension), System.IO.SearchOption.TopDirectoryOnly);
                    FileBindingElement tmpEle;
                    foreach (string file in Files)
                    {
                        tmpEle = new FileBindingElement(file);
                        DIDs.Add(tmpEle);

                        if ((selectedItem != null) && (file == selectedItem.FilePath))
                        {
                            // Swaps in the new instance with the same path, so the selection
                            // refers to an object that is in the rebuilt list.
                            selectedItem = tmpEle;
                        }
                    }
                }

                foreach (FileBindingElement item in browsedDids)
                {
                    DIDs.Add(item);
                }

                comboBoxDids.DataContext = DIDs;
                comboBoxDids.SelectedItem = selectedItem;
                if (selectedItem == null)
                {
                    // With nothing selected before, the port's DID is selected instead.
                    LoadSelectedDid();
                }
                else if (selectedPort != null)
                {
                    // Otherwise the port is given the path of the DID that stays selected.
                    selectedPort.DidPath = new Uri(selectedItem.FilePath);
                }
             }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }
    }

    /// <summary>
    /// One grid row: a numbered, described range of the data buffer and the text currently in it.
    /// </summary>
    public class DidItemData : INotifyPropertyChanged
    {
        public int ResultNum { get; set; }
        public string Description { get; set; }
        public int Offset { get; set; }
        public int Length { get; set; }
        /// <summary>
        /// Raises PropertyChanged for Data only on a real change, so repeated writes of the same
        /// text cause no grid update.
        /// </summary>
        public string Data 
        {
            get { return data; }
            set
            {
                if (data != value)
                {
                    data = value;
                    if (propertyChanged != null)
                    {
                        propertyChanged(this, new PropertyChangedEventArgs("Data"));
                    }
                }
            }
        }

        /// <summary>
        /// Starts empty, so a new row shows no text until data reaches its range.
        /// </summary>
        string data = "";
        
        private PropertyChangedEventHandler propertyChanged;
        public event PropertyChangedEventHandler PropertyChanged
        {
            // Same lock-free subscription loop as in TabDidView.
            add { PropertyChangedEventHandler handler = propertyChanged; PropertyChangedEventHandler snapshot; do { snapshot = handler; PropertyChangedEventHandler combined = (PropertyChangedEventHandler)Delegate.Combine(snapshot, value); handler = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref propertyChanged, combined, snapshot); } while (handler != snapshot); }
            remove { PropertyChangedEventHandler handler = propertyChanged; PropertyChangedEventHandler snapshot; do { snapshot = handler; PropertyChangedEventHandler removed = (PropertyChangedEventHandler)Delegate.Remove(snapshot, value); handler = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref propertyChanged, removed, snapshot); } while (handler != snapshot); }
        }

        public DidItemData(int resultNum, string description, int offset, int length)
        {
            ResultNum = resultNum;
            Description = description;
            Offset = offset;
            Length = length;
        }
    }
}
