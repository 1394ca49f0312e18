// Stand-in for BandObjectLib, which hosts a Windows Forms control as a band object in Internet
// Explorer. Neither can be had here: this holds only what the toolbar uses, the host puts the
// control into a window of its own, and Explorer prints what it is asked to open.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BandObjectLib
{
	[Flags]
	public enum BandObjectStyle
	{
		Horizontal = 1,
		ExplorerToolbar = 2
	}

	// Internet Explorer's values for Navigate's flags.
	public enum BrowserNavConstants
	{
		navOpenInNewWindow = 0x1,
		navOpenInBackgroundTab = 0x1000
	}

	[AttributeUsage( AttributeTargets.Class )]
	public class BandObjectAttribute : Attribute
	{
		public BandObjectAttribute( string name, BandObjectStyle style )
		{
		}

		public string HelpText { get; set; }
	}

	public class BandObject : UserControl
	{
		public WebBrowserClass Explorer = new WebBrowserClass();

		public Size MinSize { get; set; }

		public string Title { get; set; }
	}

	// Stands for Internet Explorer's browser.
	public class WebBrowserClass
	{
		public void Navigate( string url, ref object flags, ref object targetFrameName, ref object postData, ref object headers )
		{
			Console.WriteLine( "Navigate " + url + " " + flags );
		}
	}
}
