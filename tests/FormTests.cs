/*
 * Drives the application and Form1 end to end. The first test runs the whole message loop and uses
 * a timer to read the main form and then close it. The other tests build a temporary folder
 * holding a zip archive whose first entry is a SQLite database with one seeded bookmark. They fill
 * in the form's two path boxes and click the button. Then they pull the database back out of the
 * archive and compare its rows in _id order. Because Run blocks, each test's checks happen on the
 * UI thread through timers or after the click returns.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.IO.Compression;
using System.Windows.Forms;
using Xunit;

namespace BookmarkSync.Tests
{
	// One class, so the tests that drive windows run one after another.
	public class FormTests
	{
		[Fact]
		public void StartShowsMainFormWithVersionLine()
		{
			string line = null;
			bool readOnly = false;
			Timer timer = new Timer { Interval = 200 };
			// Ticks arrive inside Run's message loop, so the handler keeps returning until a
			// visible main form exists. Closing that form is what lets Run return and the asserts
			// proceed.
			timer.Tick += (s, e) =>
			{
				ApplicationContext context = My.MyProject.Application.ApplicationContext;
				Form1 form = context == null ? null : context.MainForm as Form1;
				if (form == null || !form.Visible)
				{
					return;
				}
				timer.Stop();
				line = form.Label3.Text;
				readOnly = form.status_txt.ReadOnly;
				form.Close();
			};
			timer.Start();
			My.MyProject.Application.Run(new string[0]);
			// The version part needs at least two numeric groups, for example 1.0 or 1.2.3.4.
			Assert.Matches(@"^BookmarkSync \d+(\.\d+)+ © Karel Dvorak 2009 www\.kdvorak\.example$", line);
			Assert.True(readOnly);
		}

		[Fact]
		public void OperaHotlistAddsMissingUrls()
		{
			string dir = NewFolder();
			string zip = MakeBackup(dir);
			string adr = Path.Combine(dir, "hotlist.adr");
			File.WriteAllText(adr, "Opera Hotlist version 2.0\nOptions: encoding = utf8, version=3\n\n"
				+ "#FOLDER\n\tID=1\n\tNAME=Folder\n\tCREATED=1230000000\n\n"
				+ "#URL\n\tID=2\n\tNAME=First's page\n\tURL=http://first.example.com/\n\tCREATED=1230000001\n\tDESCRIPTION=First description\n\tICONFILE=first.ico\n\n"
				+ "#URL\n\tID=3\n\tNAME=Held again\n\tURL=http://held.example.com/\n\tCREATED=1230000002\n\n"
				+ "#URL\n\tID=4\n\tNAME=Second\n\tURL=https://second.example.com/\n\tCREATED=1230000003\n\n-\n");
			Form1 form = Run(dir, zip, adr);
			// ID 3 is skipped because its URL is already stored, though its name differs. The
			// folder adds nothing, so two rows are added. The apostrophe is dropped, and CREATED,
			// DESCRIPTION and ICONFILE land in the created, description and favicon columns.
			Assert.Equal(new[] {
				"Held|http://held.example.com/|||||1|",
				"Firsts page|http://first.example.com/|0|0|1230000001|First description|1|first.ico",
				"Second|https://second.example.com/|0|0|1230000003||1|" }, Rows(zip));
			Assert.EndsWith("Přidáno 2 záznamů.\r\nArchiv aktualizován.", form.status_txt.Text);
			form.Dispose();
		}

		[Fact]
		public void FirefoxJsonAddsMissingHttpUrls()
		{
			string dir = NewFolder();
			string zip = MakeBackup(dir);
			string json = Path.Combine(dir, "bookmarks.json");
			File.WriteAllText(json, "{\"title\":\"\",\"id\":1,\"type\":\"text/x-moz-place-container\",\"root\":\"placesRoot\",\"children\":["
				+ "{\"title\":\"Menu\",\"id\":2,\"parent\":1,\"type\":\"text/x-moz-place-container\",\"children\":["
				+ "{\"title\":\"Tom's page\",\"id\":3,\"parent\":2,\"type\":\"text/x-moz-place\",\"uri\":\"http://tom.example.com/\"},"
				+ "{\"title\":\"Secure\",\"id\":4,\"parent\":2,\"type\":\"text/x-moz-place\",\"uri\":\"https://secure.example.com/\"},"
				+ "{\"title\":\"\",\"id\":5,\"parent\":2,\"type\":\"text/x-moz-place\",\"uri\":\"http://untitled.example.com/\"},"
				+ "{\"title\":\"Files\",\"id\":6,\"parent\":2,\"type\":\"text/x-moz-place\",\"uri\":\"ftp://files.example.com/\"},"
				+ "{\"title\":\"Held\",\"id\":7,\"parent\":2,\"type\":\"text/x-moz-place\",\"uri\":\"http://held.example.com/\"},"
				+ "{\"title\":\"Last\",\"id\":8,\"parent\":2,\"type\":\"text/x-moz-place\",\"uri\":\"http://last.example.com/\"}]}]}\n");
			Form1 form = Run(dir, zip, json);
			// The ftp entry is skipped and the held URL is not repeated. The empty title is stored
			// as empty, and created stays empty because the JSON carries no such value.
			Assert.Equal(new[] {
				"Held|http://held.example.com/|||||1|",
				"Toms page|http://tom.example.com/|0|0|||1|",
				"Secure|https://secure.example.com/|0|0|||1|",
				"|http://untitled.example.com/|0|0|||1|",
				"Last|http://last.example.com/|0|0|||1|" }, Rows(zip));
			Assert.EndsWith("Archiv aktualizován.", form.status_txt.Text);
			form.Dispose();
		}

		[Fact]
		public void MissingBookmarksFileStopsWithMessage()
		{
			string dir = NewFolder();
			string zip = MakeBackup(dir);
			byte[] before = File.ReadAllBytes(zip);
			string missing = Path.Combine(dir, "missing.adr");
			string title = null;
			Timer timer = new Timer { Interval = 200 };
			// Looks for any open form other than Form1, which here is the message box. It records
			// the box's caption and closes it so the click can finish.
			timer.Tick += (s, e) =>
			{
				foreach (Form open in Application.OpenForms)
				{
					if (!(open is Form1))
					{
						timer.Stop();
						title = open.Text;
						open.Close();
						return;
					}
				}
			};
			timer.Start();
			Run(dir, zip, missing).Dispose();
			Assert.Equal("Chyba !!!", title);
			// A failed run neither creates the bookmarks file nor rewrites the archive; the
			// byte-for-byte comparison proves the latter.
			Assert.False(File.Exists(missing));
			Assert.Equal(before, File.ReadAllBytes(zip));
		}

		private static string NewFolder()
		{
			// A random name gives each test its own folder. The app subfolder becomes the form's
			// AppDir.
			string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			Directory.CreateDirectory(Path.Combine(dir, "app"));
			return dir;
		}

		// A LastBackup.zip whose first entry is a database from stubs/bookmarks.sql holding one bookmark.
		private static string MakeBackup(string dir)
		{
			string db = Path.Combine(dir, "browser.db");
			using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + db))
			{
				conn.Open();
				SQLiteCommand cmd = conn.CreateCommand();
				// The schema script and the one held row run as a single batch on the new
				// database.
				cmd.CommandText = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "bookmarks.sql"))
					+ "INSERT INTO bookmarks (title, url, bookmark) VALUES ('Held', 'http://held.example.com/', 1);";
				cmd.ExecuteNonQuery();
			}
			string zip = Path.Combine(dir, "LastBackup.zip");
			using (ZipArchive archive = ZipFile.Open(zip, ZipArchiveMode.Create))
			{
				archive.CreateEntryFromFile(db, "browser.db");
				// A second entry is added so Rows can check that the rewrite keeps the other
				// archive entries in their order.
				archive.CreateEntryFromFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "bookmarks.sql"), "other.sql");
			}
			// Only the copy inside the archive remains, so the form can work from nothing but the
			// zip.
			File.Delete(db);
			return zip;
		}

		// Drives the form as a user does: both paths filled in, then "proveď ...".
		private static Form1 Run(string dir, string zip, string bookmarks)
		{
			Form1 form = new Form1();
			form.AppDir = Path.Combine(dir, "app");
			form.Show();
			form.db_txt.Text = zip;
			form.opera_txt.Text = bookmarks;
			form.Button3.PerformClick();
			return form;
		}

		// The bookmarks rows of the database read back out of the archive, the other entry checked kept.
		private static List<string> Rows(string zip)
		{
			// Extracting with overwrite set lets Rows be called more than once for the same
			// archive.
			string db = Path.Combine(Path.GetDirectoryName(zip), "check.db");
			using (ZipArchive archive = ZipFile.OpenRead(zip))
			{
				Assert.Equal(new[] { "browser.db", "other.sql" }, new[] { archive.Entries[0].FullName, archive.Entries[1].FullName });
				archive.Entries[0].ExtractToFile(db, true);
			}
			List<string> rows = new List<string>();
			using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + db))
			{
				conn.Open();
				SQLiteCommand cmd = conn.CreateCommand();
				// printf turns NULL into an empty string. The seeded row therefore shows empty
				// visits and date, while added rows show 0.
				cmd.CommandText = "SELECT printf('%s|%s|%s|%s|%s|%s|%s|%s', title, url, visits, date, created, description, bookmark, favicon) FROM bookmarks ORDER BY _id";
				SQLiteDataReader reader = cmd.ExecuteReader();
				while (reader.Read())
				{
					rows.Add(reader.GetString(0));
				}
			}
			return rows;
		}
	}
}
