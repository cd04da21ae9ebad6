using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Hosting;
using Xunit;

namespace Telerik.Events.Tests
{
	/// <summary>
	/// The example site run in-process: a copy of example/ with the built assemblies in its bin,
	/// hosted in an ASP.NET application domain. Requests and test code run inside that domain.
	/// </summary>
	public sealed class WebSite : IDisposable
	{
		public WebSite()
		{
			this.Directory = Path.Combine(Path.GetTempPath(), "events-site-" + Guid.NewGuid().ToString("N"));
			string example = FindExample();
			foreach (string file in System.IO.Directory.GetFiles(example, "*", SearchOption.AllDirectories))
			{
				string relative = file.Substring(example.Length + 1);
				if (relative.StartsWith("bin" + Path.DirectorySeparatorChar) || relative.StartsWith("App_Templates"))
					continue;
				string target = Path.Combine(this.Directory, relative);
				System.IO.Directory.CreateDirectory(Path.GetDirectoryName(target));
				File.Copy(file, target);
			}
			string bin = Path.Combine(this.Directory, "bin");
			System.IO.Directory.CreateDirectory(bin);
			foreach (string dll in System.IO.Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
				File.Copy(dll, Path.Combine(bin, Path.GetFileName(dll)));
			this.Host = (SiteHost)ApplicationHost.CreateApplicationHost(typeof(SiteHost), "/", this.Directory);
		}

		public string Directory { get; private set; }

		public SiteHost Host { get; private set; }

		/// <summary>
		/// Starts the site anew, as ASP.NET does when its Web.config changes (content kept in
		/// memory is gone); a test that writes the configuration calls this after.
		/// </summary>
		public void Restart()
		{
			this.Host.Unload();
			this.Host = (SiteHost)ApplicationHost.CreateApplicationHost(typeof(SiteHost), "/", this.Directory);
		}

		/// <summary>The example folder beside this source file's folder.</summary>
		private static string FindExample([System.Runtime.CompilerServices.CallerFilePath] string source = null)
		{
			return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(source), "..", "example"));
		}

