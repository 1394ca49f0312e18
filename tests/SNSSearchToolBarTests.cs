using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using SNSSearchToolBar;
using Xunit;

[assembly: CollectionBehavior( DisableTestParallelization = true )]

public class SNSSearchToolBarTests : IDisposable
{
	// The vendor's server stand-in, reached as the toolbar reaches it: through a proxy.
	static readonly string str_広告 = Path.GetTempFileName();
	/// <summary>
	/// Binding port 0 lets the system pick a free loopback port, which is released so the server
	/// thread can listen on it. The server runs in this process, so its Console lines land in each
	/// test's output. The default proxy sends the ad and ranking requests to it whatever host they
	/// name.
	/// </summary>
	static SNSSearchToolBarTests()
	{
		TcpListener free = new TcpListener( IPAddress.Loopback, 0 );
		free.Start();
		int port = ( (IPEndPoint)free.LocalEndpoint ).Port;
		free.Stop();
		new Thread( () => VendorServer.Program.Main( new string[] { port.ToString(), str_広告 } ) ) { IsBackground = true }.Start();
		WebRequest.DefaultWebProxy = new WebProxy( "http://127.0.0.1:" + port );
	}

	readonly string str_設定 = Path.Combine( Path.GetTempPath(), Guid.NewGuid().ToString() );
	readonly StringWriter output = new StringWriter();
	readonly Form form = new Form();
	ToolStrip toolStrip;

	/// <summary>
	/// On Unix, .NET takes the ApplicationData folder from XDG_CONFIG_HOME, so get_パス points into
	/// this fresh temporary folder.
	/// </summary>
	public SNSSearchToolBarTests()
	{
		// Keeps the tests away from the user's saved settings and history.
		Environment.SetEnvironmentVariable( "XDG_CONFIG_HOME", str_設定 );
		File.WriteAllText( str_広告, "" );
		Console.SetOut( output );
	}

	public void Dispose()
	{
		form.Dispose();
		if( Directory.Exists( str_設定 ) ) Directory.Delete( str_設定, true );
	}

	/// <summary>
	/// DoEvents lets the shown form finish loading before its controls are read; the ToolStrip is
	/// the toolbar's first child control.
	/// </summary>
	void Start()
	{
		form.Controls.Add( new SNSSearchToolBar.SNSSearchToolBar() );
		form.Show();
		Application.DoEvents();
		toolStrip = (ToolStrip)form.Controls[0].Controls[0];
	}

	ToolStripMenuItem Item( string button, string name )
	{
		return (ToolStripMenuItem)( (ToolStripDropDownButton)toolStrip.Items[button] ).DropDownItems[name];
	}

	ToolStripComboBox Keyword
	{
		get { return (ToolStripComboBox)toolStrip.Items["toolStripComboBox_検索キーワード"]; }
	}

	void Search( string keyword )
	{
		Keyword.Text = keyword;
		toolStrip.Items["toolStripButton_検索"].PerformClick();
	}

	[Fact]
	public void Start_ShowsSavedSitesEngineAndHistory()
	{
		Form_設定.save_設定( "checkBox_fc2", "True" );
		Form_設定.save_設定( "radioButton_yahoo", "True" );
		Form_設定.write_履歴( "dog" );
		Form_設定.write_履歴( "cat" );
		Form_設定.write_履歴( "dog" );
		Start();

		Assert.True( Item( "toolStripDropDownButton_対象SNS", "toolStripMenuItem_fc2" ).Checked );
		Assert.False( Item( "toolStripDropDownButton_対象SNS", "toolStripMenuItem_ameblo" ).Checked );
		Assert.Equal( "Yahoo", toolStrip.Items["toolStripDropDownButton_検索エンジン"].Text );
		Assert.Equal( new object[] { "dog", "cat" }, Keyword.Items.Cast<object>() );
	}

