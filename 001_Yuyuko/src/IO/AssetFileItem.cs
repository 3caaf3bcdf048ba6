namespace Yuyuko.IO
{
    /// <summary>
    /// Represents a file in the asset cache
    /// </summary>
    internal struct AssetFileItem
    {
        // Contents of the file
        public string FileName;
        public string Extension;
        public byte[] Data;
    }
}
