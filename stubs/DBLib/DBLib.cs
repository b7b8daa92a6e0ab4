// Replacement for the maker's data-access library (cz.belletix.db): one open connection to the
// database, the queries, the sequence of IDs, transactions and the mapping of record classes to
// their tables. It hands on to MySqlConnector.
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using cz.belletix.db.Mapping;
using MySqlConnector;

namespace cz.belletix.db
{
	/// <summary>
	/// Data access over one open connection. Every command runs inside the open transaction, if any.
	/// </summary>
	public class DBLib
	{
		#region member variables
		private const string cKeyParameter = "RECORDKEY";
		private const string cLevelParameter = "PAR_LEVEL";

		private MySqlConnection mConnection;
		private MySqlTransaction mTransaction;
		#endregion

		#region Constructors
		public DBLib(string connectionString)
		{
			mConnection = new MySqlConnection(connectionString);
			mConnection.Open();
		}
		#endregion

		#region Commands
		/// <summary>
		/// Command in the open transaction. A null collection means no parameters.
		/// </summary>
		private MySqlCommand CreateCommand(string sql, ParameterCollection pars)
		{
			MySqlCommand command = new MySqlCommand(sql, mConnection, mTransaction);
			if (pars != null) pars.AddTo(command);
			return command;
		}

		public DataTable GetDataTable(string sql, ParameterCollection pars)
		{
			DataTable dt = new DataTable();
			using (MySqlCommand command = CreateCommand(sql, pars))
			{
				new MySqlDataAdapter(command).Fill(dt);
			}
			return dt;
		}

		public DataTable GetDataTable(string tableName, string sql, ParameterCollection pars)
		{
			DataTable dt = GetDataTable(sql, pars);
			dt.TableName = tableName;
			return dt;
		}

		/// <summary>
		/// The first column of the first row as text; null when there is no row or the value is NULL.
		/// </summary>
		public string GetResult(string sql, ParameterCollection pars)
		{
			using (MySqlCommand command = CreateCommand(sql, pars))
			{
				object result = command.ExecuteScalar();
				return result == null || result == DBNull.Value ? null : Convert.ToString(result);
			}
		}

		public long GetLongResult(string sql, ParameterCollection pars)
		{
			return Convert.ToInt64(GetResult(sql, pars));
		}

