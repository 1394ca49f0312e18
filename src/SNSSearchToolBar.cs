/*
 * Runs an Explorer toolbar band whose ToolStrip lets the user tick target sites, pick Google or
 * Yahoo, type a keyword and open a site-filtered search in the browser. Saved settings and keyword
 * history come from Form_設定's static methods into two collections, which Load and the settings
 * dialog refresh through initialize. Each search saves the keyword to history, rereads both
 * collections, builds the URL, navigates, reloads the ad label, and may report the keyword to a
 * ranking URL. The link label shows an ad fetched from a remote page and opens its stored URL.
 */
using System;
using System.Windows.Forms;
using System.Net;
using System.Security;
using System.Text;
using BandObjectLib;

namespace SNSSearchToolBar
{
	[BandObject("SNSSearctToolBar", BandObjectStyle.Horizontal | BandObjectStyle.ExplorerToolbar, HelpText = "SNSSearchToolBar")]
	public class SNSSearchToolBar : BandObject
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.ToolStrip toolStrip1;
		private System.Windows.Forms.ToolStripDropDownButton toolStripDropDownButton_検索エンジン;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_google;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_yahoo;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ToolStripDropDownButton toolStripDropDownButton_対象SNS;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
		private System.Windows.Forms.ToolStripButton toolStripButton_検索;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_ameblo;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_facebook;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_fc2;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_twitter;
		private System.Windows.Forms.ToolStripComboBox toolStripComboBox_検索キーワード;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
		private System.Windows.Forms.ToolStripButton toolStripButton_設定;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
		private System.Windows.Forms.ToolStripLabel toolStripLabel;

