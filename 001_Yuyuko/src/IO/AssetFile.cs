/*
 * Stores a tree of asset files inside one gzip-compressed XML document. The root element is
 * "files", which holds nested "directory" elements and "file" elements keyed by name and ext
 * attributes. Paths are '/'-separated, with "." meaning the root, and GetPath walks them, creating
 * missing directories when writing. Writers build a file element and hand it to the node-level
 * PutFile, which consults the Overwrite callback before replacing an existing file. Bitmaps are
 * stored as SOAP envelopes and sounds as base64 text, both placed one character per byte; XML and
 * text files are embedded directly.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Drawing;
using Yuyuko.Script;

namespace Yuyuko.IO
{
    public class AssetFile
    {
        /// <summary>
        /// The default callback refuses, so putting a file whose name and extension already exist
        /// in a directory is skipped unless a caller sets Overwrite.
        /// </summary>
        private OverwriteCheck _overwriteCheck = delegate(string fileName) { return false; };
        public OverwriteCheck Overwrite
        {
            get { return _overwriteCheck; }
            set { _overwriteCheck = value; }
        }
        
        /// <summary>
        /// Used only to build the found-so-far path in GetPath's error message; path splitting
        /// itself uses a literal '/'.
        /// </summary>
        protected const char separator = '/';
        private XmlDocument _doc;

        public AssetFile()
        {
            // A fresh store is an empty "files" root, which GetPath treats as the "." directory.
            _doc = new XmlDocument();
            _doc.AppendChild(_doc.CreateElement("files"));
        }

        public void Load(string file)
        {
            // Replaces the whole in-memory tree with the decompressed document; if parsing fails,
            // _doc is left as a new document with no root.
            using (System.IO.FileStream stream = new System.IO.FileStream(file, System.IO.FileMode.Open, System.IO.FileAccess.Read))
            {
                using (System.IO.Compression.GZipStream gzip = new System.IO.Compression.GZipStream(stream, System.IO.Compression.CompressionMode.Decompress))
                {
                    _doc = new XmlDocument();
                    _doc.Load(gzip);
                }
            }
        }

        public void Load(XmlDocument doc)
        {
            // Keeps the caller's document by reference, so later puts through this store change
            // that document.
            _doc = doc;
        }

        public static AssetFile FromFile(string file)
        {
            AssetFile assets = new AssetFile();
            assets.Load(file);
            return assets;
        }

        public static AssetFile FromXml(XmlDocument doc)
        {
            AssetFile assets = new AssetFile();
            assets.Load(doc);
            return assets;
        }

        public void Save(string file)
        {
            // FileMode.Create truncates an existing file; the gzip stream is disposed before the
            // file stream, so the compressed data is completed before the file closes.
            using (System.IO.FileStream stream = new System.IO.FileStream(file, System.IO.FileMode.Create))
            {
                using (System.IO.Compression.GZipStream gzip = new System.IO.Compression.GZipStream(stream, System.IO.Compression.CompressionMode.Compress))
                {
                    _doc.Save(gzip);
                }
            }
        }

        public XmlDocument ToXml()
        {
            return _doc;
        }

        public string[] ListFiles(string extension, bool recursive)
        {
            // Results start with "./"; for example, a png named a in directory gfx yields
            // "./gfx/a.png", and extension "*" matches every file.
            return ListFiles(extension, _doc.DocumentElement, recursive, ".").ToArray();
        }

        public bool Exists(string file)
        {
            try
            {
                // A bare name like "a.png" has no separator and resolves to the root ".", and so
                // does a path whose only '/' is at index 0.
                int lastsep = file.LastIndexOf('/');
                string dir;
                if (lastsep > 0)
                    dir = file.Substring(0, lastsep);
                else
                    dir = ".";
                // GetPath throws YuyukoNotFoundException for a missing directory, which the catch
                // turns into false; GetFileNode repeats the walk and returns null for a missing
                // file.
                XmlNode dirNode = GetPath(dir);
                if (dirNode == null) return false;
                XmlNode node = GetFileNode(file);
                if (node == null) return false;
                return true;
            }
            catch(YuyukoNotFoundException)
            {
                return false;
            }
        }

        private List<string> ListFiles(string extension, XmlNode node, bool recursive, string fullPath)
        {
            List<string> list = new List<string>();
            foreach (XmlNode fileNode in node.SelectNodes("./file"))
            {
                // Every file element needs both ext and name attributes, otherwise reading .Value
                // on the missing attribute throws.
                string ext = fileNode.Attributes["ext"].Value;
                if (extension == "*" || ext == extension)
                {
                    string name = fileNode.Attributes["name"].Value;
                    list.Add(string.Format("{0}/{1}.{2}", fullPath, name, ext));
                }
            }

            // Subdirectories are visited after the current directory's own files, so each
            // directory's files are listed before those of its descendants.
            if (recursive)
            {
                foreach(XmlNode dNode in node.SelectNodes("./directory"))
                {
                    string name = dNode.Attributes["name"].Value;
                    List<string> items = ListFiles(extension, dNode, recursive, string.Format("{0}/{1}", fullPath, name));
                    list.AddRange(items);
                }
            }

            return list;
        }

        private XmlNode GetPath(string path)
        {
            return GetPath(path, false);
        }

        private XmlNode GetPath(string path, bool create)
        {
            // Each segment is one directory name and "." segments are skipped, so "./gfx/ui" and
            // "gfx/ui" reach the same node.
            string[] nodenames = path.Split('/');
            XmlNode node = _doc.DocumentElement;

            string foundpath = ".";

            foreach (string nodename in nodenames)
            {
                if (nodename != ".")
                {
                    // Looks up a child directory by name; when several share that name, the first
                    // one is followed.
                    XmlNodeList result = node.SelectNodes(string.Format("./directory[@name='{0}']", nodename));
                    if (result.Count == 0)
                    {
                        // Writers pass create=true to build missing directories one level at a
                        // time; readers get a YuyukoNotFoundException that reports how far the
                        // walk got.
                        if (create)
                        {
                            XmlNode newdir = node.AppendChild(_doc.CreateElement("directory"));
                            newdir.Attributes.Append(_doc.CreateAttribute("name"));
                            newdir.Attributes["name"].Value = nodename;
                            node = newdir;
                        }
                        else
                            throw new YuyukoNotFoundException("Cannot find path '{0}'; found {1}", path, foundpath);
                    }
                    else
                        node = result[0];

                    // Tracks the resolved prefix for the error message; for example, "gfx/ui" that
                    // stops at ui reports "./gfx".
                    foundpath = string.Format("{0}{1}{2}", foundpath, separator, nodename);
                }
            }

            return node;
        }

        private XmlNode GetFileNode(string file)
        {
            int lastsep = file.LastIndexOf('/');
            string dir;
            if (lastsep > 0)
                dir = file.Substring(0, lastsep);
            else
                dir = ".";
            // Splits the last segment at its last dot; for example, "gfx/a.b.png" gives directory
            // gfx, name "a.b" and extension png, and a name with no dot makes Substring throw.
            file = file.Substring(lastsep + 1);
            lastsep = file.LastIndexOf('.');
            string name = file.Substring(0, lastsep);
            string ext = file.Substring(lastsep + 1);
            XmlNode node = GetPath(dir);
            // Returns null when the directory exists but holds no matching file; a missing
            // directory throws from GetPath instead.
            return node.SelectSingleNode(string.Format("./file[@name='{0}'][@ext='{1}']", name, ext));
        }

        private AssetFileItem GetFile(string file)
        {
            XmlNode node = GetFileNode(file);
            string ext = node.Attributes["ext"].Value;
            string name = node.Attributes["name"].Value;

            AssetFileItem retval = new AssetFileItem();
            // Reverses PutFile's encoding by turning each character of the inner XML into one
            // byte; Convert.ToByte throws for characters above 255.
            retval.Data = Array.ConvertAll(
                node.InnerXml.ToCharArray(),
                delegate(char input) { return Convert.ToByte(input); });
            retval.Extension = ext;
            retval.FileName = name;

            return retval;
        }

        internal void PutFile(AssetFileItem data, string path)
        {
            XmlNode node = GetPath(path, true);
            PutFile(data, node);
        }

        internal void PutFile(AssetFileItem data, XmlNode path)
        {
            XmlNode newNode = _doc.CreateElement("file");
            newNode.Attributes.Append(_doc.CreateAttribute("name"));
            newNode.Attributes["name"].Value = data.FileName;
            newNode.Attributes.Append(_doc.CreateAttribute("ext"));
            newNode.Attributes["ext"].Value = data.Extension;
            // Each byte becomes one character, and assigning InnerXml parses the result as XML
            // markup, so the data must be well-formed XML text such as a SOAP envelope or base64.
            newNode.InnerXml = new String(
                Array.ConvertAll(data.Data,
                    delegate(byte input) 
                    {
                        return (char)input;
                    }));

            PutFile(newNode, path);
        }

        internal void PutFile(XmlNode fileNode, XmlNode path)
        {
            string name = fileNode.Attributes["name"].Value;
            string ext = fileNode.Attributes["ext"].Value;

            // Matches by both name and extension, and only within this one directory.
            XmlNodeList existing = path.SelectNodes(string.Format("file[@name='{0}'][@ext='{1}']", name, ext));
            if (existing.Count > 0)
            {
                // The callback receives the name without its extension; returning false keeps the
                // existing file and drops the new one.
                if (!_overwriteCheck(name))
                    return;
                // Every duplicate is removed before the append, so exactly one file with this name
                // and extension remains.
                foreach (XmlNode node in existing)
                    path.RemoveChild(node);
            }

            path.AppendChild(fileNode);
        }

        public System.Drawing.Bitmap GetBitmap(string file)
        {
            return DeserializeImage(GetFile(file).Data);
        }

        public void PutBitmap(string file, string path)
        {
            // Reads path/file from disk and stores it under the same relative path in the tree;
            // for example, "gfx" and "a.png" end up at ./gfx/a.png.
            Bitmap bitmap = new Bitmap(string.Format("{0}/{1}", path, file));
            PutBitmap(bitmap, file, path);
            bitmap.Dispose();
        }

        public void PutBitmap(Bitmap bitmap, string file, string path)
        {
            // The bitmap is stored as its SOAP-serialized form, which DeserializeImage parses
            // back.
            byte[] data = SerializeImage(bitmap);

            XmlNode node = GetPath(path, true);

            AssetFileItem newItem = new AssetFileItem();
            // Splits at the last dot; for example, "ship.v2.png" gives name "ship.v2" and
            // extension png.
            int lastdot = file.LastIndexOf('.');
            newItem.Extension = file.Substring(lastdot + 1);
            newItem.FileName = file.Substring(0, lastdot);
            newItem.Data = data;
            PutFile(newItem, path);
        }
        
        public SdlDotNet.Audio.Sound GetSound(string file)
        {
            // Sounds are kept as base64 text, since raw sound bytes are not valid XML text.
            return new SdlDotNet.Audio.Sound(Convert.FromBase64String(System.Text.Encoding.ASCII.GetString(GetFile(file).Data)));
        }

        public void PutSound(string file, string path)
        {
            // Loads the sound from path/file on disk; the stored entry takes only the name part of
            // file and goes into path.
            SdlDotNet.Audio.Sound sound = new SdlDotNet.Audio.Sound(string.Format("{0}/{1}", path, file));
            PutSound(sound, file, path);
        }

        public void PutSound(SdlDotNet.Audio.Sound sound, string file, string path)
        {
            AssetFileItem item = new AssetFileItem();
            System.IO.FileInfo info = new System.IO.FileInfo(file);
            // Sound bytes are base64-encoded, then kept as ASCII bytes, which GetSound decodes in
            // reverse order.
            item.Data = System.Text.Encoding.ASCII.GetBytes(Convert.ToBase64String(sound.Array()));
            item.Extension = info.Extension.TrimStart('.');
            item.FileName = System.IO.Path.GetFileNameWithoutExtension(info.Name);
            PutFile(item, path);
        }

        public SdlDotNet.Audio.Music GetMusic(string file)
        {
            return new SdlDotNet.Audio.Music(GetFile(file).Data);
        }

        public void PutMusic(string file, string path)
        {
            SdlDotNet.Audio.Music music = new SdlDotNet.Audio.Music(string.Format("{0}/{1}", path, file));
            PutMusic(music, file, path);
        }

        public void PutMusic(SdlDotNet.Audio.Music music, string file, string path)
        {
            AssetFileItem item = new AssetFileItem();
            System.IO.FileInfo info = new System.IO.FileInfo(file);
            item.Data = new byte[0];
            item.Extension = info.Extension.TrimStart('.');
            item.FileName = System.IO.Path.GetFileNameWithoutExtension(info.Name);
            PutFile(item, path);
        }

        public XmlNode GetXml(string file)
        {
            XmlNode node = GetFileNode(file);
            // Returns the file element's first child; for files stored by PutXml, that is the
            // embedded document element.
            return node.ChildNodes[0];
        }

        public string GetText(string file)
        {
            XmlNode node = GetFileNode(file);
            // Gives back the text stored by PutText; for other files, it is the concatenated text
            // of all descendants.
            return node.InnerText;
        }
        
        public void PutXml(string file, string path)
        {
            XmlDocument doc = new XmlDocument();
            // The file is parsed from disk and embedded as markup, not as bytes.
            doc.Load(string.Format("{0}/{1}", path, file));

            PutXml(doc.DocumentElement, file, path);
        }

        public void PutXml(XmlNode data, string file, string path)
        {
            int lastdot = file.LastIndexOf('.');
            string name = file.Substring(0, lastdot);
            string ext = file.Substring(lastdot + 1);
            XmlNode node = _doc.CreateElement("file");
            node.Attributes.Append(_doc.CreateAttribute("name"));
            node.Attributes["name"].Value = name;
            node.Attributes.Append(_doc.CreateAttribute("ext"));
            node.Attributes["ext"].Value = ext;
            // OuterXml embeds the whole element, which is why GetXml can return it as the file
            // node's first child.
            node.InnerXml = data.OuterXml;
            PutFile(node, GetPath(path, true));
        }

        public void PutText(string data, string file, string path)
        {
            int lastdot = file.LastIndexOf('.');
            string name = file.Substring(0, lastdot);
            string ext = file.Substring(lastdot + 1);
            XmlNode node = _doc.CreateElement("file");
            node.Attributes.Append(_doc.CreateAttribute("name"));
            node.Attributes["name"].Value = name;
            node.Attributes.Append(_doc.CreateAttribute("ext"));
            node.Attributes["ext"].Value = ext;
            // InnerText escapes markup characters, so arbitrary text is stored literally and
            // GetText reads it back unchanged.
            node.InnerText = data;
            PutFile(node, GetPath(path, true));
        }

        internal System.Drawing.Bitmap DeserializeImage(byte[] input)
        {
            XmlDocument envelope = new XmlDocument();
            // With no resolver, external references in the stored envelope are not fetched while
            // it loads.
            envelope.XmlResolver = null;
            using (System.IO.MemoryStream source = new System.IO.MemoryStream(input))
            {
                envelope.Load(source);
            }
            // Finds the Data element under Bitmap regardless of namespace prefix; it holds the
            // base64 image inline, or an href "#id" pointing at another element with that id,
            // which the loop below finds.
            XmlNode data = envelope.SelectSingleNode("//*[local-name()='Bitmap']/*[local-name()='Data']");
            if (data == null)
                throw new System.Runtime.Serialization.SerializationException("Image data not found");
            XmlAttribute href = data.Attributes["href"];
            if (href != null && href.Value.StartsWith("#"))
            {
                string id = href.Value.Substring(1);
                data = null;
                foreach (XmlNode candidate in envelope.SelectNodes("//*[@id]"))
                {
                    if (candidate.Attributes["id"].Value == id)
                    {
                        data = candidate;
                        break;
                    }
                }
                if (data == null)
                    throw new System.Runtime.Serialization.SerializationException("Image data not found");
            }
            // The returned Bitmap reads from this stream, and GDI+ needs the stream open while the
            // bitmap is in use, so it is not disposed here.
            byte[] bytes = Convert.FromBase64String(data.InnerText);
            System.IO.MemoryStream stream = new System.IO.MemoryStream(bytes);
            return new System.Drawing.Bitmap(stream);
        }

        internal byte[] SerializeImage(System.Drawing.Bitmap bitmap)
        {
            System.IO.MemoryStream stream = new System.IO.MemoryStream();
            System.Runtime.Serialization.Formatters.Soap.SoapFormatter fmt =
                new System.Runtime.Serialization.Formatters.Soap.SoapFormatter();
            fmt.Serialize(stream, bitmap);
            List<byte> output = new List<byte>();
            stream.Seek(0, System.IO.SeekOrigin.Begin);
            // Copies the serialized stream from its start into the result, one byte at a time.
            while (output.Count < stream.Length)
            {
                byte b = (byte)stream.ReadByte();
                output.Add(b);
            }
            return output.ToArray();
        }
    }
}