		public int ExecuteNonQuery(string sql, ParameterCollection pars)
		{
			using (MySqlCommand command = CreateCommand(sql, pars))
			{
				return command.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// The next value of the one sequence that all tables share, so an ID names one object alone.
		/// </summary>
		public long IdGen(string entity, string typeName)
		{
			return GetLongResult("SELECT NEXT VALUE FOR SEQ_ID", null);
		}
		#endregion

		#region Transactions
		/// <summary>
		/// Opens a transaction and returns true, or returns false when one is already open.
		/// </summary>
		public bool BeginTransaction()
		{
			if (mTransaction != null) return false;

			mTransaction = mConnection.BeginTransaction();
			return true;
		}

		public void CommitTransaction()
		{
			if (mTransaction == null) return;

			MySqlTransaction transaction = mTransaction;
			mTransaction = null;
			transaction.Commit();
		}

		public void RollbackTransaction()
		{
			if (mTransaction == null) return;

			MySqlTransaction transaction = mTransaction;
			mTransaction = null;
			transaction.Rollback();
		}
		#endregion

		#region Records
		/// <summary>
		/// Sets each [Column] property of the record from the row whose key equals id, DBNull as null.
		/// Returns false and changes nothing when no row has that key.
		/// </summary>
		public bool LoadRecord(object record, long id)
		{
			TableAttribute table = GetTable(record);
			ParameterCollection pars = new ParameterCollection(this);
			pars.AddLong(cKeyParameter, id);
			DataTable dt = GetDataTable(string.Format("SELECT * FROM {0} WHERE {1} = @{2}", table.Name, table.KeyColumn, cKeyParameter), pars);
			if (dt.Rows.Count == 0) return false;

			DataRow row = dt.Rows[0];
			foreach (KeyValuePair<string, PropertyInfo> column in GetColumns(record))
			{
				if (!dt.Columns.Contains(column.Key)) continue;

				object value = row[column.Key];
				Type type = Nullable.GetUnderlyingType(column.Value.PropertyType) ?? column.Value.PropertyType;
				if (value == DBNull.Value)
					value = null;
				else if (!type.IsInstanceOfType(value))
					value = Convert.ChangeType(value, type);
				column.Value.SetValue(record, value);
			}
			return true;
		}

		/// <summary>
		/// Writes every [Column] property of the record under the key rule of the other overload.
		/// The last argument is passed as false by its callers and not read.
		/// </summary>
		public long InsertOrUpdateRecord(object record, long id, bool reserved)
		{
			TableAttribute table = GetTable(record);
			ParameterCollection pars = new ParameterCollection(this);
			foreach (KeyValuePair<string, PropertyInfo> column in GetColumns(record))
			{
				pars.AddValue(column.Key, column.Value.GetValue(record));
			}
			return InsertOrUpdateRecord(table.Name, record.GetType().Name, table.KeyColumn, id, pars);
		}

		/// <summary>
		/// An UPDATE when id is positive and its row exists; otherwise an INSERT, under id when it is
		/// positive, else under a new IdGen value. The parameters are the columns. Returns the key.
		/// </summary>
		public long InsertOrUpdateRecord(string table, string typeName, string keyColumn, long id, ParameterCollection pars)
		{
			List<string> columns = new List<string>();
			foreach (KeyValuePair<string, object> p in pars.Values) columns.Add(p.Key);

			ParameterCollection key = new ParameterCollection(this);
			key.AddLong(cKeyParameter, id);
			bool exists = id > 0 && GetDataTable(string.Format("SELECT 1 FROM {0} WHERE {1} = @{2}", table, keyColumn, cKeyParameter), key).Rows.Count > 0;

			string sql;
			if (exists)
			{
				List<string> sets = new List<string>();
				foreach (string c in columns) sets.Add(c + " = @" + c);
				sql = string.Format("UPDATE {0} SET {1} WHERE {2} = @{3}", table, string.Join(", ", sets), keyColumn, cKeyParameter);
			}
			else
			{
				if (id <= 0) id = IdGen(table, typeName);
				sql = string.Format("INSERT INTO {0} ({1}, {2}) VALUES (@{3}, @{4})", table, keyColumn, string.Join(", ", columns), cKeyParameter, string.Join(", @", columns));
			}

			pars.AddLong(cKeyParameter, id);
			ExecuteNonQuery(sql, pars);
			return id;
		}

		private static TableAttribute GetTable(object record)
		{
			TableAttribute table = record.GetType().GetCustomAttribute<TableAttribute>(true);
			if (table == null) throw new ArgumentException("Třída " + record.GetType().Name + " nemá TableAttribute.");
			return table;
		}

		/// <summary>
		/// The [Column] properties by column name.
		/// </summary>
		private static List<KeyValuePair<string, PropertyInfo>> GetColumns(object record)
		{
			List<KeyValuePair<string, PropertyInfo>> columns = new List<KeyValuePair<string, PropertyInfo>>();
			foreach (PropertyInfo property in record.GetType().GetProperties())
			{
				ColumnAttribute column = property.GetCustomAttribute<ColumnAttribute>(true);
				if (column != null) columns.Add(new KeyValuePair<string, PropertyInfo>(column.Name ?? property.Name, property));
			}
			return columns;
		}
		#endregion

		#region Hierarchy
		/// <summary>
		/// One table in tree order: each row of sql, then its children from subSql (rows whose
		/// parentColumn equals its idColumn), depth first. The first column holds the level, 0 for the
		/// rows of sql. subSql reads @PAR_LEVEL, which is supplied here.
		/// </summary>
		public DataTable GetHierarchy(string sql, ParameterCollection pars, string subSql, ParameterCollection subPars, string idColumn, string parentColumn)
		{
			DataTable top = GetDataTable(sql, pars);

			ParameterCollection levelPars = new ParameterCollection(this);
			if (subPars != null)
			{
				foreach (KeyValuePair<string, object> p in subPars.Values) levelPars.AddValue(p.Key, p.Value);
			}
			levelPars.AddInt(cLevelParameter, 1);
			DataTable children = GetDataTable(subSql, levelPars);

			DataTable result = top.Clone();
			foreach (DataRow row in top.Rows)
			{
				AddWithChildren(result, row, 0, children, idColumn, parentColumn);
			}
			return result;
		}

		private static void AddWithChildren(DataTable result, DataRow row, int level, DataTable children, string idColumn, string parentColumn)
		{
			DataRow added = result.Rows.Add(row.ItemArray);
			added[0] = Convert.ChangeType(level, result.Columns[0].DataType);

			foreach (DataRow child in children.Rows)
			{
				if (Convert.ToString(child[parentColumn]) == Convert.ToString(row[idColumn]))
				{
					AddWithChildren(result, child, level + 1, children, idColumn, parentColumn);
				}
			}
		}
		#endregion
	}
}