		public void Dispose()
		{
			try { System.IO.Directory.Delete(this.Directory, true); } catch (IOException) { }
		}
	}

	/// <summary>Serves requests and runs test code inside the site's application domain.</summary>
	public class SiteHost : MarshalByRefObject
	{
		public override object InitializeLifetimeService()
		{
			return null;
		}

		/// <summary>Ends the site's application domain.</summary>
		public void Unload()
		{
			HttpRuntime.UnloadAppDomain();
		}

		/// <summary>Runs a public static method of a test class inside the site and returns its result.</summary>
		public object Run(Type type, string method, params object[] args)
		{
			try
			{
				return type.GetMethod(method, BindingFlags.Public | BindingFlags.Static).Invoke(null, args);
			}
			catch (TargetInvocationException e)
			{
				throw new Exception(e.InnerException.ToString());
			}
		}

		/// <summary>Serves one request; <paramref name="body"/> null makes it a GET.</summary>
		public Response Request(string page, string query, string body)
		{
			var writer = new StringWriter();
			var request = new Worker(page, query, writer, body);
			HttpRuntime.ProcessRequest(request);
			request.Done.WaitOne(TimeSpan.FromSeconds(60));
			return new Response { Status = request.Status, Location = request.Location, Html = writer.ToString() };
		}

		private class Worker : SimpleWorkerRequest
		{
			private readonly byte[] body;
			public readonly System.Threading.ManualResetEvent Done = new System.Threading.ManualResetEvent(false);
			public int Status = 200;
			public string Location;

			public Worker(string page, string query, TextWriter output, string body)
				: base(page, query, output)
			{
				this.body = body == null ? null : Encoding.UTF8.GetBytes(body);
			}

			public override string GetHttpVerbName()
			{
				return this.body == null ? "GET" : "POST";
			}

			public override string GetKnownRequestHeader(int index)
			{
				if (this.body != null && index == HeaderContentType)
					return "application/x-www-form-urlencoded";
				if (this.body != null && index == HeaderContentLength)
					return this.body.Length.ToString();
				return base.GetKnownRequestHeader(index);
			}

			public override byte[] GetPreloadedEntityBody()
			{
				return this.body;
			}

			public override bool IsEntireEntityBodyIsPreloaded()
			{
				return true;
			}

			public override int GetTotalEntityBodyLength()
			{
				return this.body == null ? 0 : this.body.Length;
			}

			public override void SendStatus(int statusCode, string statusDescription)
			{
				this.Status = statusCode;
				base.SendStatus(statusCode, statusDescription);
			}

			public override void SendKnownResponseHeader(int index, string value)
			{
				if (index == HeaderLocation)
					this.Location = value;
				base.SendKnownResponseHeader(index, value);
			}

			public override void EndOfRequest()
			{
				base.EndOfRequest();
				this.Done.Set();
			}
		}
	}

	/// <summary>One response of the site.</summary>
	[Serializable]
	public class Response
	{
		public int Status;
		public string Location;
		public string Html;
	}

	/// <summary>Visits pages of the site as a browser would: keeps the last page and posts its form.</summary>
	public class Browser
	{
		private readonly SiteHost host;

		public Browser(SiteHost host)
		{
			this.host = host;
		}

		public string Url { get; private set; }
		public Response Last { get; private set; }

		/// <summary>Opens a page ("/Admin.aspx?view=...") and follows redirects.</summary>
		public Response Get(string url)
		{
			this.Url = url;
			int q = url.IndexOf('?');
			this.Last = this.host.Request(q < 0 ? url.TrimStart('/') : url.Substring(0, q).TrimStart('/'), q < 0 ? string.Empty : url.Substring(q + 1), null);
			return this.Follow();
		}

		/// <summary>Posts the page's form with its hidden, text, text area and list fields, the given fields and a control's event.</summary>
		public Response Post(IDictionary<string, string> fields, string eventTarget = null)
		{
			var values = new Dictionary<string, string>();
			foreach (Match m in Regex.Matches(this.Last.Html, "<input[^>]*type=\"hidden\"[^>]*>"))
				values[Attr(m.Value, "name")] = WebUtility.HtmlDecode(Attr(m.Value, "value"));
			foreach (Match m in Regex.Matches(this.Last.Html, "<input[^>]*type=\"text\"[^>]*>"))
				values[Attr(m.Value, "name")] = WebUtility.HtmlDecode(Attr(m.Value, "value"));
			foreach (Match m in Regex.Matches(this.Last.Html, "<textarea[^>]*name=\"([^\"]*)\"[^>]*>(?:\r?\n)?(.*?)</textarea>", RegexOptions.Singleline))
				values[m.Groups[1].Value] = WebUtility.HtmlDecode(m.Groups[2].Value);
			foreach (Match m in Regex.Matches(this.Last.Html, "<select[^>]*name=\"([^\"]*)\"[^>]*>(.*?)</select>", RegexOptions.Singleline))
			{
				Match option = Regex.Match(m.Groups[2].Value, "<option selected=\"selected\" value=\"([^\"]*)\"");
				values[m.Groups[1].Value] = WebUtility.HtmlDecode((option.Success ? option : Regex.Match(m.Groups[2].Value, "value=\"([^\"]*)\"")).Groups[1].Value);
			}
			if (eventTarget != null)
				values["__EVENTTARGET"] = eventTarget;
			foreach (var pair in fields)
				values[pair.Key] = pair.Value;
			string body = string.Join("&", values.Where(v => v.Key != null).Select(v => HttpUtility.UrlEncode(v.Key) + "=" + HttpUtility.UrlEncode(v.Value ?? string.Empty)));
			string url = this.Url;
			int q = url.IndexOf('?');
			this.Last = this.host.Request(q < 0 ? url.TrimStart('/') : url.Substring(0, q).TrimStart('/'), q < 0 ? string.Empty : url.Substring(q + 1), body);
			return this.Follow();
		}

		/// <summary>The name of the form field whose ID ends with the given ID.</summary>
		public string NameOf(string id)
		{
			Match m = Regex.Match(this.Last.Html, "name=\"((?:[^\"]*\\$)?" + Regex.Escape(id) + ")\"");
			Assert.True(m.Success, "No field " + id + " on the page.");
			return m.Groups[1].Value;
		}

		private Response Follow()
		{
			for (int i = 0; i < 5 && (this.Last.Status == 302 || this.Last.Status == 301); i++)
				this.Get(WebUtility.HtmlDecode(this.Last.Location));
			return this.Last;
		}

		private static string Attr(string tag, string name)
		{
			Match m = Regex.Match(tag, name + "=\"([^\"]*)\"");
			return m.Success ? m.Groups[1].Value : null;
		}
	}
}
