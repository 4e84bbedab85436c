/*
 * Merges browser bookmarks into a SQLite bookmarks table kept inside a zip backup. Two pickers
 * fill the archive path and the bookmarks-file path. The run button then extracts the archive into
 * the application folder with rozbal, which repoints db_file at the extracted database while
 * ZipFile keeps the archive path. The bookmarks file is parsed as a one-line JSON export or as an
 * Opera hotlist, chosen by the last four characters of its path, and each address not yet in the
 * table is inserted (JSON only takes addresses starting with http). Finally the connection is
 * closed and UpdateZip writes the folder's files back into the same archive, so rozbal must run
 * first in each pass.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.IO;
using System.Data.SQLite;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using ComponentAce.Compression.Archiver;
using ComponentAce.Compression.ZipForge;

namespace BookmarkSync
{
	/// <summary>
	/// Designer-style form whose control property setters attach the Click handlers; the public
	/// string fields carry one Opera entry's values across the lines of the parse loop.
	/// </summary>
	[Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
	public class Form1 : System.Windows.Forms.Form
	{

		public Form1()
		{
            // The Load handler is hooked before InitializeComponent, and AppDir is captured before
            // any button can run; it is the folder that rozbal extracts into and UpdateZip packs
            // from.
            Load += new System.EventHandler(Form1_Load);
            AppDir = System.Windows.Forms.Application.StartupPath;
            InitializeComponent();
        }

        //Form overrides dispose to clean up the component list.
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
		{
			try {
				if (disposing && components != null) {
					components.Dispose();
				}
			}
			finally {
				// base.Dispose runs in finally so the form is released even if disposing the
				// components container throws.
				base.Dispose(disposing);
			}
		}

		//Required by the Windows Form Designer

		private System.ComponentModel.IContainer components;

		//NOTE: The following procedure is required by the Windows Form Designer
		//It may be modified using the Windows Form Designer.  
		//Do not modify it using the code editor.
		[System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.Label1 = new System.Windows.Forms.Label();
            this.db_txt = new System.Windows.Forms.TextBox();
            this.Button1 = new System.Windows.Forms.Button();
            this.Button2 = new System.Windows.Forms.Button();
            this.opera_txt = new System.Windows.Forms.TextBox();
            this.Label2 = new System.Windows.Forms.Label();
            this.Button3 = new System.Windows.Forms.Button();
            this.status_txt = new System.Windows.Forms.TextBox();
            this.Label3 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // Label1
            // 
            this.Label1.AutoSize = true;
            this.Label1.Location = new System.Drawing.Point(7, 9);
            this.Label1.Name = "Label1";
            this.Label1.Size = new System.Drawing.Size(97, 13);
            this.Label1.TabIndex = 0;
            this.Label1.Text = "Soubor z databází:";
            // 
            // db_txt
            // 
            this.db_txt.Location = new System.Drawing.Point(4, 25);
            this.db_txt.Name = "db_txt";
            this.db_txt.Size = new System.Drawing.Size(811, 20);
            this.db_txt.TabIndex = 1;
            // 
            // Button1
            // 
            this.Button1.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.Button1.Location = new System.Drawing.Point(827, 25);
            this.Button1.Name = "Button1";
            this.Button1.Size = new System.Drawing.Size(64, 20);
            this.Button1.TabIndex = 2;
            this.Button1.Text = "vyber ...";
            this.Button1.UseVisualStyleBackColor = true;
            // 
            // Button2
            // 
            this.Button2.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.Button2.Location = new System.Drawing.Point(827, 64);
            this.Button2.Name = "Button2";
            this.Button2.Size = new System.Drawing.Size(64, 20);
            this.Button2.TabIndex = 5;
            this.Button2.Text = "vyber ...";
            this.Button2.UseVisualStyleBackColor = true;
            // 
            // opera_txt
            // 
            this.opera_txt.Location = new System.Drawing.Point(4, 64);
            this.opera_txt.Name = "opera_txt";
            this.opera_txt.Size = new System.Drawing.Size(811, 20);
            this.opera_txt.TabIndex = 4;
            // 
            // Label2
            // 
            this.Label2.AutoSize = true;
            this.Label2.Location = new System.Drawing.Point(7, 48);
            this.Label2.Name = "Label2";
            this.Label2.Size = new System.Drawing.Size(83, 13);
            this.Label2.TabIndex = 3;
            this.Label2.Text = "Soubor záložek:";
            // 
            // Button3
            // 
            this.Button3.Location = new System.Drawing.Point(818, 99);
            this.Button3.Name = "Button3";
            this.Button3.Size = new System.Drawing.Size(75, 23);
            this.Button3.TabIndex = 6;
            this.Button3.Text = "proveď ...";
            this.Button3.UseVisualStyleBackColor = true;
            // 
            // status_txt
            // 
            this.status_txt.Location = new System.Drawing.Point(4, 137);
            this.status_txt.Multiline = true;
            this.status_txt.Name = "status_txt";
            this.status_txt.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.status_txt.Size = new System.Drawing.Size(889, 90);
            this.status_txt.TabIndex = 7;
            this.status_txt.WordWrap = false;
            // 
            // Label3
            // 
            this.Label3.AutoSize = true;
            this.Label3.Location = new System.Drawing.Point(12, 104);
            this.Label3.Name = "Label3";
            this.Label3.Size = new System.Drawing.Size(0, 13);
            this.Label3.TabIndex = 8;
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(897, 231);
            this.Controls.Add(this.Label3);
            this.Controls.Add(this.status_txt);
            this.Controls.Add(this.Button3);
            this.Controls.Add(this.Button2);
            this.Controls.Add(this.opera_txt);
            this.Controls.Add(this.Label2);
            this.Controls.Add(this.Button1);
            this.Controls.Add(this.db_txt);
            this.Controls.Add(this.Label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "Form1";
            this.Text = "BookmarkSync";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

		internal virtual System.Windows.Forms.Label Label1 {
            get {
                return _Label1;
            }
            set {
                _Label1 = value;
            }
        }

        private System.Windows.Forms.Label _Label1;
        internal virtual System.Windows.Forms.TextBox db_txt {
            get {
                return _db_txt;
            }
            set {
                _db_txt = value;
            }
        }

        private System.Windows.Forms.TextBox _db_txt;
        internal virtual System.Windows.Forms.Button Button1 {
            get {
                return _Button1;
            }
            // The setter moves the Click handler from the old button to the new one, so the
            // assignment in InitializeComponent is what connects Button1 to Button1_Click;
            // assigning null just detaches it.
            set {
                System.EventHandler handler = new System.EventHandler(Button1_Click);
                if (_Button1 !=null)
                {
                    _Button1.Click -= handler;
                          }
                _Button1 = value;
                if (_Button1 !=null)
                {
                    _Button1.Click += handler;
                          }
            }
        }

        private System.Windows.Forms.Button _Button1;
        internal virtual System.Windows.Forms.Button Button2 {
            get {
                return _Button2;
            }
            // Same handler transfer as Button1, binding Button2 to Button2_Click.
            set {
                System.EventHandler handler = new System.EventHandler(Button2_Click);
                if (_Button2 !=null)
                {
                    _Button2.Click -= handler;
                          }
                _Button2 = value;
                if (_Button2 !=null)
                {
                    _Button2.Click += handler;
                          }
            }
        }

        private System.Windows.Forms.Button _Button2;
        internal virtual System.Windows.Forms.TextBox opera_txt {
            get {
                return _opera_txt;
            }
            set {
                _opera_txt = value;
            }
        }

        private System.Windows.Forms.TextBox _opera_txt;
        internal virtual System.Windows.Forms.Label Label2 {
            get {
                return _Label2;
            }
            set {
                _Label2 = value;
            }
        }

        private System.Windows.Forms.Label _Label2;
        internal virtual System.Windows.Forms.Button Button3 {
            get {
                return _Button3;
            }
            // Same handler transfer as Button1, binding Button3 to Button3_Click, which performs
            // the whole import.
            set {
                System.EventHandler handler = new System.EventHandler(Button3_Click);
                if (_Button3 !=null)
                {
                    _Button3.Click -= handler;
                          }
                _Button3 = value;
                if (_Button3 !=null)
                {
                    _Button3.Click += handler;
                          }
            }
        }

        private System.Windows.Forms.Button _Button3;
        internal virtual System.Windows.Forms.TextBox status_txt {
            get {
                return _status_txt;
            }
            set {
                _status_txt = value;
            }
        }

        private System.Windows.Forms.TextBox _status_txt;
        internal virtual System.Windows.Forms.Label Label3 {
            get {
                return _Label3;
            }
            set {
                _Label3 = value;
            }
        }

        private System.Windows.Forms.Label _Label3;
        /// <summary>
        /// Per-entry values for the Opera parse. After each entry, visits, dates, description,
        /// bookmark and favicon go back to their defaults, while ID, Title, Url and Created2 keep
        /// their values until a later line overwrites them.
        /// </summary>
        public string ID;
        public string Title;
        public string Url;
        public string Created2;
        public string visits = "0";
        public string dates = "0";
        public string description;
        public string bookmark = "1";
        public string favicon;

        /// <summary>
        /// ZipFile holds the archive path for UpdateZip. db_file starts as the archive path and is
        /// switched to the extracted database path inside rozbal.
        /// </summary>
        public string ZipFile;
        public string AppDir;
        public string directory;
        public string db_file;
        /// <summary>
        /// citac counts inserted rows for the status log; Button3_Click sets it back to 0 at the
        /// end of a completed run.
        /// </summary>
        public int citac;
        public string sfilename;
        /// <summary>
        /// find_carka is scratch space for quote and separator positions in the JSON branch.
        /// </summary>
        public int find_carka;
        private void Button1_Click(object sender, System.EventArgs e)
        {
            OpenFileDialog f = new OpenFileDialog();
            // Only files named exactly LastBackup.zip are offered. The path is also put into
            // db_txt, which Button3_Click reads back, so a hand-typed path works too.
            f.Filter = "Soubor MyBackup Pro|LastBackup.zip";
            DialogResult r = f.ShowDialog();
            if (r == DialogResult.OK)
            {
                db_txt.Text = f.FileName;
                db_file = f.FileName;
            }
        }

        private void Button2_Click(object sender, System.EventArgs e)
        {
            OpenFileDialog d = new OpenFileDialog();
            // The extension decides which parser runs later, so the filter limits the choice to
            // .adr and .json; as with db_txt, Button3_Click reads opera_txt rather than sfilename.
            d.Filter = "Všechny soubory|*.adr;*.json|Opera Bookmarks (*.adr)|*.adr|Firefox Bookmarks (*.json)|*.json";
            DialogResult r = d.ShowDialog();
            if (r == DialogResult.OK)
            {
                opera_txt.Text = d.FileName;
                sfilename = d.FileName;
            }
        }

        private void Button3_Click(object sender, System.EventArgs e)
        {
            // The log box is unlocked and emptied so this run's log starts clean; it is locked
            // again at the end, but the early returns below leave it editable.
            status_txt.ReadOnly = false;
            status_txt.Clear();

            // Path to zipped backup
            db_file = db_txt.Text;
            sfilename = opera_txt.Text;

            // rozbal must run before the connection opens, because it extracts the database and
            // replaces db_file with the extracted path that the connection string uses.
            rozbal();
            status_txt.Text = status_txt.Text + "\r\nArchiv rozbalen.";
            status_txt.SelectionStart = status_txt.TextLength;
            status_txt.ScrollToCaret();

            string iprvni;
            string flini;
            string flin;
            string sheader;

            // Create file stream for input.
            FileStream m_fStream;
            try
            {
                // The bookmarks file is opened before the database, so a bad path stops the run
                // with a message before any connection exists; the archive has already been
                // extracted by then.
                m_fStream = new FileStream(sfilename, FileMode.Open, FileAccess.Read, FileShare.Read);
            }
            catch (Exception)
            {
                Interaction.MsgBox("Nepodařilo se otevřít soubor záložek,\r\nProsím zkontrolujte cestu.", MsgBoxStyle.Critical, "Chyba !!!");
                return;
            }

            StreamReader os;

            //open connection
            SQLiteConnection conn = new SQLiteConnection();
            SQLiteCommand cmd,cmd2;
            SQLiteDataReader reader;
            cmd = new SQLiteCommand();
            cmd2 = new SQLiteCommand();

            os = new StreamReader(m_fStream);
            try
            {
                conn.ConnectionString = "Data Source=" + db_file + ";";
                conn.Open();
            }
            catch (Exception)
            {
                Interaction.MsgBox("Nepodařilo se otevřít soubor databáze,\r\nprosím zkontrolujte cestu.", MsgBoxStyle.Critical, "Chyba !!!");
                // The reader and stream are closed here because nothing else releases them on this
                // early return.
                os.Close();
                m_fStream.Close();
                return;
            }

            // The path's last four characters pick the branch. "x.json" gives "json"; an .adr path
            // gives ".adr" and falls to the Opera parser, as does any other ending. A path shorter
            // than four characters makes Substring throw.
            switch (sfilename.Substring(sfilename.Length - 4))
            {
                case "json":
                    string h;

                    // Only the first line is read, so the whole JSON export must sit on that
                    // single line; any later lines are ignored.
                    h = os.ReadLine();
                    int find_title = 0;
                    // These values are the same for every JSON insert: zero visits and date, empty
                    // created, description and favicon, and bookmark 1.
                    int visits2 = 0;
                    int cas = 0;
                    string description2 = "";
                    int bookmark2 = 1;
                    string datemo = "";
                    string favicon2 = "";
                    string namemo;
                    string urlmo;
                    string uz;

                    // Walks a JSON export that sits on one line. Each pass takes the text up to
                    // the second "title" key, or to the end for the last node, as one node and
                    // then removes it from the front of h, until no "title" key is left.
                    while (h.IndexOf("\"title\"") != -1)
                    {
                    find_title = h.IndexOf("\"title\"");
                    // Starting the second search at find_title + 8 moves past the 7-character
                    // "title" key, so the search finds the next node's key rather than the same
                    // one.
                    int find_next_title = h.IndexOf("\"title\"", find_title + 8);
                    // With no later "title" key the node runs to the end of h, so the Remove below
                    // empties h and the loop ends.
                    if (find_next_title == -1) find_next_title = h.Length;

                    // Strings.Mid is 1-based. Taking find_next_title characters from position 1
                    // covers exactly the text before the next "title" key, so the "uri" search
                    // cannot spill into the following node.
                    uz = Strings.Mid(h, 1, find_next_title);
                    if (uz.IndexOf("\"uri\"") != -1)
                    {
                        // The "uri" value starts 7 characters after the key's 0-based index (the
                        // key plus colon and quote), so adding 8 gives its 1-based position for
                        // Strings.Mid. A key at index 20 puts the value at index 27, which is
                        // position 28, and Mid(h, 28, 4) reads its first four characters.
                        int surl = uz.IndexOf("\"uri\"")+8;
                        urlmo = Strings.Mid(h, surl, 4);

                        // Only addresses beginning with http are imported. Nodes with other
                        // schemes are skipped, but they are still removed from h below.
                        if (urlmo == "http")
                        {
                            // When h begins with the "title" key, as it does after each Remove,
                            // index 9 is the first character of its value. The title therefore
                            // runs from there to the next "," separator, and apostrophes are
                            // stripped as in the Opera branch.
                            find_carka = h.IndexOf("\",\"", 9);
                            namemo = Strings.Mid(h, 10, find_carka-9);
                            if (namemo.IndexOf("'") != -1)
                            {
                                namemo = namemo.Replace("'", "");
                            }
                            // Used as a 0-based index, surl is one past the value's start, and the
                            // first quote found from there ends the address. For a value at
                            // indexes 27 to 34 with its quote at 35, Mid(uz, 28, 35 - 27) returns
                            // those 8 characters.
                            find_carka = uz.IndexOf("\"", surl);
                            urlmo = Strings.Mid(uz, surl, find_carka-(surl - 1));
                            // Fresh commands are created per node so each carries only its own
                            // parameters; they and the reader are disposed at the end of the node.
                            cmd = conn.CreateCommand();
                            cmd2 = conn.CreateCommand();
                            cmd.CommandText = "SELECT * FROM bookmarks WHERE url = @url";
                            cmd.Parameters.AddWithValue("@url", urlmo ?? "");
                            reader = cmd.ExecuteReader();
                            // A new row is inserted only when the lookup by url finds no row (or a
                            // DBNull url). This is what keeps an address already in the backup from
                            // being added twice.
                            if (!reader.Read() || Information.IsDBNull(reader["url"]))
                            {
                                cmd2.CommandText = "INSERT INTO bookmarks (title, url, visits, date, created, description, bookmark, favicon) VALUES (@title, @url, @visits, @date, @created, @description, @bookmark, @favicon)";
                                cmd2.Parameters.AddWithValue("@title", namemo ?? "");
                                cmd2.Parameters.AddWithValue("@url", urlmo ?? "");
                                cmd2.Parameters.AddWithValue("@visits", Convert.ToString(visits2));
                                cmd2.Parameters.AddWithValue("@date", Convert.ToString(cas));
                                cmd2.Parameters.AddWithValue("@created", datemo);
                                cmd2.Parameters.AddWithValue("@description", description2);
                                cmd2.Parameters.AddWithValue("@bookmark", Convert.ToString(bookmark2));
                                cmd2.Parameters.AddWithValue("@favicon", favicon2);
                                cmd2.ExecuteNonQuery();
                                citac += 1;
                                // The caret is placed at the start of the new log line before
                                // scrolling. Refresh repaints the box inside the loop so progress
                                // shows while the UI thread is busy.
                                int caret2 = status_txt.TextLength + 1;
                                status_txt.Text = status_txt.Text + "Vložen záznam " + Convert.ToString(citac) + " - Url - " + urlmo + "\r\n";
                                status_txt.SelectionStart = caret2;
                                status_txt.ScrollToCaret();
                                status_txt.Refresh();
                            }
                            reader.Dispose();
                            cmd.Dispose();
                            cmd2.Dispose();

                        }//END if urlmo=http
                    }//END if URI
                    // Removing the consumed prefix makes the next pass see the following node as
                    // the start of h.
                    h = h.Remove(0, find_next_title);
                    }
                    break;
                default:
                    // Cte radek po radku
                    flin = os.ReadLine();
                    // The first line must contain this header text somewhere in it; otherwise the
                    // run stops before any row is inserted, closing the connection, reader and
                    // stream.
                    sheader = "Opera Hotlist version 2.0";

                    // prvni radek se testuje zdali je ve spravnem formatu
                    if (flin.IndexOf(sheader) == -1)
                    {
                        Interaction.MsgBox("Soubor " + sfilename + " není souborem záložek opery.\r\nVyberte správný soubor.", MsgBoxStyle.Critical, "Chyba !!!");
                        conn.Close();
                        os.Close();
                        m_fStream.Close();
                        return;
                    }

                    // Only lines containing #URL start an entry; every other line at this level is
                    // read and skipped.
                    while (!os.EndOfStream)
                    {
                        // Cte radek po radku
                        flin = os.ReadLine();
                        string test = "#URL";
                        string sID = "ID";
                        string sname = "NAME";
                        string surl = "URL";
                        string screated = "CREATED";
                        string sicon = "ICONFILE";
                        string sdescription = "DESCRIPTION";

                        // Test jestli se jedna o tag url
                        if (flin.IndexOf(test) != -1)
                        {
                            // 2x nulova promenna pro jejich zneplatneni
                            iprvni = "0";
                            // flini is the inner loop's stop flag: it stays "0" until the switch
                            // meets a blank line.
                            flini = "0";
                            // Cyklus dokud Flini neni ""
                            while (flini != "")
                            {
                                // Cte dalsi radky
                                flin = os.ReadLine() ?? "";
                                // Test jestli se jedna o tag ID
                                if (flin.IndexOf(sID) == 1)
                                {
                                    iprvni = "ID";
                                }

                                // Test jestli se jedna o tag name
                                if (flin.IndexOf(sname) == 1)
                                {
                                    iprvni = "NAME";
                                }

                                // Test jestli se jedna o tag url
                                if (flin.IndexOf(surl) == 1)
                                {
                                    iprvni = "URL";
                                }

                                // Test jestli se jedna o tag created
                                if (flin.IndexOf(screated) == 1)
                                {
                                    iprvni = "CREATED";
                                }
                                // Test jestli se jedna o tag ICON nebo ICONFILE (opera neco contuje?)
                                if (flin.IndexOf(sicon) == 1)
                                {
                                    iprvni = "ICONFILE";
                                }

                                // Test jestli se jedna o tag description
                                if (flin.IndexOf(sdescription) == 1)
                                {
                                    iprvni = "DESCRIPTION";
                                }

                                // Test jestli v radku je cokoliv - plati to pro prazdne radky v konci
                                if (flin == "")
                                {
                                    iprvni = "";
                                }

                                switch (iprvni)
                                {
                                    case "ID":
                                        // Test jestli se jedna o tag id
                                        // jelikoz to je v poradi na prvnim miste a lze to pouzit, protoze
                                        // opera je dava do poradi a proto vim, ze urlko bude vzdy na konci radku.
                                        ID = flin.Substring(sID.Length + 2);
                                        break;
                                    case "NAME":
                                        // Test jestli se jedna o tag name
                                        // v name jsou stejne upravy nahore
                                        Title = flin.Substring(sname.Length + 2);
                                        // Apostrophes are removed from titles; the JSON branch
                                        // does the same.
                                        if (Title.IndexOf("'") != -1)
                                        {
                                            Title = Title.Replace("'", "");
                                        }
                                        break;
                                    case "URL":
                                        // Test jestli se jedna o tag url
                                        // v url se hleda url adresa
                                        Url = flin.Substring(surl.Length + 2);
                                        break;
                                    case "CREATED":
                                        // Test jestli se jedna o tag created
                                        // v created se hleda datum vytvoreni
                                        Created2 = flin.Substring(screated.Length + 2);
                                        break;
                                    case "ICONFILE":
                                        // Test jestli se jedna o tag ICON nebo ICONFILE (opera neco contuje?)
                                        // v icon se hleda jestli obsahuje v nazvu xx.gif
                                        if ((flin.Substring(sicon.Length + 2) == "Bookmark Unvisited"))
                                        {
                                            favicon = "";
                                        }
                                        else
                                        {
                                            favicon = flin.Substring(sicon.Length + 2);
                                        }
                                        break;
                                    case "DESCRIPTION":
                                        // Test jestli se jedna o tag description
                                        // v description se hleda popis ze stranky
                                        description = flin.Substring(sdescription.Length + 2);
                                        // Descriptions longer than 255 characters are cut to their
                                        // first 120 plus four dots, so a 300-character text
                                        // becomes 124 characters. Texts of 255 or fewer are kept
                                        // whole.
                                        if (Strings.Len(description) > 255)
                                        {
                                            description = Strings.Mid(description, 1, 120) + "....";
                                        }
                                        break;
                                    case "":
                                        // jelikoz se jedna o posledni radky, tzn je definovana promena iprvni na ""
                                        // Flini dostane hodnotu "" a dojde k ukonceni cyklu
                                        flini = "";
                                        break;
                                }

                                // Resetting to "nic" means a following line that matches no key
                                // falls through the switch, instead of repeating the previous
                                // key's case.
                                iprvni = "nic";
                            }
                            // The entry is saved once its closing blank line is reached. The
                            // lookup and insert mirror the JSON branch, but take the field values
                            // and do not require an http address.
                            cmd = conn.CreateCommand();
                            cmd2 = conn.CreateCommand();

                            /*
                             * Zde se nachazi vkladani hodnot do databaze
                             */

                            cmd.CommandText = "SELECT * FROM bookmarks WHERE url = @url";
                            cmd.Parameters.AddWithValue("@url", Url ?? "");
                            reader = cmd.ExecuteReader();
                            if (!reader.Read() || Information.IsDBNull(reader["url"]))
                            {
                                cmd2.CommandText = "INSERT INTO bookmarks (title, url, visits, date, created, description, bookmark, favicon) VALUES (@title, @url, @visits, @date, @created, @description, @bookmark, @favicon)";
                                cmd2.Parameters.AddWithValue("@title", Title ?? "");
                                cmd2.Parameters.AddWithValue("@url", Url ?? "");
                                cmd2.Parameters.AddWithValue("@visits", visits ?? "");
                                cmd2.Parameters.AddWithValue("@date", dates ?? "");
                                cmd2.Parameters.AddWithValue("@created", Created2 ?? "");
                                cmd2.Parameters.AddWithValue("@description", description ?? "");
                                cmd2.Parameters.AddWithValue("@bookmark", bookmark ?? "");
                                cmd2.Parameters.AddWithValue("@favicon", favicon ?? "");
                                cmd2.ExecuteNonQuery();
                                citac += 1;
                                int caret = status_txt.TextLength + 1;
                                status_txt.Text = status_txt.Text + "Vložen záznam " + Convert.ToString(citac) + " - Url - " + Url + "\r\n";
                                status_txt.SelectionStart = caret;
                                status_txt.ScrollToCaret();
                                status_txt.Refresh();
                            }
                            reader.Dispose();
                            cmd.Dispose();
                            cmd2.Dispose();
                            // Only these five fields are reset. Title, Url and Created2 keep this
                            // entry's values, so a following entry that lacks those lines reuses
                            // them.
                            visits = "0";
                            dates = "0";
                            description = "";
                            bookmark = "1";
                            favicon = "";
                        }
                    }
                    break;
            }
            // Each entry's reader and commands are disposed in the loops; these two calls cover
            // the pair made before them. The connection must be closed before UpdateZip so the
            // database file is fully written when it is packed back.
            cmd.Dispose();
            cmd2.Dispose();
            conn.Close();
            os.Close();
            m_fStream.Close();
            status_txt.Text = status_txt.Text + "\r\nPřidáno " + Convert.ToString(citac) + " záznamů.";
            status_txt.SelectionStart = status_txt.TextLength;
            status_txt.ScrollToCaret();
            // UpdateZip uses the ZipFile path that rozbal saved, so the updated database goes back
            // into the archive it came from.
            UpdateZip();
            status_txt.Text = status_txt.Text + "\r\nArchiv aktualizován.";
            status_txt.SelectionStart = status_txt.TextLength;
            status_txt.ScrollToCaret();
            status_txt.ReadOnly = true;
            citac = 0;
        }

        private void Form1_Load(System.Object sender, System.EventArgs e)
        {
            // Label3 shows the product version; the log box starts read-only, and Button3_Click
            // unlocks it only while it runs.
            Label3.Text = "BookmarkSync " + System.Windows.Forms.Application.ProductVersion + " © Karel Dvorak 2009 www.kdvorak.example";
            status_txt.ReadOnly = true;
        }

        /// <summary>
        /// Opens the archive at db_file and extracts every entry into AppDir. It then repoints
        /// db_file at AppDir plus the name of the first entry FindFirst matched, so with several
        /// entries only that first name becomes the database path.
        /// </summary>
        public void rozbal()
        {
            // This will hold the name of the file recovered from the archive.
            ArchiveItem afs;
            afs = new ArchiveItem();

            // Initialize ZipForge object
            ZipForge zipf = new ZipForge();
            // ZipFile keeps the archive path because db_file is overwritten below, and UpdateZip
            // needs the archive path later.
            ZipFile = db_file; // Path to zipped backup

            zipf.FileName = ZipFile;
            zipf.OpenArchive(FileMode.Open);
            // Setting BaseDir to AppDir makes the application folder the extraction target.
            zipf.BaseDir = AppDir;

            zipf.FindFirst("*.*", ref afs);
            zipf.ExtractFiles("*.*");
            // Replace db_file with the extracted file
            db_file = AppDir + @"\" + afs.FileName;

            zipf.CloseArchive();
        }

        /// <summary>
        /// Reopens the archive named in ZipFile and, with BaseDir at AppDir, updates its entries
        /// from the files there that match *.*, always overwriting. It must run after rozbal, which
        /// sets ZipFile, and after the database connection is closed.
        /// </summary>
        public void UpdateZip()
        {
            // Initialize ZipForge object
            ZipForge zipf = new ZipForge();

            zipf.FileName = ZipFile;
            zipf.OpenArchive(FileMode.Open);
            zipf.BaseDir = AppDir;
            zipf.Options.Overwrite = OverwriteMode.Always;
            zipf.UpdateFiles("*.*");
            zipf.CloseArchive();
        }
    }

}
