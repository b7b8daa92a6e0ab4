// Replacement for the maker's data-access library (cz.belletix.db): the mapping attributes that
// tie a record class to its table and its properties to columns. DBLib reads them.
using System;

namespace cz.belletix.db.Mapping
{
	/// <summary>
	/// Table of a record class and its key column.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = true)]
	public class TableAttribute : Attribute
	{
		private string mName;
		private string mKeyColumn;

		public TableAttribute(string name, string keyColumn)
		{
			mName = name;
			mKeyColumn = keyColumn;
		}

		public string Name
		{
			get { return mName; }
		}

		public string KeyColumn
		{
			get { return mKeyColumn; }
		}
	}

	/// <summary>
	/// Marks a property as a column: the given name, else the property's own name.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class ColumnAttribute : Attribute
	{
		private string mName;

		public ColumnAttribute() : this(null)
		{ }

		public ColumnAttribute(string name)
		{
			mName = name;
		}

		public string Name
		{
			get { return mName; }
		}
	}
}
