namespace Privifen.Sports.DataMonitoringLibrary
{
    /// <summary>
    /// A file in a selection list, shown by its name.
    /// </summary>
    public class FileBindingElement
    {
        public FileBindingElement(string filePath)
        {
            FilePath = filePath;
        }

        public string FilePath { get; }

        public override string ToString() => System.IO.Path.GetFileName(FilePath);
    }
}
