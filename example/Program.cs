// Internet Explorer creates the toolbar as a band object; here this program does that part:
// it puts a new SNSSearchToolBar into a Form and runs it.
using System;
using System.Windows.Forms;

namespace example
{
	static class Program
	{
		[STAThread]
		static void Main()
		{
			Form form = new Form();
			form.Text = "SNSSearchToolBar";
			form.ClientSize = new System.Drawing.Size( 800, 25 );
			SNSSearchToolBar.SNSSearchToolBar toolBar = new SNSSearchToolBar.SNSSearchToolBar();
			toolBar.Dock = DockStyle.Top;
			form.Controls.Add( toolBar );
			Application.Run( form );
		}
	}
}
