// Stand-in for the vendor's web server, which can't be had here: VendorServer.exe PORT ADS_FILE.
// It answers /SNSSearch/ad.php with the ads file and /SNSSearch/ranking.php with an empty page,
// printing the keyword of each ranking request. Started with http_proxy=http://127.0.0.1:PORT,
// the toolbar's requests come here, so it answers whatever host they name.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Web;

namespace VendorServer
{
	public class Program
	{
		public static void Main( string[] args )
		{
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add( "http://*:" + args[0] + "/" );
			listener.Start();
			while( true )
			{
				HttpListenerContext context = listener.GetContext();
				byte[] body = new byte[0];
				if( context.Request.Url.AbsolutePath == "/SNSSearch/ad.php" )
				{
					body = File.ReadAllBytes( args[1] );
				}
				else if( context.Request.Url.AbsolutePath == "/SNSSearch/ranking.php" )
				{
					System.Collections.Specialized.NameValueCollection query = HttpUtility.ParseQueryString( context.Request.Url.Query, Encoding.UTF8 );
					Console.WriteLine( "ranking search_phrase=" + query["search_phrase"] + " search_phrase_tool=" + query["search_phrase_tool"] );
				}
				else
				{
					context.Response.StatusCode = 404;
				}
				context.Response.OutputStream.Write( body, 0, body.Length );
				context.Response.Close();
			}
		}
	}
}
