// Stand-in for the vendor's advertising library, which can't be had here. It downloads the ads
// that the vendor's server (or its stand-in, stubs/VendorServer) answers: one ad a line, its key,
// text and link separated by tabs.
using System.Collections;
using System.Net;
using System.Text;

namespace Vallanex
{
	public class ws_advertising
	{
		public static Hashtable get_advertising( string url )
		{
			ArrayList ary_key = new ArrayList();
			Hashtable ary_text = new Hashtable();
			Hashtable ary_link = new Hashtable();
			using( WebClient client = new WebClient() )
			{
				client.Encoding = Encoding.UTF8;
				foreach( string line in client.DownloadString( url ).Split( '\n' ) )
				{
					string[] fields = line.TrimEnd( '\r' ).Split( '\t' );
					if( fields.Length >= 3 )
					{
						ary_key.Add( fields[0] );
						ary_text[fields[0]] = fields[1];
						ary_link[fields[0]] = fields[2];
					}
				}
			}

			Hashtable ary_広告 = new Hashtable();
			ary_広告["key"] = ary_key;
			ary_広告["text"] = ary_text;
			ary_広告["link"] = ary_link;
			return ary_広告;
		}
	}
}
