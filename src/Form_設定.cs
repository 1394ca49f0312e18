/*
 * A settings dialog whose check boxes and radio buttons each mirror one key, named after the
 * control, in a key=value settings file, plus static helpers for that file and a keyword history
 * file. The constructor loads every control from the file. Every later change is written back at
 * once through save_設定, which rereads the whole file, replaces one key and rewrites it. The
 * helpers are public and static, so settings and history can be used without opening the dialog.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;

namespace SNSSearchToolBar
{
	public class Form_設定 : Form
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.GroupBox groupBox_対象SNS;
		private System.Windows.Forms.CheckBox checkBox_ameblo;
		private System.Windows.Forms.CheckBox checkBox_facebook;
		private System.Windows.Forms.CheckBox checkBox_fc2;
		private System.Windows.Forms.CheckBox checkBox_twitter;
		private System.Windows.Forms.GroupBox groupBox_検索エンジン;
		private System.Windows.Forms.RadioButton radioButton_google;
		private System.Windows.Forms.RadioButton radioButton_yahoo;
		private System.Windows.Forms.GroupBox groupBox_開き方;
		private System.Windows.Forms.RadioButton radioButton_新しいウィンドウ;
		private System.Windows.Forms.RadioButton radioButton_新しいタブ;
		private System.Windows.Forms.CheckBox checkBox_キーワード集計に協力する;
		private System.Windows.Forms.Button button_閉じる;

		protected override void Dispose( bool disposing )
		{
			if( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.groupBox_対象SNS = new System.Windows.Forms.GroupBox();
			this.checkBox_ameblo = new System.Windows.Forms.CheckBox();
			this.checkBox_facebook = new System.Windows.Forms.CheckBox();
			this.checkBox_fc2 = new System.Windows.Forms.CheckBox();
			this.checkBox_twitter = new System.Windows.Forms.CheckBox();
			this.groupBox_検索エンジン = new System.Windows.Forms.GroupBox();
			this.radioButton_google = new System.Windows.Forms.RadioButton();
			this.radioButton_yahoo = new System.Windows.Forms.RadioButton();
			this.groupBox_開き方 = new System.Windows.Forms.GroupBox();
			this.radioButton_新しいウィンドウ = new System.Windows.Forms.RadioButton();
			this.radioButton_新しいタブ = new System.Windows.Forms.RadioButton();
			this.checkBox_キーワード集計に協力する = new System.Windows.Forms.CheckBox();
			this.button_閉じる = new System.Windows.Forms.Button();
			this.groupBox_対象SNS.SuspendLayout();
			this.groupBox_検索エンジン.SuspendLayout();
			this.groupBox_開き方.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox_対象SNS
			// 
			this.groupBox_対象SNS.Controls.Add(this.checkBox_ameblo);
			this.groupBox_対象SNS.Controls.Add(this.checkBox_facebook);
			this.groupBox_対象SNS.Controls.Add(this.checkBox_fc2);
			this.groupBox_対象SNS.Controls.Add(this.checkBox_twitter);
			this.groupBox_対象SNS.Location = new System.Drawing.Point(12, 12);
			this.groupBox_対象SNS.Name = "groupBox_対象SNS";
			this.groupBox_対象SNS.Size = new System.Drawing.Size(260, 70);
			this.groupBox_対象SNS.TabIndex = 0;
			this.groupBox_対象SNS.TabStop = false;
			this.groupBox_対象SNS.Text = "対象SNS";
			// 
			// checkBox_ameblo
			// 
			this.checkBox_ameblo.AutoSize = true;
			this.checkBox_ameblo.Location = new System.Drawing.Point(6, 20);
			this.checkBox_ameblo.Name = "checkBox_ameblo";
			this.checkBox_ameblo.Size = new System.Drawing.Size(72, 16);
			this.checkBox_ameblo.TabIndex = 0;
			this.checkBox_ameblo.Text = "ameblo.jp";
			this.checkBox_ameblo.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
			// 
			// checkBox_facebook
			// 
			this.checkBox_facebook.AutoSize = true;
			this.checkBox_facebook.Location = new System.Drawing.Point(130, 20);
			this.checkBox_facebook.Name = "checkBox_facebook";
			this.checkBox_facebook.Size = new System.Drawing.Size(92, 16);
			this.checkBox_facebook.TabIndex = 1;
			this.checkBox_facebook.Text = "facebook.com";
			this.checkBox_facebook.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
			// 
			// checkBox_fc2
			// 
			this.checkBox_fc2.AutoSize = true;
			this.checkBox_fc2.Location = new System.Drawing.Point(6, 44);
			this.checkBox_fc2.Name = "checkBox_fc2";
			this.checkBox_fc2.Size = new System.Drawing.Size(63, 16);
			this.checkBox_fc2.TabIndex = 2;
			this.checkBox_fc2.Text = "fc2.com";
			this.checkBox_fc2.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
			// 
			// checkBox_twitter
			// 
			this.checkBox_twitter.AutoSize = true;
			this.checkBox_twitter.Location = new System.Drawing.Point(130, 44);
			this.checkBox_twitter.Name = "checkBox_twitter";
			this.checkBox_twitter.Size = new System.Drawing.Size(78, 16);
			this.checkBox_twitter.TabIndex = 3;
			this.checkBox_twitter.Text = "twitter.com";
			this.checkBox_twitter.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
			// 
			// groupBox_検索エンジン
			// 
			this.groupBox_検索エンジン.Controls.Add(this.radioButton_google);
			this.groupBox_検索エンジン.Controls.Add(this.radioButton_yahoo);
			this.groupBox_検索エンジン.Location = new System.Drawing.Point(12, 88);
			this.groupBox_検索エンジン.Name = "groupBox_検索エンジン";
			this.groupBox_検索エンジン.Size = new System.Drawing.Size(260, 46);
			this.groupBox_検索エンジン.TabIndex = 1;
			this.groupBox_検索エンジン.TabStop = false;
			this.groupBox_検索エンジン.Text = "検索エンジン";
			// 
			// radioButton_google
			// 
			this.radioButton_google.AutoSize = true;
			this.radioButton_google.Location = new System.Drawing.Point(6, 20);
			this.radioButton_google.Name = "radioButton_google";
			this.radioButton_google.Size = new System.Drawing.Size(58, 16);
			this.radioButton_google.TabIndex = 0;
			this.radioButton_google.Text = "Google";
			this.radioButton_google.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
			// 
			// radioButton_yahoo
			// 
			this.radioButton_yahoo.AutoSize = true;
			this.radioButton_yahoo.Location = new System.Drawing.Point(130, 20);
			this.radioButton_yahoo.Name = "radioButton_yahoo";
			this.radioButton_yahoo.Size = new System.Drawing.Size(52, 16);
			this.radioButton_yahoo.TabIndex = 1;
			this.radioButton_yahoo.Text = "Yahoo";
			this.radioButton_yahoo.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
			// 
			// groupBox_開き方
			// 
			this.groupBox_開き方.Controls.Add(this.radioButton_新しいウィンドウ);
			this.groupBox_開き方.Controls.Add(this.radioButton_新しいタブ);
			this.groupBox_開き方.Location = new System.Drawing.Point(12, 140);
			this.groupBox_開き方.Name = "groupBox_開き方";
			this.groupBox_開き方.Size = new System.Drawing.Size(260, 46);
			this.groupBox_開き方.TabIndex = 2;
			this.groupBox_開き方.TabStop = false;
			this.groupBox_開き方.Text = "検索結果を開く";
			// 
			// radioButton_新しいウィンドウ
			// 
			this.radioButton_新しいウィンドウ.AutoSize = true;
			this.radioButton_新しいウィンドウ.Location = new System.Drawing.Point(6, 20);
			this.radioButton_新しいウィンドウ.Name = "radioButton_新しいウィンドウ";
			this.radioButton_新しいウィンドウ.Size = new System.Drawing.Size(103, 16);
			this.radioButton_新しいウィンドウ.TabIndex = 0;
			this.radioButton_新しいウィンドウ.Text = "新しいウィンドウ";
			this.radioButton_新しいウィンドウ.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
			// 
			// radioButton_新しいタブ
			// 
			this.radioButton_新しいタブ.AutoSize = true;
			this.radioButton_新しいタブ.Location = new System.Drawing.Point(130, 20);
			this.radioButton_新しいタブ.Name = "radioButton_新しいタブ";
			this.radioButton_新しいタブ.Size = new System.Drawing.Size(79, 16);
			this.radioButton_新しいタブ.TabIndex = 1;
			this.radioButton_新しいタブ.Text = "新しいタブ";
			this.radioButton_新しいタブ.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
			// 
			// checkBox_キーワード集計に協力する
			// 
			this.checkBox_キーワード集計に協力する.AutoSize = true;
			this.checkBox_キーワード集計に協力する.Location = new System.Drawing.Point(18, 196);
			this.checkBox_キーワード集計に協力する.Name = "checkBox_キーワード集計に協力する";
			this.checkBox_キーワード集計に協力する.Size = new System.Drawing.Size(155, 16);
			this.checkBox_キーワード集計に協力する.TabIndex = 3;
			this.checkBox_キーワード集計に協力する.Text = "キーワード集計に協力する";
			this.checkBox_キーワード集計に協力する.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
			// 
			// button_閉じる
			// 
			this.button_閉じる.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.button_閉じる.Location = new System.Drawing.Point(197, 222);
			this.button_閉じる.Name = "button_閉じる";
			this.button_閉じる.Size = new System.Drawing.Size(75, 23);
			this.button_閉じる.TabIndex = 4;
			this.button_閉じる.Text = "閉じる";
			// 
			// Form_設定
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.button_閉じる;
			this.ClientSize = new System.Drawing.Size(284, 257);
			this.Controls.Add(this.groupBox_対象SNS);
			this.Controls.Add(this.groupBox_検索エンジン);
			this.Controls.Add(this.groupBox_開き方);
			this.Controls.Add(this.checkBox_キーワード集計に協力する);
			this.Controls.Add(this.button_閉じる);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Form_設定";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "設定";
			this.groupBox_対象SNS.ResumeLayout(false);
			this.groupBox_対象SNS.PerformLayout();
			this.groupBox_検索エンジン.ResumeLayout(false);
			this.groupBox_検索エンジン.PerformLayout();
			this.groupBox_開き方.ResumeLayout(false);
			this.groupBox_開き方.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		public Form_設定()
		{
			InitializeComponent();

			// Each control is named as the setting that it shows.
			Hashtable ary_設定 = get_設定();
			// A missing key gives null, which Convert.ToBoolean turns into false, so unsaved
			// settings start unchecked; a stored value must parse as a Boolean. Setting Checked
			// raises the handlers wired in InitializeComponent whenever the value changes, so
			// loading can write values back.
			foreach( CheckBox item in new CheckBox[] { this.checkBox_ameblo, this.checkBox_facebook, this.checkBox_fc2, this.checkBox_twitter, this.checkBox_キーワード集計に協力する } )
			{
				item.Checked = System.Convert.ToBoolean( ary_設定[item.Name] );
			}
			foreach( RadioButton item in new RadioButton[] { this.radioButton_google, this.radioButton_yahoo, this.radioButton_新しいウィンドウ, this.radioButton_新しいタブ } )
			{
				item.Checked = System.Convert.ToBoolean( ary_設定[item.Name] );
			}
		}

		private void checkBox_CheckedChanged( object sender, EventArgs e )
		{
			save_設定( ( (CheckBox)sender ).Name, ( (CheckBox)sender ).Checked.ToString() );
		}

		/// <summary>
		/// Checking one radio button unchecks the other in its group box, and both raise this
		/// event, so both keys are saved, for example radioButton_google=False and
		/// radioButton_yahoo=True.
		/// </summary>
		private void radioButton_CheckedChanged( object sender, EventArgs e )
		{
			save_設定( ( (RadioButton)sender ).Name, ( (RadioButton)sender ).Checked.ToString() );
		}

		/// <summary>
		/// The settings are kept one key=value a line, and the history one keyword a line, newest
		/// first, in the user's application data folder.
		/// </summary>
		private static string get_パス( string strName )
		{
			return Path.Combine( Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.ApplicationData ), "SNSSearchToolBar" ), strName );
		}

		private static string[] read_行( string strName )
		{
			string strPath = get_パス( strName );
			// A missing file reads as no lines, so a first run sees empty settings and history.
			return File.Exists( strPath ) ? File.ReadAllLines( strPath ) : new string[0];
		}

		private static void write_行( string strName, ICollection lines )
		{
			string strPath = get_パス( strName );
			// The folder is created first so the very first save succeeds.
			Directory.CreateDirectory( Path.GetDirectoryName( strPath ) );
			string[] ary_行 = new string[lines.Count];
			lines.CopyTo( ary_行, 0 );
			File.WriteAllLines( strPath, ary_行 );
		}

		public static Hashtable get_設定()
		{
			Hashtable ary_設定 = new Hashtable();
			foreach( string line in read_行( "設定.txt" ) )
			{
				int index = line.IndexOf( '=' );
				// Only the first '=' splits, so "a=b=c" gives key "a" and value "b=c"; lines with
				// no '=' or an empty key are skipped, and a later line with the same key wins.
				if( index > 0 )
				{
					ary_設定[line.Substring( 0, index )] = line.Substring( index + 1 );
				}
			}
			return ary_設定;
		}

		public static void save_設定( object key, string value )
		{
			// Hashtable keeps no order, so the lines are written in any order and must be looked
			// up by key.
			Hashtable ary_設定 = get_設定();
			ary_設定[key.ToString()] = value;
			ArrayList ary_行 = new ArrayList();
			foreach( DictionaryEntry entry in ary_設定 )
			{
				ary_行.Add( entry.Key + "=" + entry.Value );
			}
			write_行( "設定.txt", ary_行 );
		}

		public static ArrayList get_履歴()
		{
			return new ArrayList( read_行( "履歴.txt" ) );
		}

		public static void write_履歴( string keyword )
		{
			ArrayList ary_履歴 = get_履歴();
			// A repeated keyword moves to the front instead of appearing twice: writing dog, cat,
			// dog leaves dog then cat. The list has no length limit.
			ary_履歴.Remove( keyword );
			ary_履歴.Insert( 0, keyword );
			write_行( "履歴.txt", ary_履歴 );
		}
	}
}
