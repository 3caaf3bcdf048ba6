/*
 * Keeps a whole archive in memory. A case-insensitive manifest maps each name to an offset and
 * length inside a single byte array. On disk the archive is one gzip stream holding the six header
 * bytes, an Int32 entry count, a name, offset and length for each entry, and then the data block.
 * The loading constructor reads all of this in, and Save writes the same layout back out. The Get
 * methods copy a slice out by name, and PutFile appends new data to the end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Xml;
using System.IO.Compression;

namespace Yuyuko.IO
{
	public class ArchiveFile
	{
		protected Dictionary<string, ArchiveFileItem> _manifest;
		protected byte[] _data;
		protected byte[] header = new byte[] 
		{ 179, (byte)'S', (byte)'m', (byte)'Y', (byte)'s', 192 };
		
		public ArchiveFile ()
		{
			_manifest = new Dictionary<string, ArchiveFileItem>(StringComparer.InvariantCultureIgnoreCase);
			_data = new byte[0];
		}
		
		public ArchiveFile (string archiveFile) : this()
		{
			FileStream fs = new FileStream(archiveFile, FileMode.Open, System.IO.FileAccess.Read);
			GZipStream gs = new GZipStream(fs, CompressionMode.Decompress);
			BinaryReader br = new BinaryReader(gs);
			int totalSize = 0;
			
			byte[] fileHeader = new byte[6];
			br.Read(fileHeader, 0, 6);
			
			// If any header byte differs, the reader is closed and a YuyukoException names the
			// file.
			for(int i=0; i < 6; i++)
			{
				if (fileHeader[i] != header[i])
				{
					br.Close();
					throw new YuyukoException("{0} is not a valid Yuyuko archive file.", archiveFile);
				}
			}
			
			int fileCount = br.ReadInt32();
			
			// Entries are read in file order. A duplicate name, ignoring case, makes the Add below
			// throw.
			for (int i = fileCount; i > 0; i--)
			{
				string fileName = br.ReadString();
				int start = br.ReadInt32();
				int length = br.ReadInt32();
				
				ArchiveFileItem item = default(ArchiveFileItem);
				item.fileName = fileName;
				item.length = length;
				item.offset = start;
				
				_manifest.Add(item.fileName, item);
				// The data block is taken to be exactly the sum of all entry lengths. ReadBytes
				// returns fewer bytes if the stream ends early.
				totalSize += item.length;
			}
			
			_data = br.ReadBytes(totalSize);
			br.Close();
		}
		
		public void Save(string fileName)
		{
			Stream fs = new FileStream(fileName, FileMode.Create);
			GZipStream gs = new GZipStream(fs, CompressionMode.Compress);
			BinaryWriter bw = new BinaryWriter(gs);
			
			// Each name is written with the length prefix that BinaryReader.ReadString expects
			// when the archive is loaded.
			bw.Write(header);
			bw.Write(_manifest.Count);
			
			foreach (KeyValuePair<string, ArchiveFileItem> kvp in _manifest)
			{
				ArchiveFileItem item = kvp.Value;
				bw.Write(item.fileName);
				bw.Write(item.offset);
				bw.Write(item.length);
			}
			
			for (int i=0; i < _data.Length; i++)
			{
				bw.Write(_data[i]);
			}

			// A trailing Int32 zero follows the data. The loader reads only totalSize bytes, so it
			// never reads this value.
			bw.Write(0);
			bw.Flush();
			gs.Flush();
			fs.Flush();
			
			// Closing the gzip stream writes its final block and closes the underlying FileStream
			// as well.
			gs.Close();
		}
		
		public byte[] GetFile(string name)
		{
			name = MungeFilename(name);
			
			if (!_manifest.ContainsKey(name))
			{
				throw new YuyukoNotFoundException("File {0} not found in archive.", name);
			}
			
			ArchiveFileItem item = _manifest[name];
			byte[] file = new byte[item.length];
			// Array.Copy throws if offset + length runs past the end of the data block.
			Array.Copy(_data, item.offset, file, 0, item.length);
			
			return file;
		}
		
		public void PutFile(string name, byte[] file)
		{
			ArchiveFileItem item = default(ArchiveFileItem);
			item.length = file.Length;
			item.fileName = name;
			// The new file is appended at the current end of the data. For example, 100 bytes of
			// data plus a 20-byte file gives offset 100 and grows the block to 120 bytes.
			item.offset = _data.Length;	
			
			// Adding a name already in the archive throws before the data grows.
			this._manifest.Add(name, item);

			int size = item.offset + item.length;
			Array.Resize(ref this._data, size);

			Array.Copy(file, 0, this._data, item.offset, item.length);
		}
		
		public void PutFile(string name)
		{
			// Reads byte by byte until EndOfStreamException. The path exactly as given becomes the
			// archive name.
			BinaryReader br = new BinaryReader(new FileStream(name, FileMode.Open, System.IO.FileAccess.Read));
			ArrayList bytes = new ArrayList();
			
			try
			{
				while (true)
				{
					bytes.Add(br.ReadByte());
				}
			}
			catch (EndOfStreamException)
			{
			}
			br.Close();
			
			PutFile(name, (byte[])bytes.ToArray(typeof(byte)));

		}
		
		/// <summary>
		/// Strips one leading "." and then one leading "/". It then tries the bare name, a "/"
		/// prefix and a "./" prefix, in that order. For example, "./img/a.png" becomes "img/a.png",
		/// and "/img/a.png" is returned if only that form is stored. If nothing matches, the
		/// stripped name is returned and the lookup fails in the caller.
		/// </summary>
		public string MungeFilename(string fileName) 
		{
			if (fileName.StartsWith("."))
			{
				fileName = fileName.Substring(1);
			}
			
			if (fileName.StartsWith("/"))
			{
				fileName = fileName.Substring(1);
			}

			if (_manifest.ContainsKey(fileName))
			{
				return fileName;
			}
			
			if (_manifest.ContainsKey("/" + fileName))
			{
				return "/" + fileName;
			}
			
			if (_manifest.ContainsKey("./" + fileName))
			{
				return "./" + fileName;
			}
				
			return fileName;			
		}

		public bool Exists(string name)
		{
			name = MungeFilename(name);
			
			return _manifest.ContainsKey(name);
		}
		
		public Bitmap GetBitmap(string name)
		{
			byte[] file = GetFile(name);
			MemoryStream ms = new MemoryStream(file);
			return new Bitmap(ms);
		}

		public XmlNode GetXml(string name)
		{
			XmlDocument doc = new XmlDocument();
			byte[] file = GetFile(name);
			MemoryStream ms = new MemoryStream(file);
			doc.Load(ms);
			return doc.DocumentElement;
		}
		
		public string GetText(string name)
		{
			byte[] file = GetFile(name);
			MemoryStream ms = new MemoryStream(file);
			StreamReader sr = new StreamReader(ms);
			return sr.ReadToEnd();
		}
		
		public string[] ListFiles(string extension)
		{
			List<string> files = new List<string>();
			
			foreach(KeyValuePair<string, ArchiveFileItem> item in _manifest)
			{
				// A "*" lists every file. Any other value matches by suffix, and that suffix test
				// is case-sensitive even though manifest lookups ignore case.
				if (extension == "*" || item.Value.fileName.EndsWith(extension))
				{
					files.Add(item.Value.fileName);
				}
			}	
			
			return files.ToArray();
		}
	}
}