	[Fact]
	public void TargetSNS_SavesTheChosenSiteAtOnce()
	{
		Start();
		ToolStripMenuItem ameblo = Item( "toolStripDropDownButton_対象SNS", "toolStripMenuItem_ameblo" );
		ameblo.PerformClick();
		Assert.Equal( "True", Form_設定.get_設定()["checkBox_ameblo"] );
		ameblo.PerformClick();
		Assert.Equal( "False", Form_設定.get_設定()["checkBox_ameblo"] );
	}

	[Fact]
	public void SearchEngine_IsShownOnItsButtonAndSaved()
	{
		Start();
		Item( "toolStripDropDownButton_検索エンジン", "toolStripMenuItem_yahoo" ).PerformClick();
		Assert.Equal( "Yahoo", toolStrip.Items["toolStripDropDownButton_検索エンジン"].Text );
		Assert.Equal( "True", Form_設定.get_設定()["radioButton_yahoo"] );
		Assert.Equal( "False", Form_設定.get_設定()["radioButton_google"] );
	}

	[Fact]
	public void Search_OpensTheEngineUrlWithSiteFiltersAndKeepsTheKeyword()
	{
		Form_設定.save_設定( "checkBox_ameblo", "True" );
		Form_設定.save_設定( "checkBox_twitter", "True" );
		Form_設定.save_設定( "radioButton_google", "True" );
		Form_設定.save_設定( "radioButton_新しいタブ", "True" );
		Start();
		// A blank keyword opens nothing. " cat " is trimmed, each checked site becomes a site:
		// filter joined by OR, and the saved new-tab choice gives navOpenInBackgroundTab.
		Search( "  " );
		Assert.Equal( "", output.ToString() );
		Search( " cat " );
		Assert.Equal( "Navigate http://www.google.co.jp/search?q=cat+site%3aameblo.jp+OR+site%3atwitter.com&hl=ja&lr=lang_ja&ie=UTF-8&oe=UTF-8 navOpenInBackgroundTab", output.ToString().Trim() );
		Assert.Equal( "cat", Form_設定.get_履歴()[0] );
	}

