/*
 * Sets up the Windows Forms application object. Main hands the command line to one shared
 * MyApplication instance. On Run that instance builds Form1 as its main form, saves settings on
 * exit and stops once that form closes.
 */
namespace BookmarkSync.My
{
	[global::System.Runtime.CompilerServices.CompilerGenerated()]
	[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
	internal class MyApplication : global::Microsoft.VisualBasic.ApplicationServices.WindowsFormsApplicationBase
	{

		[global::System.STAThread()]
		[global::System.Diagnostics.DebuggerHiddenAttribute()]
		internal static void Main(string[] Args)
		{
			// Runs the single instance held by MyProject, so code reading MyProject.Application
			// during the run sees this same context and main form.
			My.MyProject.Application.Run(Args);
		}

		[global::System.Diagnostics.DebuggerStepThroughAttribute()]
		public MyApplication() : base(global::Microsoft.VisualBasic.ApplicationServices.AuthenticationMode.Windows)
		{
			this.SaveMySettingsOnExit = true;
			// Closing Form1 ends Run even if other windows are still open, which the tests rely on
			// to get control back.
			this.ShutdownStyle = global::Microsoft.VisualBasic.ApplicationServices.ShutdownMode.AfterMainFormCloses;
		}

		[global::System.Diagnostics.DebuggerStepThroughAttribute()]
		protected override void OnCreateMainForm()
		{
			this.MainForm = new global::BookmarkSync.Form1();
		}
	}

	[global::System.Runtime.CompilerServices.CompilerGenerated()]
	[global::Microsoft.VisualBasic.HideModuleNameAttribute()]
	[global::Microsoft.VisualBasic.CompilerServices.StandardModule()]
	internal sealed class MyProject
	{

		private static readonly global::BookmarkSync.My.MyApplication m_App = new global::BookmarkSync.My.MyApplication();

		[global::System.ComponentModel.Design.HelpKeywordAttribute("My.Application")]
		internal static global::BookmarkSync.My.MyApplication Application {
			get { return m_App; }
		}
	}
}
