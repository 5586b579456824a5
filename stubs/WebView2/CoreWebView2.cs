// Stands in for the WebView2 browser core (Microsoft.Web.WebView2.Core). A plain renderer: Navigate
// loads the file or page named and hands its text, markup stripped, to the WebView2 control. No
// script runs and no image or other resource is loaded, so WebResourceRequested, NewWindowRequested,
// ProcessFailed and WebMessageReceived are never raised.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Microsoft.Web.WebView2.Core
{
	public class CoreWebView2Environment
	{
		/// <summary>
		/// Completes at once: there is no browser process to start or user-data folder to use.
		/// </summary>
		public static Task<CoreWebView2Environment> CreateAsync(string browserExecutableFolder = null, string userDataFolder = null)
		{
			return Task.FromResult(new CoreWebView2Environment());
		}

		public CoreWebView2WebResourceResponse CreateWebResourceResponse(Stream content, int statusCode, string reasonPhrase, string headers)
		{
			return new CoreWebView2WebResourceResponse();
		}
	}

	public class CoreWebView2WebResourceResponse
	{
	}

	public class CoreWebView2WebResourceRequest
	{
		public string Uri { get; set; }
	}

	public enum CoreWebView2WebResourceContext
	{
		Image,
	}

	public class CoreWebView2Settings
	{
		public bool AreDefaultContextMenusEnabled { get; set; } = true;
		public bool AreDevToolsEnabled { get; set; } = true;
	}

	public class CoreWebView2InitializationCompletedEventArgs : EventArgs
	{
		public CoreWebView2InitializationCompletedEventArgs(bool isSuccess)
		{
			IsSuccess = isSuccess;
		}

		public bool IsSuccess { get; private set; }
	}

	public class CoreWebView2NavigationStartingEventArgs : EventArgs
	{
		public CoreWebView2NavigationStartingEventArgs(string uri)
		{
			Uri = uri;
		}

		public string Uri { get; private set; }
		public bool Cancel { get; set; }
	}

	public class CoreWebView2NavigationCompletedEventArgs : EventArgs
	{
	}

	public class CoreWebView2NewWindowRequestedEventArgs : EventArgs
	{
		public string Uri { get; set; }
		public bool Handled { get; set; }
	}

	public class CoreWebView2ProcessFailedEventArgs : EventArgs
	{
	}

	public class CoreWebView2WebMessageReceivedEventArgs : EventArgs
	{
		public string WebMessageAsJson { get; set; }
	}

	public class CoreWebView2WebResourceRequestedEventArgs : EventArgs
	{
		public CoreWebView2WebResourceRequest Request { get; set; }
		public CoreWebView2WebResourceResponse Response { get; set; }
	}

	public class CoreWebView2
	{
		private readonly Action<string> _display;
		private int _scripts;

		/// <param name="display">shows the text of a loaded page and reports the navigation done</param>
		internal CoreWebView2(Action<string> display)
		{
			_display = display;
		}

		public CoreWebView2Settings Settings { get; } = new CoreWebView2Settings();

		public event EventHandler<CoreWebView2NavigationStartingEventArgs> NavigationStarting;
		public event EventHandler<CoreWebView2NewWindowRequestedEventArgs> NewWindowRequested;
		public event EventHandler<CoreWebView2ProcessFailedEventArgs> ProcessFailed;
		public event EventHandler<CoreWebView2WebResourceRequestedEventArgs> WebResourceRequested;

		/// <summary>
		/// Raises NavigationStarting; unless a handler cancels, loads the page (a file URI or path,
		/// about:blank, or an http(s) page) and shows its text. A page that cannot be loaded shows why.
		/// </summary>
		public void Navigate(string uri)
		{
			var starting = new CoreWebView2NavigationStartingEventArgs(uri);
			NavigationStarting?.Invoke(this, starting);
			if (starting.Cancel)
				return;

			string text;
			try
			{
				text = _StripMarkup(_Load(uri));
			}
			catch (Exception ex)
			{
				text = "Cannot load " + uri + ": " + ex.Message;
			}
			_display(text);
		}

		/// <summary>
		/// Resources are never loaded, so no request reaches a filter.
		/// </summary>
		public void AddWebResourceRequestedFilter(string uri, CoreWebView2WebResourceContext resourceContext)
		{
		}

		/// <summary>
		/// No script runs; the script only gets its id.
		/// </summary>
		public Task<string> AddScriptToExecuteOnDocumentCreatedAsync(string javaScript)
		{
			return Task.FromResult((++_scripts).ToString());
		}

		private static string _Load(string uri)
		{
			if (uri == "about:blank")
				return string.Empty;
			Uri parsed = new Uri(uri, UriKind.RelativeOrAbsolute);
			if (!parsed.IsAbsoluteUri || parsed.IsFile)
				return _Decode(File.ReadAllBytes(parsed.IsAbsoluteUri ? parsed.LocalPath : uri));
			using (var client = new WebClient())
				return _Decode(client.DownloadData(parsed));
		}

		/// <summary>
		/// Byte-order mark first, then a charset named in the first 1024 bytes, else UTF-8.
		/// </summary>
		private static string _Decode(byte[] data)
		{
			Encoding encoding = Encoding.UTF8;
			Match charset = Regex.Match(Encoding.ASCII.GetString(data, 0, Math.Min(data.Length, 1024)), @"charset\s*=\s*[""']?([\w.:-]+)", RegexOptions.IgnoreCase);
			if (charset.Success)
			{
				try { encoding = Encoding.GetEncoding(charset.Groups[1].Value); }
				catch (ArgumentException) { }
			}
			using (var reader = new StreamReader(new MemoryStream(data), encoding, true))
				return reader.ReadToEnd();
		}

		/// <summary>
		/// Text that does not start with a tag is shown as it is. Otherwise head, script, style and
		/// comments are dropped, block ends become line breaks, other tags go, entities are decoded;
		/// whitespace is collapsed as a browser does, except inside pre.
		/// </summary>
		private static string _StripMarkup(string text)
		{
			text = text.Replace("\r\n", "\n");
			if (!text.TrimStart().StartsWith("<"))
				return text.Replace("\n", "\r\n");
			const RegexOptions opts = RegexOptions.IgnoreCase | RegexOptions.Singleline;
			text = Regex.Replace(text, @"<!--.*?-->|<(head|script|style|title)\b.*?</\1\s*>", string.Empty, opts);
			var sb = new StringBuilder();
			foreach (string part in Regex.Split(text, @"(<pre\b.*?</pre\s*>)", opts))
			{
				if (part.StartsWith("<pre", StringComparison.OrdinalIgnoreCase))
				{
					sb.Append("\n" + WebUtility.HtmlDecode(Regex.Replace(part, @"<[^>]*>", string.Empty)) + "\n");
					continue;
				}
				string s = Regex.Replace(part, @"\s+", " ");
				s = Regex.Replace(s, @"<br\b[^>]*>|</?(p|div|tr|li|ul|ol|table|blockquote|h[1-6])\b[^>]*>|<hr\b[^>]*>", "\n", opts);
				s = Regex.Replace(s, @"</t[dh]\s*>", " ", opts);
				s = WebUtility.HtmlDecode(Regex.Replace(s, @"<[^>]*>", string.Empty));
				sb.Append(Regex.Replace(s, @" *\n *", "\n"));
			}
			text = Regex.Replace(sb.ToString(), @"\n{3,}", "\n\n").Trim('\n', ' ');
			return text.Replace("\n", "\r\n");
		}
	}
}
