// Stand-in for the Facebook picture host (Facebook.Unity): the profile pictures the local graph hands out are served
// from this machine, over HTTP on a loopback port of this process (opened on the first picture asked for), so the
// game downloads them as it downloads Facebook's. Every picture is the same blank 200x200 placeholder (PNG).
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Facebook.Unity
{
	internal static class LocalPictures
	{
		private static readonly byte[] BLANK = Convert.FromBase64String(
			"iVBORw0KGgoAAAANSUhEUgAAAMgAAADICAIAAAAiOjnJAAABcklEQVR42u3SMQ0AAAzDsPJHVlhFMWmHDSFKCgciAcbCWBgLjIWxMBYYC2NhLDAWxsJYYCyMhbHAWBgLY4GxMBbGAmNhLIwFxsJYGAuMhbEwFhgLY2EsMBbGwlhgLIyFscBYGAtjgbEwFsYCY2EsjAXGwlgYC4yFsTAWGAtjYSwwFsbCWGAsjIWxwFgYC2OBsTAWxgJjYSyMBcbCWBgLjIWxMBYYC2NhLDAWxsJYYCyMhbEwFhgLY2EsMBbGwlhgLIyFscBYGAtjgbEwFsYCY2EsjAXGwlgYC4yFsTAWGAtjYSwwFsbCWGAsjIWxwFgYC2OBsTAWxgJjYSyMBcbCWBgLjIWxMBYYC2NhLDAWxsJYYCyMhbHAWBgLY4GxMBbGAmNhLIwFxsJYGAuMhbEwFhgLY2EsMBbGwlhgLIyFscBYGAtjYSwwFsbCWGAsjIWxwFgYC2OBsTAWxgJjYSyMBcbCWBgLjIWxMBYYC2NhLDAW3wza60tz3JvisQAAAABJRU5ErkJggg==");

		private static TcpListener s_Listener;

		/// <summary>The address of a user's picture on this machine.</summary>
		public static string Url(string lUserId)
		{
			lock (BLANK)
			{
				if (s_Listener == null)
				{
					s_Listener = new TcpListener(IPAddress.Loopback, 0);
					s_Listener.Start();
					Task.Run(Serve);
				}
			}
			return "http://127.0.0.1:" + ((IPEndPoint)s_Listener.LocalEndpoint).Port + "/" + lUserId + "/picture.png";
		}

		/// <summary>Answers each connection's request with the picture, then closes it.</summary>
		private static async Task Serve()
		{
			byte[] lHeader = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: image/png\r\nContent-Length: " + BLANK.Length + "\r\nConnection: close\r\n\r\n");
			while (true)
			{
				TcpClient lClient = await s_Listener.AcceptTcpClientAsync();
				_ = Task.Run(async () =>
				{
					using (lClient)
					using (NetworkStream lStream = lClient.GetStream())
					{
						byte[] lBuffer = new byte[4096];
						StringBuilder lRequest = new StringBuilder();
						int lRead;
						while (!lRequest.ToString().Contains("\r\n\r\n") && (lRead = await lStream.ReadAsync(lBuffer, 0, lBuffer.Length)) > 0)
						{
							lRequest.Append(Encoding.ASCII.GetString(lBuffer, 0, lRead));
						}
						await lStream.WriteAsync(lHeader, 0, lHeader.Length);
						await lStream.WriteAsync(BLANK, 0, BLANK.Length);
					}
				});
			}
		}
	}
}
