/*
 * Finds the rows whose compared key exists on only one side of a source/mirror pair and turns
 * those keys into SQL filter text. GetWhere works out both difference lists from sourceKeysDict
 * and mirrorKeysDict, so both must be filled before it is called. It then reads the table's
 * compared key columns and writes each key value as a literal: quoted with doubled apostrophes
 * when the column has a collation, otherwise through NoCollationValue. With one key column the
 * result is an IN list; with several, each row becomes a not(...) term over all its columns.
 * GetWhere also rebuilds keysDict and both difference lists, so they reflect its latest call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;

namespace DbCmp
{
	public class DbCmpKeys
	{
		/// <summary>
		/// Source-side row keys: each ArrayList holds one value per compared key column, in the
		/// order those columns appear in the table's column list, because GetWhere pairs the n-th
		/// value with the n-th key column.
		/// </summary>
		public Dictionary<string, ArrayList> sourceKeysDict = new Dictionary<string, ArrayList>();
		/// <summary>
		/// Same shape as sourceKeysDict for the mirror side; a string present on only one side
		/// marks that row as missing or additional.
		/// </summary>
		public Dictionary<string, ArrayList> mirrorKeysDict = new Dictionary<string, ArrayList>();
		/// <summary>
		/// Key value lists present in the source but not in the mirror; replaced on each GetWhere
		/// call.
		/// </summary>
		public ArrayList missingKeyList = new ArrayList();
		/// <summary>
		/// Key value lists present in the mirror but not in the source; replaced on each GetWhere
		/// call.
		/// </summary>
		public ArrayList additionalKeysList = new ArrayList();
		public Dictionary<int, string> missingValuesDict = new Dictionary<int, string>();
		public Dictionary<int, string> additionalValuesDict = new Dictionary<int, string>();
		/// <summary>
		/// Compared key column name mapped to its collation, rebuilt by GetWhere; its entry count
		/// selects the single-column or multi-column form.
		/// </summary>
		public Dictionary<string, string> keysDict = new Dictionary<string, string>();
		public DataRow[] additionalRowsArray;

		/// <summary>
		/// Passing NOT makes slot [0] select rows whose key is in neither difference list, that is,
		/// rows both sides hold.
		/// </summary>
		public string[] GetNotInScript(ref DbTbl dbTbl)
		{
			return this.GetWhere(ref dbTbl, "NOT");
		}

		/// <summary>
		/// Returns three slots: [0] is a full WHERE clause, [1] is the fragment over the missing keys
		/// and [2] the one over the additional keys, each NOT IN or IN as notOrIn says. The
		/// fragments are filled only for multi-column keys; with one key column, [1] and [2] stay
		/// null. With no compared key columns, all three are null.
		/// </summary>
		public string[] GetWhere(ref DbTbl dbTbl, string notOrIn)
		{
			// A null table or column list gives null, not the three-slot array.
			if (dbTbl == null || dbTbl.dbColList == null)
			{
				return null;
			}

			keysDict = new Dictionary<string, string>();
			missingValuesDict = new Dictionary<int, string>();
			additionalValuesDict = new Dictionary<int, string>();

			// Argument order sets the direction: entries of the second dictionary absent from the
			// first are kept, so this yields mirror-only rows and the next line yields source-only
			// rows.
			additionalKeysList = DbCmpKeys.GetDifferentKeysList(this.sourceKeysDict, this.mirrorKeysDict);
			missingKeyList = DbCmpKeys.GetDifferentKeysList(this.mirrorKeysDict, this.sourceKeysDict);

			foreach (DbCol dbCol in dbTbl.dbColList)
			{
				// Dictionary.Add throws when two compared key columns share a name.
				if (dbCol.isKeyCmp)
				{
					// The value stored is the collation. An empty collation is taken to mean a
					// non-character column, which is then written as NoCollationValue gives it.
					keysDict.Add(dbCol.colName, dbCol.collation);
				}
			}

			// Script for 'insert' missing values
			List<string> missingList = new List<string>();
			// With one key column each value list is read at index 0 only; the count check keeps
			// the last-item step below from indexing an empty list.
			if (keysDict.Count == 1 && this.missingKeyList.Count > 0)
			{
				KeyValuePair<string, string> current_key = new KeyValuePair<string, string>();
				foreach (KeyValuePair<string, string> pair in keysDict)
				{
					current_key = pair;
					break;
				}

				if (current_key.Key == null)
				{
					throw new Exception("ERROR # DbCmpKeys : GetClauseUpgrade (current_key.Key is null)");
				}

				missingList.Add(string.Format("[{0}] {1} IN (", current_key.Key, notOrIn));

				int j1 = 0;
				// All values but the last get a trailing comma and the last is added after the
				// loop, so missing keys 3 and 7 on column Id with notOrIn NOT give [Id] NOT IN
				// (3,7).
				for (j1 = 0; j1 < this.missingKeyList.Count - 1; j1++)
				{
					ArrayList tmpValList = (ArrayList)this.missingKeyList[j1];
					if (current_key.Value == null || current_key.Value.Length == 0)
					{
						missingList.Add(string.Format("{0},", DbCmpKeys.NoCollationValue(tmpValList[0])));
					}
					else
					{
						missingList.Add(string.Format("'{0}',", Convert.ToString(tmpValList[0]).Replace("'", "''")));
					}
				}
				ArrayList valList = (ArrayList)this.missingKeyList[j1];
				if (current_key.Value == null || current_key.Value.Length == 0)
				{
					missingList.Add(string.Format("{0}", DbCmpKeys.NoCollationValue(valList[0])));
				}
				else
				{
					missingList.Add(string.Format("'{0}'", Convert.ToString(valList[0]).Replace("'", "''")));
				}
				missingList.Add(")");

			}
			else if (keysDict.Count > 1)
			{
				// Each missing row becomes one term: values 1 and 'x' over key columns A and B
				// give not ( [A]=1 AND [B]='x' ).
				for (int ik = 0; ik < this.missingKeyList.Count; ik++)
				{
					StringBuilder missingBuilder = new StringBuilder();

					missingBuilder.Append(" not (");

					ArrayList valList = (ArrayList)this.missingKeyList[ik];
					for (int vk = 0; vk < valList.Count; vk++)
					{
						string missingVal = "";

						KeyValuePair<string, string> current_key = new KeyValuePair<string, string>();
						int c = 0;
						// Finds the vk-th entry of keysDict by counting through it; if a value
						// list has more values than there are key columns, no entry matches, the
						// key stays null and the check below throws.
						foreach (KeyValuePair<string, string> pair in keysDict)
						{
							if (c++ == vk)
							{
								current_key = pair;
								break;
							}
						}

						if (current_key.Key == null)
						{
							throw new Exception("current_key.Key is null");
						}

						if (current_key.Value == null || current_key.Value.Length == 0)
						{
							missingVal = string.Format(" [{0}]={1} ", current_key.Key, DbCmpKeys.NoCollationValue(valList[vk]));
						}
						else
						{
							missingVal = string.Format(" [{0}]='{1}' ", current_key.Key, Convert.ToString(valList[vk]).Replace("'", "''"));
						}

						missingBuilder.Append(missingVal);
						if (vk < valList.Count - 1)
						{
							missingBuilder.Append("AND");
						}

					}

					missingBuilder.Append(") ");
					missingList.Add(missingBuilder.ToString());
				}
			}

			// Script for 'delete' additional values
			List<string> additionalList = new List<string>();
			if (keysDict.Count == 1 && this.additionalKeysList.Count > 0)
			{

				KeyValuePair<string, string> current_key = new KeyValuePair<string, string>();
				foreach (KeyValuePair<string, string> pair in keysDict)
				{
					current_key = pair;
					break;
				}

				if (current_key.Key == null)
				{
					throw new Exception("current_key.Key is null");
				}

				additionalList.Add(string.Format("[{0}] {1} IN (", current_key.Key, notOrIn));

				int j1 = 0;
				for (j1 = 0; j1 < this.additionalKeysList.Count - 1; j1++)
				{
					ArrayList tmpValList = (ArrayList)this.additionalKeysList[j1];
					if (current_key.Value == null || current_key.Value.Length == 0)
					{
						additionalList.Add(string.Format("{0},", DbCmpKeys.NoCollationValue(tmpValList[0])));
					}
					else
					{
						additionalList.Add(string.Format("'{0}',", Convert.ToString(tmpValList[0]).Replace("'", "''")));
					}
				}
				ArrayList valList = (ArrayList)this.additionalKeysList[j1];
				if (current_key.Value == null || current_key.Value.Length == 0)
				{
					additionalList.Add(string.Format("{0}", DbCmpKeys.NoCollationValue(valList[0])));
				}
				else
				{
					additionalList.Add(string.Format("'{0}'", Convert.ToString(valList[0]).Replace("'", "''")));
				}

				additionalList.Add(")");
			}
			else if (keysDict.Count > 1)
			{
				for (int vk = 0; vk < this.additionalKeysList.Count; vk++)
				{
					StringBuilder additionalBuilder = new StringBuilder();

					additionalBuilder.Append(" not (");
					ArrayList valList = (ArrayList)this.additionalKeysList[vk];

					for (int ik = 0; ik < valList.Count; ik++)
					{

						string additionalVal = "";

						KeyValuePair<string, string> current_key = new KeyValuePair<string, string>();
						int c = 0;
						foreach (KeyValuePair<string, string> pair in keysDict)
						{
							if (c++ == ik)
							{
								current_key = pair;
								break;
							}
						}

						if (current_key.Key == null)
						{
							throw new Exception("current_key.Key is null");
						}

						if (current_key.Value == null || current_key.Value.Length == 0)
						{
							additionalVal = string.Format(" [{0}] = {1} ", current_key.Key, DbCmpKeys.NoCollationValue(valList[ik]));
						}
						else
						{
							additionalVal = string.Format(" [{0}] = '{1}' ", current_key.Key, Convert.ToString(valList[ik]).Replace("'", "''"));
						}

						additionalBuilder.Append(additionalVal);
						if (ik < valList.Count - 1)
						{
							additionalBuilder.Append("AND");
						}
					}

					additionalBuilder.Append(") ");
					additionalList.Add(additionalBuilder.ToString());
				}
			}

			string[] all = new string[3];
			// Example with key Id, missing 3 and additional 9 under NOT: slot [0] becomes WHERE
			// [Id] NOT IN (3) AND [Id] NOT IN (9).
			if (this.keysDict.Count == 1)
			{
				all[1] = null; // Query missing values 
				all[2] = null; // Query rows that exist in mirror but not in source

				StringBuilder missingStrb = new StringBuilder();
				foreach (string missingS in missingList)
				{
					missingStrb.Append(missingS);
				}

				StringBuilder additionalStrb = new StringBuilder();
				foreach (string additionalS in additionalList)
				{
					additionalStrb.Append(additionalS);
				}

				if (missingStrb.ToString().Length == 0)
				{
					all[0] = null;
				}

				string globalClause = null;

				// When only one kind of values exists, its list alone is the clause.
				if (missingStrb.ToString().Length > 0 && additionalStrb.ToString().Length > 0)
				{
					globalClause = missingStrb.ToString() + " AND " + additionalStrb.ToString();
				}
				else
				{
					globalClause = missingStrb.ToString() + additionalStrb.ToString();
				}

				if (string.IsNullOrEmpty(globalClause))
				{
					all[0] = null;
				}
				else
				{
					all[0] = " WHERE " + globalClause;
				}
			}
			else if (this.keysDict.Count > 1)
			{

				List<string> missingListClone = new List<string>();

				int c = 0;
				// Every term but the last gets a trailing and, so two missing rows give not (...)
				// and not (...), which is then wrapped in one pair of parentheses below.
				for (c = 0; c < missingList.Count - 1; c++)
				{
					missingListClone.Add(missingList[c] + " and ");
				}

				// After the loop c equals Count - 1, so this adds the last term; with an empty
				// list c is 0 and nothing is added.
				if (missingList.Count > c)
				{
					missingListClone.Add(missingList[c]);
				}

				if (missingListClone.Count == 0)
				{
					all[1] = null;
				}
				else
				{
					StringBuilder missingStrb = new StringBuilder();
					// The per-row not() terms already exclude the listed rows, as NOT IN does; IN
					// negates them once more to select the listed rows.
					missingStrb.Append(notOrIn == "IN" ? " NOT (" : " (");
					foreach (string missingS in missingListClone.ToArray())
					{
						missingStrb.Append(missingS);
					}
					missingStrb.Append(") ");
					all[1] = missingStrb.ToString();
				}

				List<string> additionalListClone = new List<string>();

				c = 0;
				for (c = 0; c < additionalList.Count - 1; c++)
				{
					additionalListClone.Add(additionalList[c] + " and ");
				}

				if (additionalList.Count > c)
				{
					additionalListClone.Add(additionalList[c]);
				}

				if (additionalListClone.Count == 0)
				{
					all[2] = null;
				}
				else
				{
					StringBuilder additionalStrb = new StringBuilder();
					additionalStrb.Append(notOrIn == "IN" ? " NOT (" : " (");
					foreach (string additionalS in additionalListClone.ToArray())
					{
						additionalStrb.Append(additionalS);
					}

					additionalStrb.Append(") ");

					all[2] = additionalStrb.ToString();
				}

				// As with one key column, both fragments must hold; with NOT, the rows that both
				// sides hold are those that neither list names.
				string globalClause = "";
				if (missingListClone.Count > 0 && additionalListClone.Count > 0)
				{
					globalClause = all[1] + " AND " + all[2];
				}
				else if (missingListClone.Count > 0 || additionalListClone.Count > 0)
				{
					globalClause = all[1] + all[2];
				}

				// No difference on either side gives a null slot [0] rather than an empty WHERE.
				if (globalClause.Length == 0)
				{
					all[0] = null;
				}
				else
				{
					all[0] = " WHERE " + globalClause;
				}

			}

			return all;
		}

		/// <summary>
		/// A key value of a column without collation: a date/time becomes a quoted ISO 8601 literal,
		/// which the server reads whatever its language, and a uniqueidentifier is quoted; a number
		/// stays as it is.
		/// </summary>
		private static object NoCollationValue(object value)
		{
			if (value is DateTime)
			{
				return "'" + ((DateTime)value).ToString("yyyy-MM-ddTHH:mm:ss.fff", CultureInfo.InvariantCulture) + "'";
			}
			// A Guid is written between quotes in its default string form; any other value,
			// numbers included, is returned unchanged and formatted later by string.Format.
			return value is Guid ? "'" + value + "'" : value;
		}

		/// <summary>
		/// Returns the value lists of secondKeysDict whose string key is absent from firstKeysDict,
		/// in that dictionary's enumeration order; matching uses the string key only, and the value
		/// lists themselves are never compared.
		/// </summary>
		private static ArrayList GetDifferentKeysList(Dictionary<string, ArrayList> firstKeysDict, Dictionary<string, ArrayList> secondKeysDict)
		{

			ArrayList diffList = new ArrayList();

			foreach (KeyValuePair<string, ArrayList> kvp1 in secondKeysDict)
			{
				if (!firstKeysDict.ContainsKey(kvp1.Key))
				{
					diffList.Add(kvp1.Value);
				}
			}

			return diffList;

		}
	}
}
