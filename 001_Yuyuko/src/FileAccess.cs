/*
 * Loads game resources by name from disk or from loaded archives. Each loader tries the name as
 * given, then the name appended to the base path, then each archive in the order LoadArchive added
 * it, and throws when none has the file; music and sound are looked up on disk only. ListFiles
 * gathers matching names from the base directory, then adds archive entries that are not already
 * listed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using SdlDotNet.Audio;
using SdlDotNet.Core;
using SdlDotNet.Graphics;
using SdlDotNet.Input;
using System.IO;
using Yuyuko.IO;

namespace Yuyuko
{
    public class FileAccess
    {
        private const string ArchiveExtension = "yyk";

        /// <summary>
        /// Joined to names by plain string concatenation, so it needs its trailing separator: a
        /// base of "data/" and a name of "a.xml" give "data/a.xml".
        /// </summary>
        private string _path;

        private List<ArchiveFile> _archives;

        public FileAccess(string path)
            : this(path, false)
        {
        }

        public FileAccess(string path, bool useArchives)
        {
            this._path = path;

            _archives = new List<ArchiveFile>();
        }


        /// <summary>
        /// Archives are searched in the order added, so when two contain the same name the earlier
        /// one wins; the archive's file name is joined to the base path in the same way as for
        /// lookups.
        /// </summary>
        public void LoadArchive(string file)
        {
            ArchiveFile archive = new ArchiveFile(_path + file);
            _archives.Add(archive);
        }

        public XmlNode GetXmlFile(string fileName)
        {
            // A name that is valid as a path from the working directory wins over the same name
            // under the base path.
            if (File.Exists(fileName))
            {
                XmlDocument document = new XmlDocument();
                // Clearing the resolver stops the XML loader from fetching external resources,
                // such as DTDs, that the file refers to.
                document.XmlResolver = null;
                document.Load(fileName);
                return document.DocumentElement;
            }

            if (File.Exists(_path + fileName))
            {
                XmlDocument document = new XmlDocument();
                document.XmlResolver = null;
                document.Load(_path + fileName);
                return document.DocumentElement;
            }

            foreach (ArchiveFile archive in _archives)
            {
                if (archive.Exists(fileName))
                {
                    // Disk copies take precedence; archives are consulted only when neither disk
                    // path exists.
                    return archive.GetXml(fileName);
                }
            }

            throw new Exception(String.Format("Cannot load Xml: {0}", fileName));
        }

        public string GetTextFile(string fileName)
        {
            if (File.Exists(fileName))
            {
                // The using block disposes of the reader as soon as the text has been read.
                using (StreamReader reader = new StreamReader(fileName))
                    return reader.ReadToEnd();
            }

            if (File.Exists(_path + fileName))
            {
                using (StreamReader reader = new StreamReader(_path + fileName))
                    return reader.ReadToEnd();
            }

            foreach (ArchiveFile archive in _archives)
            {
                if (archive.Exists(fileName))
                {
                    return archive.GetText(fileName);
                }
            }

            throw new Exception(String.Format("Cannot load Text: {0}", fileName));
        }

        public Bitmap GetBitmapFile(string fileName)
        {
            if (File.Exists(fileName))
            {
                return new Bitmap(fileName);
            }

            if (File.Exists(_path + fileName))
            {
                return new Bitmap(_path + fileName);
            }

            foreach (ArchiveFile archive in _archives)
            {
                if (archive.Exists(fileName))
                {
                    return archive.GetBitmap(fileName);
                }
            }

            throw new Exception(String.Format("Cannot load Bitmap: {0}", fileName));
        }

        /// <summary>
        /// There is no archive lookup here, so music has to exist as a loose file.
        /// </summary>
        public Music GetMusic(string fileName)
        {
            if (File.Exists(fileName))
            {
                return new Music(fileName);
            }

            if (File.Exists(_path + fileName))
            {
                return new Music(_path + fileName);
            }

            throw new Exception(String.Format("Cannot load Music: {0}", fileName));
        }

        public Sound GetSound(string fileName)
        {
            if (File.Exists(fileName))
            {
                return new Sound(fileName);
            }

            if (File.Exists(_path + fileName))
            {
                return new Sound(_path + fileName);
            }

            throw new Exception(String.Format("Cannot load Sound: {0}", fileName));
        }

        public string[] ListFiles(string extension)
        {
            return ListFiles(extension, false);
        }

        public string[] ListFiles(string extension, bool recursive)
        {
            // Disk names are listed first and keep their place; an archive entry is added only if
            // exactly the same string is not already present.
            List<string> fileList = new List<string>(ListFiles(_path, extension, recursive));

            foreach (ArchiveFile archive in _archives)
            {
                foreach (string file in archive.ListFiles(extension))
                {
                    if (!fileList.Contains(file))
                    {
                        fileList.Add(file);
                    }
                }
            }

            return fileList.ToArray();
        }

        private String[] ListFiles(string path, string extension, bool recursive)
        {
            DirectoryInfo dirInfo = new DirectoryInfo(path);

            // Paths start with ".", so disk names read like "./a.xml"; an archive entry counts as
            // a duplicate only if it is spelled the same way.
            return ListFiles(dirInfo, extension, recursive, ".").ToArray();
        }

        private List<string> ListFiles(DirectoryInfo path, string extension, bool recursive, string fullPath)
        {
            List<string> files = new List<string>();
            // With recursion on, a base holding a.xml and sub/b.xml gives "./a.xml" and
            // "./sub/b.xml" for the extension xml, always with forward slashes.
            foreach (FileInfo file in path.GetFiles(String.Format("*.{0}", extension)))
            {
                string fileName = file.Name;
                files.Add(String.Format("{0}/{1}", fullPath, fileName));
            }

            if (recursive)
            {
                foreach (DirectoryInfo dir in path.GetDirectories())
                {
                    string foldername = dir.Name;
                    
                    List<string> directory = ListFiles(dir, extension, recursive, String.Format("{0}/{1}", fullPath, foldername));

                    files.AddRange(directory);
                }
            }


            return files;
        }

        
    }
}
