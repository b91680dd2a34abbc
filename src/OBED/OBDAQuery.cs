using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace OBED
{
	/// <summary>
	/// A select query put together from fields, tables, joins, where conditions and sort
	/// columns, and written out as SQLite SQL by <see cref="OBDA"/>. The values of the where
	/// conditions come in as SQL literals ('text', 1) and go out as parameters.
	/// </summary>
	public class OBDAQuery
	{
		#region Enums
		/// <summary>
		/// How a table added by <see cref="AddFrom(string, string, string, string, JoinType)"/> is joined.
		/// </summary>
		public enum JoinType
		{
			Inner,
			Left
		}

		/// <summary>
		/// The comparison of a where condition.
		/// </summary>
		public enum WhereOperator
		{
			Equals,
			NotEquals
		}

		/// <summary>
		/// How a where condition is linked to the group it joins: None links with AND, Or with OR.
		/// </summary>
		public enum SearchCondition
		{
			None,
			Or
		}

		/// <summary>
		/// The direction of a sort column.
		/// </summary>
		public enum SortDirection
		{
			Asc
		}
		#endregion

		#region Nested types
		/// <summary>
		/// One condition of a where group.
		/// </summary>
		private class WhereCondition
		{
			public string Column;
			public WhereOperator Operator;
			public string Literal;
			public SearchCondition Link;
		}

		/// <summary>
		/// Conditions that stand together in brackets. The groups are joined with AND; the
		/// group itself is the key that <see cref="AddWhere"/> hands back.
		/// </summary>
		private class WhereGroup
		{
			public List<WhereCondition> Conditions = new List<WhereCondition>();
		}
		#endregion

		#region Fields
		private List<string> fields = new List<string>();
		private List<string> tables = new List<string>();
		private StringBuilder from = new StringBuilder();
		private List<WhereGroup> whereGroups = new List<WhereGroup>();
		private List<string> orderBy = new List<string>();
		#endregion

		#region Construction
		public OBDAQuery()
		{
		}
		#endregion

		#region Building
		/// <summary>
		/// Selects a column of a table, or all its columns with "*". Columns come out in the
		/// order they are added; a query without fields selects *.
		/// </summary>
		public void AddField(string table, string column)
		{
			fields.Add(QuoteName(table) + "." + (column == "*" ? "*" : QuoteName(column)));
		}

		/// <summary>
		/// Adds a table to the FROM clause. A table already there is not added again; a further
		/// table is added with a comma, as a cross join.
		/// </summary>
		public void AddFrom(string table)
		{
			if (HasTable(table))
				return;
			if (tables.Count > 0)
				from.Append(", ");
			from.Append(QuoteName(table));
			tables.Add(table);
		}

		/// <summary>
		/// Joins two tables on table1.column1 = table2.column2. With no tables yet, table1 is
		/// the first table; otherwise the table not yet in the query is the one joined.
		/// A left join keeps the rows of table1, so table1 must already be in the query.
		/// </summary>
		public void AddFrom(string table1, string column1, string table2, string column2, JoinType joinType)
		{
			if (tables.Count == 0)
				AddFrom(table1);

			string joined;
			if (HasTable(table1) && !HasTable(table2))
				joined = table2;
			else if (HasTable(table2) && !HasTable(table1) && joinType == JoinType.Inner)
				joined = table1;
			else if (HasTable(table2) && !HasTable(table1))
				throw new NotSupportedException("A left join needs its first table, " + table1 + ", already in the query.");
			else
				throw new InvalidOperationException("Both " + table1 + " and " + table2 + " are already in the query.");

			from.Append(joinType == JoinType.Left ? " LEFT JOIN " : " INNER JOIN ");
			from.Append(QuoteName(joined));
			from.Append(" ON ");
			from.Append(QuoteName(table1) + "." + QuoteName(column1));
			from.Append(" = ");
			from.Append(QuoteName(table2) + "." + QuoteName(column2));
			tables.Add(joined);
		}

		/// <summary>
		/// Adds a where condition column op literal, the literal written as in SQL ('text' or a
		/// number). Without a link key the condition starts a new group, ANDed with the others;
		/// with the key of an earlier condition it joins that condition's group, linked by
		/// searchCondition (Or: OR, None: AND). Returns the key of the group.
		/// </summary>
		public object AddWhere(string column, WhereOperator whereOperator, string literal, SearchCondition searchCondition, object linkKey)
		{
			WhereGroup group = linkKey as WhereGroup;
			if (linkKey != null && (group == null || !whereGroups.Contains(group)))
				throw new ArgumentException("The link key does not belong to this query.", "linkKey");
			if (group == null)
			{
				group = new WhereGroup();
				whereGroups.Add(group);
			}

			WhereCondition condition = new WhereCondition();
			condition.Column = column;
			condition.Operator = whereOperator;
			condition.Literal = literal;
			condition.Link = searchCondition;
			group.Conditions.Add(condition);
			return group;
		}

		/// <summary>
		/// Sorts the rows by a column, in the order the sort columns are added.
		/// </summary>
		public void AddOrderBy(string column, SortDirection direction)
		{
			orderBy.Add(QuoteName(column) + " ASC");
		}
		#endregion

		#region SQL
		/// <summary>
		/// Writes the query as SQLite SQL. The where values are named @p0, @p1, ... and are
		/// added to values in that order. Text values compare without regard to case, as they
		/// did on SQL Server.
		/// </summary>
		internal string ToSql(IList<object> values)
		{
			if (tables.Count == 0)
				throw new InvalidOperationException("The query has no table.");

			StringBuilder sql = new StringBuilder("SELECT ");
			sql.Append(fields.Count == 0 ? "*" : string.Join(", ", fields.ToArray()));
			sql.Append(" FROM ");
			sql.Append(from.ToString());

			for (int g = 0; g < whereGroups.Count; g++)
			{
				WhereGroup group = whereGroups[g];
				sql.Append(g == 0 ? " WHERE " : " AND ");
				if (group.Conditions.Count > 1)
					sql.Append("(");
				for (int c = 0; c < group.Conditions.Count; c++)
				{
					WhereCondition condition = group.Conditions[c];
					if (c > 0)
						sql.Append(condition.Link == SearchCondition.Or ? " OR " : " AND ");
					object value = ParseLiteral(condition.Literal);
					string name = "@p" + values.Count.ToString(CultureInfo.InvariantCulture);
					values.Add(value);
					sql.Append(QuoteName(condition.Column));
					sql.Append(condition.Operator == WhereOperator.NotEquals ? " <> " : " = ");
					sql.Append(name);
					if (value is string)
						sql.Append(" COLLATE NOCASE");
				}
				if (group.Conditions.Count > 1)
					sql.Append(")");
			}

			if (orderBy.Count > 0)
			{
				sql.Append(" ORDER BY ");
				sql.Append(string.Join(", ", orderBy.ToArray()));
			}
			return sql.ToString();
		}

		/// <summary>
		/// The value of an SQL literal: 'text' (quotes doubled inside, N prefix allowed) is
		/// text, a whole number is a long, another number a double; anything else is taken as
		/// text as it stands.
		/// </summary>
		internal static object ParseLiteral(string literal)
		{
			if (literal == null)
				return DBNull.Value;
			string text = literal.Trim();
			if (text.StartsWith("N'", StringComparison.OrdinalIgnoreCase))
				text = text.Substring(1);
			if (text.Length >= 2 && text[0] == '\'' && text[text.Length - 1] == '\'')
				return text.Substring(1, text.Length - 2).Replace("''", "'");

			long whole;
			if (long.TryParse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out whole))
				return whole;
			double number;
			if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
				return number;
			return literal;
		}

		/// <summary>
		/// A name in brackets, each part of a dotted name on its own: Question.id becomes
		/// [Question].[id].
		/// </summary>
		internal static string QuoteName(string name)
		{
			string[] parts = name.Split('.');
			for (int i = 0; i < parts.Length; i++)
				parts[i] = "[" + parts[i].Replace("]", "]]") + "]";
			return string.Join(".", parts);
		}

		private bool HasTable(string table)
		{
			foreach (string known in tables)
			{
				if (string.Equals(known, table, StringComparison.OrdinalIgnoreCase))
					return true;
			}
			return false;
		}
		#endregion
	}
}