		protected override void Dispose( bool disposing )
		{
			if( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Each menu item's Tag is the key that initialize reads from ary_設定 and the click handlers
		/// pass to save_設定, so renaming a Tag breaks both. Only the site items use CheckOnClick;
		/// the engine items are checked only by initialize.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SNSSearchToolBar));
			this.toolStrip1 = new System.Windows.Forms.ToolStrip();
			this.toolStripDropDownButton_対象SNS = new System.Windows.Forms.ToolStripDropDownButton();
			this.toolStripMenuItem_ameblo = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem_facebook = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem_fc2 = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem_twitter = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripDropDownButton_検索エンジン = new System.Windows.Forms.ToolStripDropDownButton();
			this.toolStripMenuItem_google = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem_yahoo = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripComboBox_検索キーワード = new System.Windows.Forms.ToolStripComboBox();
			this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripButton_検索 = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripButton_設定 = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripLabel = new System.Windows.Forms.ToolStripLabel();
			this.toolStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// toolStrip1
			// 
			this.toolStrip1.ImeMode = System.Windows.Forms.ImeMode.On;
			this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.toolStripDropDownButton_対象SNS,
			this.toolStripSeparator1,
			this.toolStripDropDownButton_検索エンジン,
			this.toolStripSeparator2,
			this.toolStripComboBox_検索キーワード,
			this.toolStripSeparator3,
			this.toolStripButton_検索,
			this.toolStripSeparator4,
			this.toolStripButton_設定,
			this.toolStripSeparator5,
			this.toolStripLabel});
			this.toolStrip1.Location = new System.Drawing.Point(0, 0);
			this.toolStrip1.Name = "toolStrip1";
			this.toolStrip1.Size = new System.Drawing.Size(600, 25);
			this.toolStrip1.TabIndex = 0;
			this.toolStrip1.Text = "toolStrip1";
			// 
			// toolStripDropDownButton_対象SNS
			// 
			this.toolStripDropDownButton_対象SNS.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.toolStripMenuItem_ameblo,
			this.toolStripMenuItem_facebook,
			this.toolStripMenuItem_fc2,
			this.toolStripMenuItem_twitter});
			this.toolStripDropDownButton_対象SNS.Image = ((System.Drawing.Image)(resources.GetObject("toolStripDropDownButton_対象SNS.Image")));
			this.toolStripDropDownButton_対象SNS.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripDropDownButton_対象SNS.Name = "toolStripDropDownButton_対象SNS";
			this.toolStripDropDownButton_対象SNS.Size = new System.Drawing.Size(89, 22);
			this.toolStripDropDownButton_対象SNS.Text = "TargetSNS";
			this.toolStripDropDownButton_対象SNS.DropDownItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.toolStripDropDownButton_対象SNS_DropDownItemClicked);
			// 
			// toolStripMenuItem_ameblo
			// 
			this.toolStripMenuItem_ameblo.CheckOnClick = true;
			this.toolStripMenuItem_ameblo.Image = ((System.Drawing.Image)(resources.GetObject("toolStripMenuItem_ameblo.Image")));
			this.toolStripMenuItem_ameblo.Name = "toolStripMenuItem_ameblo";
			this.toolStripMenuItem_ameblo.Size = new System.Drawing.Size(139, 22);
			this.toolStripMenuItem_ameblo.Tag = "checkBox_ameblo";
			this.toolStripMenuItem_ameblo.Text = "ameblo.jp";
			// 
			// toolStripMenuItem_facebook
			// 
			this.toolStripMenuItem_facebook.CheckOnClick = true;
			this.toolStripMenuItem_facebook.Image = ((System.Drawing.Image)(resources.GetObject("toolStripMenuItem_facebook.Image")));
			this.toolStripMenuItem_facebook.Name = "toolStripMenuItem_facebook";
			this.toolStripMenuItem_facebook.Size = new System.Drawing.Size(139, 22);
			this.toolStripMenuItem_facebook.Tag = "checkBox_facebook";
			this.toolStripMenuItem_facebook.Text = "facebook.com";
			// 
			// toolStripMenuItem_fc2
			// 
			this.toolStripMenuItem_fc2.CheckOnClick = true;
			this.toolStripMenuItem_fc2.Image = ((System.Drawing.Image)(resources.GetObject("toolStripMenuItem_fc2.Image")));
			this.toolStripMenuItem_fc2.Name = "toolStripMenuItem_fc2";
			this.toolStripMenuItem_fc2.Size = new System.Drawing.Size(139, 22);
			this.toolStripMenuItem_fc2.Tag = "checkBox_fc2";
			this.toolStripMenuItem_fc2.Text = "fc2.com";
			// 
			// toolStripMenuItem_twitter
			// 
			this.toolStripMenuItem_twitter.CheckOnClick = true;
			this.toolStripMenuItem_twitter.Image = ((System.Drawing.Image)(resources.GetObject("toolStripMenuItem_twitter.Image")));
			this.toolStripMenuItem_twitter.Name = "toolStripMenuItem_twitter";
			this.toolStripMenuItem_twitter.Size = new System.Drawing.Size(139, 22);
			this.toolStripMenuItem_twitter.Tag = "checkBox_twitter";
			this.toolStripMenuItem_twitter.Text = "twitter.com";
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
			// 
			// toolStripDropDownButton_検索エンジン
			// 
			this.toolStripDropDownButton_検索エンジン.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.toolStripMenuItem_google,
			this.toolStripMenuItem_yahoo});
			this.toolStripDropDownButton_検索エンジン.Image = ((System.Drawing.Image)(resources.GetObject("toolStripDropDownButton_検索エンジン.Image")));
			this.toolStripDropDownButton_検索エンジン.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripDropDownButton_検索エンジン.Name = "toolStripDropDownButton_検索エンジン";
			this.toolStripDropDownButton_検索エンジン.Size = new System.Drawing.Size(95, 22);
			this.toolStripDropDownButton_検索エンジン.Text = "検索エンジン";
			this.toolStripDropDownButton_検索エンジン.DropDownItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.toolStripDropDownButton_対象検索エンジン_DropDownItemClicked);
			// 
			// toolStripMenuItem_google
			// 
			this.toolStripMenuItem_google.Image = ((System.Drawing.Image)(resources.GetObject("toolStripMenuItem_google.Image")));
			this.toolStripMenuItem_google.Name = "toolStripMenuItem_google";
			this.toolStripMenuItem_google.Size = new System.Drawing.Size(105, 22);
			this.toolStripMenuItem_google.Tag = "radioButton_google";
			this.toolStripMenuItem_google.Text = "Google";
			// 
			// toolStripMenuItem_yahoo
			// 
			this.toolStripMenuItem_yahoo.Image = ((System.Drawing.Image)(resources.GetObject("toolStripMenuItem_yahoo.Image")));
			this.toolStripMenuItem_yahoo.Name = "toolStripMenuItem_yahoo";
			this.toolStripMenuItem_yahoo.Size = new System.Drawing.Size(105, 22);
			this.toolStripMenuItem_yahoo.Tag = "radioButton_yahoo";
			this.toolStripMenuItem_yahoo.Text = "Yahoo";
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
			// 
			// toolStripComboBox_検索キーワード
			// 
			this.toolStripComboBox_検索キーワード.Name = "toolStripComboBox_検索キーワード";
			this.toolStripComboBox_検索キーワード.Size = new System.Drawing.Size(160, 25);
			this.toolStripComboBox_検索キーワード.KeyDown += new System.Windows.Forms.KeyEventHandler(this.toolStripComboBox_検索キーワード_KeyDown);
			// 
			// toolStripSeparator3
			// 
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			this.toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
			// 
			// toolStripButton_検索
			// 
			this.toolStripButton_検索.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton_検索.Image")));
			this.toolStripButton_検索.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButton_検索.Name = "toolStripButton_検索";
			this.toolStripButton_検索.Size = new System.Drawing.Size(60, 22);
			this.toolStripButton_検索.Text = "Search";
			this.toolStripButton_検索.Click += new System.EventHandler(this.toolStripButton_検索_Click);
			// 
			// toolStripSeparator4
			// 
			this.toolStripSeparator4.Name = "toolStripSeparator4";
			this.toolStripSeparator4.Size = new System.Drawing.Size(6, 25);
			// 
			// toolStripButton_設定
			// 
			this.toolStripButton_設定.Image = global::SNSSearchToolBar.Properties.Resources._24_settings_silver;
			this.toolStripButton_設定.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButton_設定.Name = "toolStripButton_設定";
			this.toolStripButton_設定.Size = new System.Drawing.Size(49, 22);
			this.toolStripButton_設定.Text = "設定";
			this.toolStripButton_設定.Click += new System.EventHandler(this.toolStripButton_設定_Click);
			// 
			// toolStripSeparator5
			// 
			this.toolStripSeparator5.Name = "toolStripSeparator5";
			this.toolStripSeparator5.Size = new System.Drawing.Size(6, 25);
			// 
			// toolStripLabel
			// 
			this.toolStripLabel.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.toolStripLabel.ForeColor = System.Drawing.SystemColors.ControlText;
			this.toolStripLabel.IsLink = true;
			this.toolStripLabel.Name = "toolStripLabel";
			this.toolStripLabel.Size = new System.Drawing.Size(75, 22);
			this.toolStripLabel.Text = "toolStripLabel";
			this.toolStripLabel.Click += new System.EventHandler(this.toolStripLabel_Click);
			// 
			// SNSSearchToolBar
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSize = true;
			this.Controls.Add(this.toolStrip1);
			this.MinSize = new System.Drawing.Size(600, 25);
			this.Name = "SNSSearchToolBar";
			this.Size = new System.Drawing.Size(600, 25);
			this.Title = "";
			this.Load += new System.EventHandler(this.SNSSearchToolBar_Load);
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// Settings keyed by strings such as "checkBox_ameblo". Values go through
		/// Convert.ToBoolean, so a missing key reads as false. The table is replaced on each
		/// initialize and on each search.
		/// </summary>
		System.Collections.Hashtable ary_設定 = new System.Collections.Hashtable();
		System.Collections.ArrayList ary_履歴 = new System.Collections.ArrayList();

		public SNSSearchToolBar()
		{
			// この呼び出しは、デザイナーで必要です。
			InitializeComponent();

			this.toolStripComboBox_検索キーワード.GotFocus += new System.EventHandler(this.txtSearch_GotFocus);
			this.toolStripComboBox_検索キーワード.Focus();
		}
		/// <summary>
		/// Forwards the keyword box's focus to the band's own OnGotFocus.
		/// </summary>
		private void txtSearch_GotFocus( object sender, EventArgs e )
		{
			this.OnGotFocus( e );
		}

		/// <summary>
		/// Restores the checks from settings and makes the engine button mirror the checked engine.
		/// If both engines are checked, Yahoo, the later item, wins. If neither is, the button
		/// keeps its designer text and a null Tag. The keyword list is then refilled from history
		/// and the ad reloaded.
		/// </summary>
		public void initialize()
		{
			this.ary_設定 = Form_設定.get_設定();
			this.ary_履歴 = Form_設定.get_履歴();

			this.toolStripMenuItem_ameblo.Checked = System.Convert.ToBoolean(this.ary_設定["checkBox_ameblo"]);
			this.toolStripMenuItem_facebook.Checked = System.Convert.ToBoolean(this.ary_設定["checkBox_facebook"]);
			this.toolStripMenuItem_fc2.Checked = System.Convert.ToBoolean(this.ary_設定["checkBox_fc2"]);
			this.toolStripMenuItem_twitter.Checked = System.Convert.ToBoolean(this.ary_設定["checkBox_twitter"]);
			this.toolStripMenuItem_google.Checked = System.Convert.ToBoolean(this.ary_設定["radioButton_google"]);
			this.toolStripMenuItem_yahoo.Checked = System.Convert.ToBoolean(this.ary_設定["radioButton_yahoo"]);

			foreach( ToolStripMenuItem item in this.toolStripDropDownButton_検索エンジン.DropDownItems )
			{
				if( item.Checked )
				{
					this.toolStripDropDownButton_検索エンジン.Image = item.Image;
					this.toolStripDropDownButton_検索エンジン.Text = item.Text;
					this.toolStripDropDownButton_検索エンジン.Tag = item.Tag;
				}
			}

			// 検索キーワード
			this.toolStripComboBox_検索キーワード.Items.Clear();
			if( this.ary_履歴.Count > 0 )
			{
				foreach( string item in this.ary_履歴 )
				{
					// Blank history entries are skipped and the rest are added trimmed.
					if( item.Trim().Length > 0 )
					{
						this.toolStripComboBox_検索キーワード.Items.Add( item.Trim() );
					}
				}
			}

			set_advertising();
		}

		/// <summary>
		/// Expects a table holding "key" (an ArrayList), "text" and "link" (Hashtables). The first
		/// key with non-empty text and an http or https link wins. Any exception, whether a missing
		/// entry, a failed cast or a failed fetch, is swallowed and leaves the label as it was.
		/// </summary>
		private void set_advertising()
		{
			string strUrl = "http://www.toolbar-vendor.example/SNSSearch/ad.php?num=1";
			try
			{
				System.Collections.Hashtable ary_広告 = Vallanex.ws_advertising.get_advertising( strUrl );
				System.Collections.ArrayList ary_key = (System.Collections.ArrayList)ary_広告["key"];
				System.Collections.Hashtable ary_text = (System.Collections.Hashtable)ary_広告["text"];
				System.Collections.Hashtable ary_link = (System.Collections.Hashtable)ary_広告["link"];

				foreach( string key in ary_key )
				{
					if( ary_text[key].ToString().Length > 0 && ary_link[key].ToString().Length > 0 && IsWebLink( ary_link[key].ToString() ) )
					{
						if( ary_link[key].ToString().IndexOf( "?" ) > 0 )
						{
							this.toolStripLabel.Tag = ary_link[key].ToString() + "&adtool=SNSSearchToolBar";
						}
						else
						{
							this.toolStripLabel.Tag = ary_link[key].ToString() + "?adtool=SNSSearchToolBar";
						}
						this.toolStripLabel.Text = ary_text[key].ToString();
						break;
					}
				}
			}
			catch( Exception )
			{
			}
		}

		/// <summary>
		/// Accepts only absolute URIs with the http or https scheme, so relative or ftp links are
		/// rejected.
		/// </summary>
		private static bool IsWebLink( string strUrl )
		{
			Uri uri;
			return Uri.TryCreate( strUrl, UriKind.Absolute, out uri )
				&& ( uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps );
		}

		private void NavigateUrl( string strUrl )
		{
			object flags = null;
			object targetFrameName = null;
			object postData = null;
			object headers = null;

			// The new-tab setting opens a background tab. The new-window setting, or no setting at
			// all, opens a new window.
			if( System.Convert.ToBoolean( this.ary_設定["radioButton_新しいウィンドウ"] ) )
			{
				flags = BrowserNavConstants.navOpenInNewWindow;
			}
			else if( System.Convert.ToBoolean( this.ary_設定["radioButton_新しいタブ"] ) )
			{
				flags = BrowserNavConstants.navOpenInBackgroundTab;
			}
			else
			{
				flags = BrowserNavConstants.navOpenInNewWindow;
			}

			// Navigate takes its optional arguments by reference as objects, so the unused ones
			// are passed as null variables.
			Explorer.Navigate( strUrl, ref flags, ref targetFrameName, ref postData, ref headers );
		}

		/// <summary>
		/// Sends the trimmed, URL-encoded keyword as a query string. The request is started
		/// asynchronously and the response is never read. The client is disposed as soon as the
		/// call returns, and errors thrown while starting are ignored.
		/// </summary>
		private void action_キーワード集計に協力する()
		{
			WebClient client = new WebClient();
			client.Encoding = Encoding.UTF8;

			string strUrl = string.Empty;
			strUrl += "http://www.toolbar-vendor.example/SNSSearch/ranking.php";
			strUrl += "?order=resist";
			strUrl += "&search_phrase_tool=" + System.Web.HttpUtility.UrlEncode( "SNSSearchToolBar" );
			strUrl += "&search_phrase=" + System.Web.HttpUtility.UrlEncode( this.toolStripComboBox_検索キーワード.Text.Trim() );

			Uri uri = new Uri( strUrl );
			using( client )
			{
				try
				{
					client.DownloadStringAsync( uri );
				}
				catch( Exception )
				{
				}
			}
		}

		private void SNSSearchToolBar_Load( object sender, EventArgs e )
		{
			// This handler sits alongside the one added in the constructor, and both forward to
			// OnGotFocus. initialize runs here so the menus show saved state once the band loads.
			this.toolStripComboBox_検索キーワード.GotFocus += new System.EventHandler(this.toolStripComboBox_検索キーワード_GotFocus);
			initialize();
		}

		private void toolStripComboBox_検索キーワード_GotFocus( object sender, EventArgs e )
		{
			this.OnGotFocus( e );
		}

		private void toolStripComboBox_検索キーワード_KeyDown( object sender, KeyEventArgs e )
		{
			// A modifier changes KeyData, for example to Keys.Return | Keys.Shift, so only a bare
			// Enter starts a search.
			if( e.KeyData == Keys.Return )
			{
				if( this.toolStripComboBox_検索キーワード.Focused )
				{
					// Passes null EventArgs, which the click handler never reads.
					toolStripButton_検索_Click( sender, null );
				}
			}
		}

		/// <summary>
		/// Saves the opposite of the Checked value seen when the event fires, under the item's Tag
		/// key.
		/// </summary>
		private void toolStripDropDownButton_対象SNS_DropDownItemClicked( object sender, ToolStripItemClickedEventArgs e )
		{
			if( ( (ToolStripMenuItem)e.ClickedItem ).Checked )
			{
				Form_設定.save_設定( e.ClickedItem.Tag, "False" );
			}
			else
			{
				Form_設定.save_設定( e.ClickedItem.Tag, "True" );
			}
		}

		/// <summary>
		/// Makes the engine choice exclusive in the settings. The button takes the clicked item's
		/// Tag, and each item is saved True only if its Tag is that same object, otherwise False.
		/// </summary>
		private void toolStripDropDownButton_対象検索エンジン_DropDownItemClicked( object sender, ToolStripItemClickedEventArgs e )
		{
			this.toolStripDropDownButton_検索エンジン.Image = e.ClickedItem.Image;
			this.toolStripDropDownButton_検索エンジン.Text = e.ClickedItem.Text;
			this.toolStripDropDownButton_検索エンジン.Tag = e.ClickedItem.Tag;

			foreach( ToolStripDropDownItem item in ( (ToolStripDropDownButton)sender ).DropDownItems )
			{
				if( item.Tag == this.toolStripDropDownButton_検索エンジン.Tag )
				{
					Form_設定.save_設定( item.Tag, "True" );
				}
				else
				{
					Form_設定.save_設定( item.Tag, "False" );
				}
			}
		}

		/// <summary>
		/// An empty or blank keyword does nothing. Otherwise history is written before the settings
		/// are reread, so the combo's Text is still the typed keyword.
		/// </summary>
		private void toolStripButton_検索_Click( object sender, EventArgs e )
		{
			if( this.toolStripComboBox_検索キーワード.Text.Trim().Length <= 0 )
			{
				return;
			}

			Form_設定.write_履歴( this.toolStripComboBox_検索キーワード.Text.Trim() );
			this.ary_設定 = Form_設定.get_設定();
			this.ary_履歴 = Form_設定.get_履歴();

			string strUrl = string.Empty;
			// The engine is chosen by the button's Text. Google is used unless it shows Yahoo, as
			// when no engine is saved yet and the button keeps its designer text.
			if( this.toolStripDropDownButton_検索エンジン.Text != "Yahoo" )
			{
				strUrl = "http://www.google.co.jp/search";
			}
			else
			{
				strUrl = "search.yahoo.co.jp/search";
			}

			string strKeyword = this.toolStripComboBox_検索キーワード.Text.Trim();
			string strSites = string.Empty;
			string strHl = "ja";
			string strLr = "lang_ja";
			string strIe = "UTF-8";
			string strOe = "UTF-8";

			if( this.toolStripDropDownButton_検索エンジン.Text != "Yahoo" )
			{
				strUrl += "?q=" + System.Web.HttpUtility.UrlEncode( strKeyword );
			}
			else
			{
				strUrl += "?p=" + System.Web.HttpUtility.UrlEncode( strKeyword );
			}

			// Filters follow menu order: ameblo, facebook, fc2, twitter. With "cat" and fc2 and
			// twitter checked, q is "cat" followed by the encoded " site:fc2.com OR
			// site:twitter.com".
			System.Collections.ArrayList ary_site = new System.Collections.ArrayList();
			foreach( ToolStripMenuItem item in this.toolStripDropDownButton_対象SNS.DropDownItems )
			{
				if( item.Checked )
				{
					ary_site.Add( "site:" + item.Text );
				}
			}

			if( ary_site.Count > 0 )
			{
				string[] sites = (string[])ary_site.ToArray( typeof( string ) );
				strSites += string.Join( " OR ", sites );
			}

			// UrlEncode turns the leading space into '+', so the filter reads as further query
			// words. With no site checked, only a '+' is appended.
			strUrl += System.Web.HttpUtility.UrlEncode( " " + strSites );
			strUrl += "&hl=" + strHl;
			strUrl += "&lr=" + strLr;
			strUrl += "&ie=" + strIe;
			strUrl += "&oe=" + strOe;

			NavigateUrl( strUrl );
			set_advertising();

			// The keyword is reported only when that setting is true, and only after navigation
			// and the ad reload.
			if( System.Convert.ToBoolean( this.ary_設定["checkBox_キーワード集計に協力する"] ) )
			{
				action_キーワード集計に協力する();
			}
		}

		/// <summary>
		/// Settings are reread only when the dialog returns Cancel. Any other result leaves the
		/// toolbar's collections and menus unchanged.
		/// </summary>
		private void toolStripButton_設定_Click( object sender, EventArgs e )
		{
			Form_設定 form = new Form_設定();
			DialogResult result = form.ShowDialog( this );
			if( result == DialogResult.Cancel )
			{
				initialize();
			}
		}

		/// <summary>
		/// The URL comes from the Tag set by set_advertising. A null Tag, meaning no ad was loaded,
		/// makes the click do nothing. The window-or-tab choice repeats NavigateUrl's rule using
		/// the last loaded settings.
		/// </summary>
		private void toolStripLabel_Click( object sender, EventArgs e )
		{
			object tag = ( (ToolStripLabel)sender ).Tag;
			string strUrl = ( tag == null ) ? string.Empty : tag.ToString();
			object flags = null;
			object targetFrameName = null;
			object postData = null;
			object headers = null;

			if( strUrl.Length <= 0 )
			{
				return;
			}

			if( System.Convert.ToBoolean( this.ary_設定["radioButton_新しいウィンドウ"] ) )
			{
				flags = BrowserNavConstants.navOpenInNewWindow;
			}
			else if( System.Convert.ToBoolean( this.ary_設定["radioButton_新しいタブ"] ) )
			{
				flags = BrowserNavConstants.navOpenInBackgroundTab;
			}
			else
			{
				flags = BrowserNavConstants.navOpenInNewWindow;
			}

			Explorer.Navigate( strUrl, ref flags, ref targetFrameName, ref postData, ref headers );
		}
	}
}
