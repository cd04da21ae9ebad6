// Stand-in for the host content-management system that loads the module: its RSS service (feed
// providers of modules, feed items, syndication and summary settings). Not the host's code.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Telerik.Rss
{
	/// <summary>A module that offers RSS feed providers to the host.</summary>
	public interface IRssProviderModule
	{
		RssProviderInfo[] GetRssProviders();
	}

	/// <summary>Names a feed provider and its settings and view controls by type name.</summary>
	public class RssProviderInfo
	{
		public RssProviderInfo(string name, string providerType, IDictionary<string, string> settings, string settingsControlType, string viewControlType)
		{
			this.Name = name;
			this.ProviderType = providerType;
			this.Settings = settings;
			this.SettingsControlType = settingsControlType;
			this.ViewControlType = viewControlType;
		}

		public string Name { get; private set; }
		public string ProviderType { get; private set; }
		public IDictionary<string, string> Settings { get; private set; }
		public string SettingsControlType { get; private set; }
		public string ViewControlType { get; private set; }
	}

	/// <summary>Something that gives feed items by itself.</summary>
	public interface IRssFeedProvider
	{
		IList<RssItem> GetRssItems(System.Collections.Specialized.NameValueCollection query);
	}

	/// <summary>The registered feed providers by name.</summary>
	public static class RssProviderService
	{
		private static readonly Dictionary<string, IRssFeedProvider> providers = new Dictionary<string, IRssFeedProvider>();

		public static void Register(string name, IRssFeedProvider provider)
		{
			lock (providers)
				providers[name] = provider;
		}

		public static IRssFeedProvider GetProvider(string name)
		{
			lock (providers)
			{
				IRssFeedProvider provider;
				return providers.TryGetValue(name, out provider) ? provider : null;
			}
		}
	}

	/// <summary>One item of a feed.</summary>
	public class RssItem
	{
		public string Title { get; set; }
		public string Link { get; set; }
		public string Description { get; set; }
		public DateTime? PubDate { get; set; }
	}

	/// <summary>How much of each item a feed carries.</summary>
	public enum SyndicationType
	{
		Full,
		Summary,
		TitleOnly
	}
}

namespace Telerik.Framework.Rss
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;

	/// <summary>How an item's summary is made: the full text, its first words, or one field.</summary>
	public class SummarySettings
	{
		public enum SummaryMode
		{
			Full,
			Count,
			Field
		}

		public static readonly SummarySettings Default = new SummarySettings(SummaryMode.Count, 100, false);

		public SummarySettings()
			: this(SummaryMode.Full, 0, false)
		{
		}

		public SummarySettings(SummaryMode mode, int count, bool countCharacters)
		{
			this.Mode = mode;
			this.Count = count;
			this.CountCharacters = countCharacters;
		}

		public SummarySettings(string field)
			: this(SummaryMode.Field, 0, false)
		{
			this.Field = field;
		}

		public SummaryMode Mode { get; private set; }
		public int Count { get; private set; }
		public bool CountCharacters { get; private set; }
		public string Field { get; private set; }

		/// <summary>The summary of a text: all of it, its first Count words (or characters), or nothing.</summary>
		public string Summarize(string text)
		{
			text = text ?? string.Empty;
			if (this.Mode == SummaryMode.Full)
				return text;
			if (this.Mode == SummaryMode.Field)
				return string.Empty;
			if (this.CountCharacters)
				return text.Length <= this.Count ? text : text.Substring(0, this.Count);
			string[] words = text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			return words.Length <= this.Count ? text : string.Join(" ", words, 0, this.Count);
		}

		/// <summary>"Mode;Count;CountCharacters;Field".</summary>
		public override string ToString()
		{
			return string.Join(";", this.Mode, this.Count.ToString(CultureInfo.InvariantCulture), this.CountCharacters, this.Field);
		}

		public static SummarySettings Parse(string text)
		{
			string[] parts = text.Split(';');
			SummarySettings settings = new SummarySettings((SummaryMode)Enum.Parse(typeof(SummaryMode), parts[0]), int.Parse(parts[1], CultureInfo.InvariantCulture), bool.Parse(parts[2]));
			settings.Field = parts.Length > 3 && parts[3].Length > 0 ? parts[3] : null;
			return settings;
		}
	}

	/// <summary>The control in which the host edits one feed's settings.</summary>
	public interface IRssSettingsControl
	{
		void InitSettings(IDictionary<string, string> rssSettings);
		IDictionary<string, string> SaveSettings();
	}

	/// <summary>The control in which the host shows one feed's settings.</summary>
	public interface IRssViewControl
	{
		void InitializeSettings(IDictionary<string, string> rssSettings);
	}
}
