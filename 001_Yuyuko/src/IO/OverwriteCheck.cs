using System;

namespace Yuyuko.IO
{
    /// <summary>
    /// Delegate deciding whether an existing file may be overwritten
    /// </summary>
    /// <param name="fileName">name of the file to check</param>
    public delegate bool OverwriteCheck(string fileName);
}
