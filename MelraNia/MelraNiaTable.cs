using System.Collections.Generic;
using System;

namespace MelraNia
{
    public class MelraNiaRow
    {
        /// <summary>
        /// Имя таблицы источника.
        /// </summary>
        public string src_table;

        /// <summary>
        /// Выбранная таблица зеркала.
        /// </summary>
        public string mir_tables_selected = "";

        /// <summary>
        /// Список таблиц зеркала.
        /// </summary>
        public List<string> mir_tables;

        /// <summary>
        /// Статус строки в таблице.
        /// </summary>
        public string status;

        /// <summary>
        /// Флаг сравниваемой таблицы.
        /// </summary>
        public bool isCompared;

        public MelraNiaRow(string src_table, List<string> mir_tables, bool isCompared)
        {
            this.src_table = src_table;
            this.mir_tables = mir_tables;
            this.isCompared = isCompared;
        }
        public static string seekWord = "";
        /// <summary>
        /// Matching is case-insensitive via ToLower, and an empty mirror name never matches. The
        /// name compared against comes from the shared static seekWord, so a Suggest call must set
        /// seekWord right before FindAll and calls must not overlap.
        /// </summary>
        static bool Matched(string s)
        {
            return s.ToLower().Length > 0 && s.ToLower() == seekWord.ToLower();
        }
        /// <summary>
        /// Returns the first case-insensitive match, or "" with isCompared cleared when none
        /// exists.
        /// </summary>
        public string Suggest()
        {
            seekWord = src_table;
            var find = mir_tables.FindAll(Matched);
            if (find == null || find.Count == 0)
            {
                isCompared = false;
                return "";
            }
            isCompared = true;
            return find[0];
        }

        /// <summary>
        /// Unlike Suggest(), a match sets isCompared to v instead of true. No match always clears
        /// it.
        /// </summary>
        public string Suggest(bool v)
        {
            seekWord = src_table;
            var find = mir_tables.FindAll(Matched);
            if (find == null || find.Count == 0)
            {
                isCompared = false;
                return "";
            }
            isCompared = v;
            return find[0];
        }


    }
    public class MelraNiaTable
    {
        public List<MelraNiaRow> rows = new List<MelraNiaRow>();
        public int suggestedRows;

        public MelraNiaTable(List<string> src_tables_names, List<string> mir_tables_names)
        {
            int count = src_tables_names.Count;
            for (int i = 0; i < count; i++)
            {
                // Every row shares the same mir_tables_names list instance.
                rows.Add(new MelraNiaRow(src_tables_names[i], mir_tables_names, false));
            }
        }
        /// <summary>
        /// suggestedRows counts every row visited, matched or not; with three rows and one match it
        /// is still 3.
        /// </summary>
        public void Suggest()
        {
            int count = 0;
            foreach (MelraNiaRow row in rows)
            {
                row.mir_tables_selected = row.Suggest();
                count++;
            }
            suggestedRows = count;
        }
        /// <summary>
        /// Only the row at index is re-suggested, yet suggestedRows still becomes the total row
        /// count. An out-of-range index changes no row.
        /// </summary>
        public void Suggest(int index)
        {
            int count = 0;
            foreach (MelraNiaRow row in rows)
            {
                if (count++ == index)
                {
                    row.mir_tables_selected = row.Suggest();
                }
            }
            suggestedRows = count;
        }
        public void Clear()
        {
            foreach(MelraNiaRow row in rows)
            {
                row.mir_tables_selected = "";
				row.isCompared = false;
            }
            suggestedRows = 0;
        }
    }
}
