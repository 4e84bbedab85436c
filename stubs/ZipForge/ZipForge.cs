// Stand-in for the vendor's ZipForge library, which no registry serves. It holds only the members
// that Form1 calls and hands the work on to System.IO.Compression.
using System.IO;
using System.IO.Compression;
using System.Text.RegularExpressions;
using ComponentAce.Compression.Archiver;

namespace ComponentAce.Compression.Archiver
{
	public enum OverwriteMode { Always }

	public class ArchiverOptions
	{
		public OverwriteMode Overwrite { get; set; }
	}

	public class ArchiveItem
	{
		public string FileName { get; set; }
	}
}

namespace ComponentAce.Compression.ZipForge
{
	public class ZipForge
	{
		private ZipArchive archive;

		public string FileName { get; set; }
		public string BaseDir { get; set; }
		public ArchiverOptions Options { get; } = new ArchiverOptions();

		public void OpenArchive(FileMode mode)
		{
			archive = new ZipArchive(new FileStream(FileName, mode), ZipArchiveMode.Update);
		}

		public bool FindFirst(string mask, ref ArchiveItem item)
		{
			foreach (ZipArchiveEntry entry in archive.Entries)
			{
				if (Matches(entry, mask))
				{
					item.FileName = entry.FullName;
					return true;
				}
			}
			return false;
		}

		public void ExtractFiles(string mask)
		{
			foreach (ZipArchiveEntry entry in archive.Entries)
			{
				if (Matches(entry, mask) && entry.Name != "")
				{
					string path = Path.Combine(BaseDir, entry.FullName);
					Directory.CreateDirectory(Path.GetDirectoryName(path));
					entry.ExtractToFile(path, true);
				}
			}
		}

		// Replaces the data of each matching entry by the file of the same name in BaseDir, in
		// place, so the entries keep their order. Files that the archive lacks are not added.
		public void UpdateFiles(string mask)
		{
			foreach (ZipArchiveEntry entry in archive.Entries)
			{
				string path = Path.Combine(BaseDir, entry.FullName);
				if (Matches(entry, mask) && Options.Overwrite == OverwriteMode.Always && File.Exists(path))
				{
					using (Stream target = entry.Open())
					{
						target.SetLength(0);
						using (FileStream source = File.OpenRead(path))
						{
							source.CopyTo(target);
						}
					}
					entry.LastWriteTime = File.GetLastWriteTime(path);
				}
			}
		}

		public void CloseArchive()
		{
			archive.Dispose();
			archive = null;
		}

		// Usual wildcards: * any run of characters, ? one character; "*.*" takes every name.
		private static bool Matches(ZipArchiveEntry entry, string mask)
		{
			string pattern = mask == "*.*" ? ".*" : Regex.Escape(mask).Replace(@"\*", ".*").Replace(@"\?", ".");
			return Regex.IsMatch(entry.Name, "^" + pattern + "$", RegexOptions.IgnoreCase);
		}
	}
}
