// Stand-in for the host content-management system that loads the module: the content engine's
// meta fields, search statements and categories. Not the host's code.
using System;
using System.Globalization;
using System.Linq;

namespace Telerik.Cms.Engine
{
	/// <summary>The publication state of a content item.</summary>
	public enum ContentStatus
	{
		Draft,
		Published
	}

	/// <summary>The value types of meta fields.</summary>
	public enum MetaValueTypes
	{
		ShortText,
		LongText,
		Integer,
		Boolean,
		DateTime,
		SmartDateTime,
		Taxon
	}

	/// <summary>How a meta search statement compares the field with its value.</summary>
	public enum SearchCondition
	{
		Equal,
		Contains,
		GreaterThan,
		GreaterOrEqual,
		LessThan,
		LessOrEqual,
		IsNotSelected
	}

	/// <summary>How a statement joins the others.</summary>
	public enum JoinType
	{
		And,
		Or,
		Intersection
	}

	/// <summary>Describes one meta field of a provider.</summary>
	public interface IMetaInfo
	{
		string Key { get; }
		string Caption { get; }
		MetaValueTypes ValueType { get; }
		bool Searchable { get; }
		bool Mandatory { get; }
		object DefaultValue { get; }
	}

	/// <summary>Describes one meta field of a provider.</summary>
	public class MetaInfo : IMetaInfo
	{
		public MetaInfo(string key, MetaValueTypes valueType, bool mandatory)
		{
			this.Key = key;
			this.ValueType = valueType;
			this.Mandatory = mandatory;
		}

		public bool Mandatory { get; private set; }

		public string Key { get; private set; }

		public string Caption
		{
			get { return this.Key.Replace('_', ' '); }
		}

		public MetaValueTypes ValueType { get; private set; }

		public bool Searchable
		{
			get { return this.ValueType == MetaValueTypes.ShortText || this.ValueType == MetaValueTypes.LongText; }
		}

		/// <summary>The value that an item gives for this field when it has none.</summary>
		public object DefaultValue
		{
			get { return this.ValueType == MetaValueTypes.ShortText || this.ValueType == MetaValueTypes.LongText ? string.Empty : null; }
		}
	}

	/// <summary>One statement of a meta search: "field condition value".</summary>
	public interface IMetaSearchInfo
	{
		MetaValueTypes ValueType { get; }
		string Key { get; }
		object Value { get; }
		SearchCondition Condition { get; }
		JoinType JoinType { get; }

		/// <summary>Whether the item satisfies the statement; "#now" stands for <paramref name="now"/>.</summary>
		bool Matches(IContent item, DateTime now);
	}

	/// <summary>One statement of a meta search: "field condition value".</summary>
	public class MetaSearchInfo : IMetaSearchInfo
	{
		/// <summary>The value that stands for the time of the query.</summary>
		public const string Now = "#now";

		/// <summary>An equality statement that offers one of several accepted values (joined by "or").</summary>
		public MetaSearchInfo(MetaValueTypes valueType, string key, object value)
			: this(valueType, key, value, SearchCondition.Equal, JoinType.Or)
		{
		}

		public MetaSearchInfo(MetaValueTypes valueType, string key, object value, SearchCondition condition)
			: this(valueType, key, value, condition, JoinType.And)
		{
		}

		public MetaSearchInfo(MetaValueTypes valueType, string key, object value, SearchCondition condition, JoinType joinType)
		{
			this.ValueType = valueType;
			this.Key = key;
			this.Value = value;
			this.Condition = condition;
			this.JoinType = joinType;
		}

		public MetaValueTypes ValueType { get; private set; }
		public string Key { get; private set; }
		public object Value { get; private set; }
		public SearchCondition Condition { get; private set; }
		public JoinType JoinType { get; private set; }

		/// <summary>A "Tags" statement holds when one of the item's tags satisfies it.</summary>
		public bool Matches(IContent item, DateTime now)
		{
			if (this.Key == "Tags")
				return this.Condition == SearchCondition.IsNotSelected ? item.Tags.Count == 0 : item.Tags.Any(t => this.Holds(t, now));
			return this.Holds(item.GetMetaData(this.Key), now);
		}

		private bool Holds(object actual, DateTime now)
		{
			if (this.Condition == SearchCondition.IsNotSelected)
				return actual == null || actual.ToString().Length == 0;
			if (actual == null)
				return false;
			object expected = this.Value;
			if (Now.Equals(expected))
				expected = now;
			if (this.Condition == SearchCondition.Contains)
			{
				string words = Convert.ToString(expected, CultureInfo.InvariantCulture).Trim('"');
				return actual.ToString().IndexOf(words, StringComparison.OrdinalIgnoreCase) >= 0;
			}
			if (actual is DateTime)
				expected = expected is DateTime ? expected : DateTime.Parse(Convert.ToString(expected, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
			else if (!(actual is string))
				expected = Convert.ChangeType(expected, actual.GetType(), CultureInfo.InvariantCulture);
			else
				expected = Convert.ToString(expected, CultureInfo.InvariantCulture);
			int order = actual is string
				? string.Compare((string)actual, (string)expected, StringComparison.OrdinalIgnoreCase)
				: ((IComparable)actual).CompareTo(expected);
			switch (this.Condition)
			{
				case SearchCondition.GreaterThan: return order > 0;
				case SearchCondition.GreaterOrEqual: return order >= 0;
				case SearchCondition.LessThan: return order < 0;
				case SearchCondition.LessOrEqual: return order <= 0;
				default: return order == 0;
			}
		}
	}

	/// <summary>A category of a provider's content.</summary>
	public interface ICategory
	{
		Guid ID { get; }
		string CategoryName { get; set; }
	}

	/// <summary>A category of a provider's content.</summary>
	public class Category : ICategory
	{
		public Category(string name)
		{
			this.ID = Guid.NewGuid();
			this.CategoryName = name;
		}

		public Guid ID { get; private set; }
		public string CategoryName { get; set; }
	}
}