	[Fact]
	public void Search_StartsOnABareEnterOnly()
	{
		Start();
		Keyword.Text = "cat";
		Keyword.Focus();
		Application.DoEvents();
		// OnKeyDown is protected, so reflection calls it on the inner ComboBox to simulate keys;
		// Shift+Enter must not search.
		MethodInfo onKeyDown = typeof( Control ).GetMethod( "OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance );
		onKeyDown.Invoke( Keyword.ComboBox, new object[] { new KeyEventArgs( Keys.Return | Keys.Shift ) } );
		Assert.Equal( "", output.ToString() );
		onKeyDown.Invoke( Keyword.ComboBox, new object[] { new KeyEventArgs( Keys.Return ) } );
		// No engine is saved yet, so the search goes to Google.
		Assert.StartsWith( "Navigate http://www.google.co.jp/search?q=cat+", output.ToString() );
	}

	[Fact]
	public void 設定_SavesEverySettingAndTheToolbarReloadsWhenItCloses()
	{
		Form_設定.save_設定( "checkBox_twitter", "True" );
		Start();
		bool shownSaved = false;
		// ShowDialog does not return until the dialog closes, so this timer ticks inside the
		// dialog's message loop to edit it and press its close button. Checking yahoo after
		// google, and new tab after new window, leaves the first button of each pair saved as
		// False.
		System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer() { Interval = 100 };
		timer.Tick += delegate
		{
			timer.Stop();
			Form dialog = Application.OpenForms.OfType<Form_設定>().Single();
			Func<string, Control> control = name => dialog.Controls.Find( name, true ).Single();
			shownSaved = ( (CheckBox)control( "checkBox_twitter" ) ).Checked;
			foreach( string name in new string[] { "checkBox_ameblo", "checkBox_facebook", "checkBox_fc2", "checkBox_キーワード集計に協力する" } )
			{
				( (CheckBox)control( name ) ).Checked = true;
			}
			( (CheckBox)control( "checkBox_twitter" ) ).Checked = false;
			( (RadioButton)control( "radioButton_google" ) ).Checked = true;
			( (RadioButton)control( "radioButton_yahoo" ) ).Checked = true;
			( (RadioButton)control( "radioButton_新しいウィンドウ" ) ).Checked = true;
			( (RadioButton)control( "radioButton_新しいタブ" ) ).Checked = true;
			( (Button)control( "button_閉じる" ) ).PerformClick();
		};
		timer.Start();
		toolStrip.Items["toolStripButton_設定"].PerformClick();

		Assert.True( shownSaved );
		// Keys are sorted ordinally because the file has no fixed order.
		Assert.Equal( "checkBox_ameblo=True checkBox_facebook=True checkBox_fc2=True checkBox_twitter=False checkBox_キーワード集計に協力する=True radioButton_google=False radioButton_yahoo=True radioButton_新しいウィンドウ=False radioButton_新しいタブ=True",
			string.Join( " ", Form_設定.get_設定().Keys.Cast<string>().OrderBy( key => key, StringComparer.Ordinal ).Select( key => key + "=" + Form_設定.get_設定()[key] ) ) );
		// These show that the toolbar reloaded the settings after the dialog closed.
		Assert.True( Item( "toolStripDropDownButton_対象SNS", "toolStripMenuItem_fc2" ).Checked );
		Assert.False( Item( "toolStripDropDownButton_対象SNS", "toolStripMenuItem_twitter" ).Checked );
		Assert.Equal( "Yahoo", toolStrip.Items["toolStripDropDownButton_検索エンジン"].Text );
	}

	[Fact]
	public void KeywordRanking_SendsTheKeywordOnlyWhenOptedIn()
	{
		Start();
		Search( "opted out" );
		// The setting is saved after Start, so the toolbar must read it at each search. The loop
		// polls up to 100 times 50 ms for a ranking line, then waits 200 ms more so that a late
		// request from the opted-out search would also show.
		Form_設定.save_設定( "checkBox_キーワード集計に協力する", "True" );
		Search( " 猫 " );
		for( int i = 0; i < 100 && !output.ToString().Contains( "ranking" ); i++ ) Thread.Sleep( 50 );
		Thread.Sleep( 200 );
		Assert.Equal( new string[] { "ranking search_phrase=猫 search_phrase_tool=SNSSearchToolBar" }, output.ToString().Split( '\n' ).Where( line => line.StartsWith( "ranking" ) ).Select( line => line.Trim() ) );
	}

	[Fact]
	public void AdLink_ShowsTheFirstWebLinkAdAfterEachSearchAndOpensItWithAdtool()
	{
		// A mailto-only ad is not shown, so the label keeps the text "toolStripLabel". After each
		// search the ads are fetched again and the first http or https link is shown. A click
		// opens it in a new window with adtool added after & or ?, depending on whether the link
		// already has a query.
		File.WriteAllText( str_広告, "1\tmail us\tmailto:ads@example.com\n" );
		Start();
		ToolStripItem label = toolStrip.Items["toolStripLabel"];
		label.PerformClick();
		Assert.Equal( "toolStripLabel", label.Text );
		File.WriteAllText( str_広告, "1\tmail us\tmailto:ads@example.com\n2\t広告\thttp://shop.example/a?b=1\n3\tthird\thttp://third.example/\n" );
		Search( "cat" );
		Assert.Equal( "広告", label.Text );
		label.PerformClick();
		File.WriteAllText( str_広告, "4\tfourth\thttps://shop.example/c\n" );
		Search( "cat" );
		label.PerformClick();
		Assert.Equal( new string[] { "Navigate http://shop.example/a?b=1&adtool=SNSSearchToolBar navOpenInNewWindow", "Navigate https://shop.example/c?adtool=SNSSearchToolBar navOpenInNewWindow" },
			output.ToString().Split( '\n' ).Where( line => line.Contains( "adtool" ) ).Select( line => line.Trim() ) );
	}
}
