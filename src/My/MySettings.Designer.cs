using System;
using Microsoft.VisualBasic;

namespace BookmarkSync.My
{
	[global::System.Runtime.CompilerServices.CompilerGenerated()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "9.0.0.0")]
	[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
	internal sealed class MySettings : global::System.Configuration.ApplicationSettingsBase
	{

		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public MySettings()
		{
		}

		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		private static void AutoSaveSettings(global::System.Object sender, global::System.EventArgs e)
		{
			if (My.MyProject.Application.SaveMySettingsOnExit)
			{
				My.MySettingsProperty.Settings.Save();
			}
		}
		public static MySettings Default {
            get {
             
			if ((addedHandler == false))
			{
				object obj = addedHandlerLockObject;
				Microsoft.VisualBasic.CompilerServices.ObjectFlowControl.CheckForSyncLockOnValueType(obj);
				System.Threading.Monitor.Enter(obj);
				try
				{
					if ((addedHandler == false))
					{
						My.MyProject.Application.Shutdown += AutoSaveSettings;
						addedHandler = true;
					}
				}
				finally
				{
					System.Threading.Monitor.Exit(obj);
				}
			}
			return defaultInstance;
            }
        }
				private static bool addedHandler;

		private static object addedHandlerLockObject = new object();

		private static MySettings defaultInstance = ((MySettings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new MySettings())));
	}
}

namespace BookmarkSync.My
{
	[global::System.Runtime.CompilerServices.CompilerGenerated()]
	[global::Microsoft.VisualBasic.HideModuleNameAttribute()]
	[global::Microsoft.VisualBasic.CompilerServices.StandardModule()]
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	[global::System.ComponentModel.Design.HelpKeywordAttribute("My.Settings")]
	internal sealed class MySettingsProperty
	{

		[global::System.ComponentModel.Design.HelpKeywordAttribute("My.Settings")]
		internal static global::BookmarkSync.My.MySettings Settings {
			get { return global::BookmarkSync.My.MySettings.Default; }
		}
	}
}
