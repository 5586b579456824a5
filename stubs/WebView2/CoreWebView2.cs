// Stands in for the WebView2 browser core (Microsoft.Web.WebView2.Core). A plain renderer: Navigate
// loads the file or page named and hands its text, markup stripped, and the text ranges of its links
// to the WebView2 control. No script runs and no image or other resource is loaded, so
// WebResourceRequested, NewWindowRequested and ProcessFailed are never raised. Scripts are only read:
// a mousedown listener that posts a message (a document-created one or one on the page) is known by
// its text, and PressMessages gives, for a real press on the control, the messages it would post.
// Navigating to a scheme other than file, http(s) and about leaves the page (a browser hands it on).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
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
		public string Uri { get; }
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
		public string Uri { get; }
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
		public CoreWebView2WebResourceRequest Request { get; }
		public CoreWebView2WebResourceResponse Response { get; set; }
	}

	/// <summary>A link of the shown text: its characters and where it leads.</summary>
	internal class PageLink
	{
		public int Start, Length;
		public string Href;
	}

	public class CoreWebView2
	{
		private const RegexOptions _Options = RegexOptions.IgnoreCase | RegexOptions.Singleline;
		private const char _LinkStart = '\uE000', _LinkEnd = '\uE001';

		private readonly Action<string, List<PageLink>> _display;
		private readonly List<string> _scripts = new List<string>();
		private List<string> _pageScripts = new List<string>();
		private Uri _page;

		/// <param name="display">shows the text and links of a loaded page and reports the navigation done</param>
		internal CoreWebView2(Action<string, List<PageLink>> display)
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

			// Other schemes (attachment:, mailto: ...) are handed to the system by a browser; the page stays.
			Uri parsed;
			if (Uri.TryCreate(uri, UriKind.Absolute, out parsed) && !parsed.IsFile && parsed.Scheme != Uri.UriSchemeHttp && parsed.Scheme != Uri.UriSchemeHttps && uri != "about:blank")
				return;

			string text;
			var links = new List<PageLink>();
			try
			{
				string html = _Load(uri);
				_pageScripts = Regex.Matches(html, @"<script\b[^>]*>(.*?)</script\s*>", _Options).Cast<Match>().Select(m => m.Groups[1].Value).ToList();
				var hrefs = new Queue<string>();
				text = _Links(_StripMarkup(html, hrefs), hrefs, links);
				_page = parsed;
			}
			catch (Exception ex)
			{
				text = "Cannot load " + uri + ": " + ex.Message;
				_pageScripts.Clear();
			}
			_display(text, links);
		}

		/// <summary>
		/// Resources are never loaded, so no request reaches a filter.
		/// </summary>
		public void AddWebResourceRequestedFilter(string uri, CoreWebView2WebResourceContext resourceContext)
		{
		}

		/// <summary>
		/// No script runs; the script is kept for PressMessages and gets its id.
		/// </summary>
		public Task<string> AddScriptToExecuteOnDocumentCreatedAsync(string javaScript)
		{
			_scripts.Add(javaScript);
			return Task.FromResult(_scripts.Count.ToString());
		}

		/// <summary>
		/// The messages (as JSON) that the mousedown listeners would post for a press of button (1 left,
		/// 2 middle, 3 right, as event.which) at point (in the view), on link or on no link: first the
		/// document-created ones posting {Key, Value:{Button}}, then the page's posting
		/// {Key, Value:{X, Y, Href}}, which post only when a link is pressed.
		/// </summary>
		internal IEnumerable<string> PressMessages(int button, Point point, PageLink link)
		{
			foreach (string key in _scripts.Select(s => _PostedKey(s, "Button")).Where(k => k != null))
				yield return "{\"Key\":" + _Json(key) + ",\"Value\":{\"Button\":" + button + "}}";
			if (link == null)
				yield break;
			foreach (string key in _pageScripts.Select(s => _PostedKey(s, "Href")).Where(k => k != null))
				yield return "{\"Key\":" + _Json(key) + ",\"Value\":{\"X\":" + point.X + ",\"Y\":" + point.Y + ",\"Href\":" + _Json(link.Href) + "}}";
		}

		/// <summary>The absolute address of a link of the shown page, or null.</summary>
		internal string Resolve(string href)
		{
			Uri uri;
			return (_page != null ? Uri.TryCreate(_page, href, out uri) : Uri.TryCreate(href, UriKind.Absolute, out uri)) ? uri.AbsoluteUri : null;
		}

		/// <summary>The Key a script's mousedown listener posts with a Value naming field, or null.</summary>
		private static string _PostedKey(string script, string field)
		{
			if (!Regex.IsMatch(script, @"addEventListener\(\s*['""]mousedown['""]") || !script.Contains("postMessage") || !Regex.IsMatch(script, @"\b" + field + @"\s*:"))
				return null;
			Match key = Regex.Match(script, @"\bKey\s*:\s*['""]([^'""]*)['""]");
			return key.Success ? key.Groups[1].Value : null;
		}

		private static string _Json(string s)
		{
			var sb = new StringBuilder("\"");
			foreach (char c in s)
				sb.Append(c == '"' || c == '\\' ? "\\" + c : c < ' ' ? "\\u" + ((int)c).ToString("x4") : c.ToString());
			return sb.Append('"').ToString();
		}

		/// <summary>Takes the link marks out of text, putting where each link's text lies, with its href, into links.</summary>
		private static string _Links(string text, Queue<string> hrefs, List<PageLink> links)
		{
			var sb = new StringBuilder();
			PageLink open = null;
			foreach (char c in text)
			{
				if (c == _LinkStart)
					open = new PageLink { Start = sb.Length, Href = hrefs.Count > 0 ? hrefs.Dequeue() : null };
				else if (c == _LinkEnd && open != null)
				{
					open.Length = sb.Length - open.Start;
					if (open.Href != null && open.Length > 0)
						links.Add(open);
					open = null;
				}
				else if (c != _LinkEnd)
					sb.Append(c);
			}
			return sb.ToString();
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
		/// whitespace is collapsed as a browser does, except inside pre. A link's text is marked
		/// (_LinkStart, _LinkEnd) and its href, null for none, put into hrefs.
		/// </summary>
		private static string _StripMarkup(string text, Queue<string> hrefs)
		{
			text = text.Replace("\r\n", "\n");
			if (!text.TrimStart().StartsWith("<"))
				return text.Replace("\n", "\r\n");
			const RegexOptions opts = _Options;
			text = Regex.Replace(text, @"<!--.*?-->|<(head|script|style|title)\b.*?</\1\s*>", string.Empty, opts);
			text = Regex.Replace(text, @"<a\b([^>]*)>|</a\s*>", m =>
			{
				if (m.Value[1] == '/')
					return _LinkEnd.ToString();
				Match href = Regex.Match(m.Groups[1].Value, @"\bhref\s*=\s*(?:""([^""]*)""|'([^']*)'|([^\s>]+))", opts);
				hrefs.Enqueue(href.Success ? WebUtility.HtmlDecode(href.Groups[1].Value + href.Groups[2].Value + href.Groups[3].Value) : null);
				return _LinkStart.ToString();
			}, opts);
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
