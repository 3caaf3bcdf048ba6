namespace Yuyuko.IO
{
    /// <summary>
    /// Represents a file in the yuyuko archive
    /// </summary>
    public struct ArchiveFileItem
    {
        // Contents of the file
        public string fileName;
        public int offset;
        public int length;
    }
}
