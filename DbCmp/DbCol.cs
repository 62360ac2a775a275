/*
 * Holds one column's metadata as read from the catalog, formats it for display and compares it
 * with the matching column on the other side. Is and Explain check the same seven properties in
 * the same order, one giving combined status flags and the other text, so a change to one needs
 * the same change in the other.
 */
using System;
using System.Data;
using System.Text;

namespace DbCmp
{
	public class DbCol
	{
		public string colName;
		public string typeName = "";
		public string hasDefault = "";
		/// <summary>
		/// Empty means the column has no collation; DbCmpKeys then writes its key values unquoted,
		/// and Display prints precision and scale instead of a length.
		/// </summary>
		public string collation = "";
		public bool isNullable = true;
		public SqlDbType colType;
		public bool isIdentity = false;
		public bool isComputed = false;
		/// <summary>
		/// Display treats -1 and 16 as special lengths; any other value is printed as a length only
		/// when the column has a collation.
		/// </summary>
		public int maxLen;
		public int precision;
		public int scale;
		public bool isKey; // Primary key
		public bool isKeyCmp; // Indicates the key that will be compared

		public void Show()
		{
			Console.WriteLine(colName + " " + this.typeName + " " + (this.hasDefault.Length > 0 ? this.hasDefault : "") +
												(this.isIdentity ? " IDENTITY " : "") + (this.isComputed ? " COMPUTED " : "") +
												(this.isNullable ? " NULL " : " NOT NULL") + (this.isKey ? " PK " : ""));
		}

		public string Display()
		{

			// Example: an int column with length 0, precision 10, scale 0 and no collation, not
			// nullable, prints as Id int (10)  NOT NULL; a decimal of 10,2 prints both numbers.
			if (maxLen == -1)
			{
				return colName + " " + typeName + " (" + maxLen + ") " + (isNullable ? " NULL " : " NOT NULL");
			}
			else if (maxLen == 16)
			{
				return colName + " " + typeName;
			}
			else if (maxLen != -1 && maxLen != 16)
			{
				if (collation.Length == 0)
				{
					if (scale == 0 && precision == 0)
				{
						return colName + " " + typeName + (isNullable ? " NULL " : " NOT NULL");
				}
				else if (scale == 0)
				{
						return colName + " " + typeName + " (" + precision + ") " + (isNullable ? " NULL " : " NOT NULL");
				}
					return colName + " " + typeName + " (" + precision + "," + scale + ") " + (isNullable ? " NULL " : " NOT NULL");
				}
				return colName + " " + typeName + " (" + maxLen + ") " + collation.ToUpper() + " " + (isNullable ? " NULL " : " NOT NULL");
			}

			throw new Exception("ERROR # DbCol");
		}

		public CMP_COL_STATUS Is(DbCol secondCol)
		{
			// Starts at SAME; the type check assigns and every later check ORs in its own flag, so
			// several differences can be reported at once.
			CMP_COL_STATUS is_same = CMP_COL_STATUS.SAME;

			// Type Name
			if (this.typeName != secondCol.typeName)
			{
				is_same = CMP_COL_STATUS.DIFF_COLUMN_TYPE;
			}

			// Precision or Scale
			if (this.scale != secondCol.scale || this.precision != secondCol.precision)
			{
				is_same |= CMP_COL_STATUS.DIFF_PRECISION_OR_SCALE;
			}

			// Max length
			if (this.maxLen != secondCol.maxLen)
			{
				is_same |= CMP_COL_STATUS.DIFF_MAX_LENGTH;
			}

			// Computed
			if (this.isComputed != secondCol.isComputed)
			{
				is_same |= CMP_COL_STATUS.WARN_COMPUTED_COLUMN;
			}

			// Identity
			if (this.isIdentity != secondCol.isIdentity)
			{
				is_same |= CMP_COL_STATUS.WARN_IDENTITY_COLUMN;
			}

			// Nullable
			if (this.isNullable != secondCol.isNullable)
			{
				is_same |= CMP_COL_STATUS.INFO_NULLABLE_COLUMN;
			}

			// Name
			if (this.colName != secondCol.colName)
			{
				is_same |= CMP_COL_STATUS.WARN_COLUMN_NAME;
			}

			return is_same;

		}

		/// <summary>
		/// isError is only ever set to true, for a type, precision or scale, or computed
		/// difference, so the caller must clear it first. Other differences add text without
		/// setting it, and no difference at all returns null.
		/// </summary>
		public string Explain(ref bool isError, DbCol secondCol)
		{
			StringBuilder s = new StringBuilder();

			// Type Name
			if (this.typeName != secondCol.typeName)
			{
				s.Append("Different data type. ");
				isError = true;
			}

			// Precision or Scale
			if (this.scale != secondCol.scale || this.precision != secondCol.precision)
			{
				s.Append("Different precision and/or scale. ");
				isError = true;
			}

			// Max length
			if (this.maxLen != secondCol.maxLen)
			{
				s.Append("Different max size. ");
			}

			// Computed
			if (this.isComputed != secondCol.isComputed)
			{
				s.Append("Computed column. ");
				isError = true;
			}

			// Identity
			if (this.isIdentity != secondCol.isIdentity)
			{
				s.Append("Identity column. ");
			}

			// Nullable
			if (this.isNullable != secondCol.isNullable)
			{
				s.Append("Nullable column. ");
			}

			// Name
			if (this.colName != secondCol.colName)
			{
				s.Append("Different name. ");
			}

			if (s.ToString().Length == 0)
			{
				return null;
			}

			return s.ToString();
		}
	}
}
