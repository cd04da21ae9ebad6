// Stand-in for the host content-management system that loads the module: the filter statements
// that content controls keep in their FilterExpression. Not the host's code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace Telerik.Cms.Engine.ContentViewFiltering
{
	/// <summary>A control whose content is narrowed by a filter expression.</summary>
	public interface IFilterableContentControl
	{
		string FilterExpression { get; set; }
	}

	/// <summary>The conditions and joins of filter statements.</summary>
	public static class ContentFilter
	{
		public enum Condition
		{
			Equal,
			Contains,
			GreaterThan,
			GreaterOrEqual,
			LessThan,
			LessOrEqual,
			IsNotSelected
		}

		public enum JoinType
		{
			And,
			Or,
			Intersection
		}
	}

	/// <summary>One statement of a filter expression: "field condition value".</summary>
	public class ContentFilterStatement
	{
		public ContentFilterStatement(string field, string value, ContentFilter.Condition condition, ContentFilter.JoinType join)
		{
			this.Field = field;
			this.Value = value ?? string.Empty;
			this.Condition = condition;
			this.Join = join;
		}

		public string Field { get; private set; }
		public string Value { get; private set; }
		public ContentFilter.Condition Condition { get; private set; }
		public ContentFilter.JoinType Join { get; private set; }

		/// <summary>The statement for a meta search statement.</summary>
		public static ContentFilterStatement From(IMetaSearchInfo info)
		{
			string value = info.Value is DateTime
				? ((DateTime)info.Value).ToString("o", CultureInfo.InvariantCulture)
				: Convert.ToString(info.Value, CultureInfo.InvariantCulture);
			return new ContentFilterStatement(info.Key, value,
				(ContentFilter.Condition)Enum.Parse(typeof(ContentFilter.Condition), info.Condition.ToString()),
				(ContentFilter.JoinType)Enum.Parse(typeof(ContentFilter.JoinType), info.JoinType.ToString()));
		}

		/// <summary>The meta search statement, typed by the provider's meta fields.</summary>
		public IMetaSearchInfo ToMetaSearchInfo(IDictionary<string, IMetaInfo> metaKeys)
		{
			IMetaInfo info;
			MetaValueTypes type = metaKeys.TryGetValue(this.Field, out info) ? info.ValueType : MetaValueTypes.ShortText;
			return new MetaSearchInfo(type, this.Field, this.Value,
				(SearchCondition)Enum.Parse(typeof(SearchCondition), this.Condition.ToString()),
				(JoinType)Enum.Parse(typeof(JoinType), this.Join.ToString()));
		}

		public override bool Equals(object obj)
		{
			ContentFilterStatement other = obj as ContentFilterStatement;
			return other != null && other.Field == this.Field && other.Value == this.Value
				&& other.Condition == this.Condition && other.Join == this.Join;
		}

		public override int GetHashCode()
		{
			return this.ToString().GetHashCode();
		}

		/// <summary>"field:condition:value:join", each part escaped.</summary>
		public override string ToString()
		{
			return string.Join(":", Uri.EscapeDataString(this.Field), this.Condition, Uri.EscapeDataString(this.Value), this.Join);
		}
	}

	/// <summary>Adds, removes and finds statements in a control's filter expression.</summary>
	public class ContentFilterBuilder
	{
		private readonly IFilterableContentControl control;

		public ContentFilterBuilder(IFilterableContentControl control)
		{
			this.control = control;
		}

		/// <summary>
		/// The statements of a filter expression; statements are separated by ";". A statement
		/// may also have the short form of the old admin panel's search, "field ~ words"
		/// (contains) or "field = value" (equal).
		/// </summary>
		public static List<ContentFilterStatement> Parse(string filterExpression)
		{
			var statements = new List<ContentFilterStatement>();
			foreach (string text in (filterExpression ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
			{
				Match search = Regex.Match(text, "^(\\S+) ([~=]) (.*)$");
				if (search.Success)
				{
					statements.Add(new ContentFilterStatement(search.Groups[1].Value, search.Groups[3].Value,
						search.Groups[2].Value == "~" ? ContentFilter.Condition.Contains : ContentFilter.Condition.Equal, ContentFilter.JoinType.And));
					continue;
				}
				string[] parts = text.Split(':');
				if (parts.Length != 4)
					throw new FormatException("Not a filter statement: " + text);
				statements.Add(new ContentFilterStatement(Uri.UnescapeDataString(parts[0]), Uri.UnescapeDataString(parts[2]),
					(ContentFilter.Condition)Enum.Parse(typeof(ContentFilter.Condition), parts[1]),
					(ContentFilter.JoinType)Enum.Parse(typeof(ContentFilter.JoinType), parts[3])));
			}
			return statements;
		}

		public void AddFilter(IMetaSearchInfo statement)
		{
			this.AddFilter(ContentFilterStatement.From(statement));
		}

		public void AddFilter(ContentFilterStatement statement)
		{
			var statements = Parse(this.control.FilterExpression);
			statements.Add(statement);
			this.Write(statements);
		}

		public void RemoveFilter(IMetaSearchInfo statement)
		{
			this.RemoveFilter(ContentFilterStatement.From(statement));
		}

		public void RemoveFilter(ContentFilterStatement statement)
		{
			var statements = Parse(this.control.FilterExpression);
			statements.RemoveAll(s => s.Equals(statement));
			this.Write(statements);
		}

		public bool FilterContainsStatement(ContentFilterStatement statement)
		{
			return Parse(this.control.FilterExpression).Contains(statement);
		}

		private void Write(IEnumerable<ContentFilterStatement> statements)
		{
			this.control.FilterExpression = string.Join(";", statements.Select(s => s.ToString()));
		}
	}
}
