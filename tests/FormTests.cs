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
			timer.Tick += (s, e) =>
			{
				Form1 form = Application.OpenForms.Count == 1 ? Application.OpenForms[0] as Form1 : null;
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
			Assert.Matches(@"^BookmarkSync \d+(\.\d+)+ © Karel Dvorak 2009 www\.kdvorak\.example$", line);
			Assert.True(readOnly);
		}
	}
}
