// Replacement for the maker's data-access library (cz.belletix.db): named parameters, read by the
// SQL as @NAME and handed on to MySqlConnector.
using System;
using System.Collections.Generic;
using MySqlConnector;

namespace cz.belletix.db
{
	/// <summary>
	/// Parameters of one command.
	/// </summary>
	public class ParameterCollection
	{
		private Dictionary<string, object> mValues = new Dictionary<string, object>();

		/// <summary>
		/// The parameters of a command of that connection.
		/// </summary>
		public ParameterCollection(DBLib db)
		{
		}

		public void AddLong(string name, long value)
		{
			mValues[name] = value;
		}

		public void AddInt(string name, int value)
		{
			mValues[name] = value;
		}

		public void AddString(string name, string value)
		{
			mValues[name] = value;
		}

		public void AddDateTime(string name, DateTime value)
		{
			mValues[name] = value;
		}

		internal void AddValue(string name, object value)
		{
			mValues[name] = value;
		}

		internal IEnumerable<KeyValuePair<string, object>> Values
		{
			get { return mValues; }
		}

		internal void AddTo(MySqlCommand command)
		{
			foreach (KeyValuePair<string, object> p in mValues)
			{
				command.Parameters.AddWithValue("@" + p.Key, p.Value ?? DBNull.Value);
			}
		}
	}
}
