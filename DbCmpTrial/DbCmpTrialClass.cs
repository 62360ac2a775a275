/*
 * Tracks a per-user trial period in the current user's registry and reports how many days remain.
 * IsExpired creates the trial keys on first run, storing start and end dates plus a code built by
 * HashCode. Later calls rebuild that code from the stored dates and the lowercased host name, then
 * compare the two. Both paths end in GetHashCode(DateTime, DateTime, string), which passes a fixed
 * list of strings to HashKey.
 */
using System;

namespace DbCmpTrial
{
    public class DbCmpTrialClass
    {
        private DbCmpTrialClass()
        {
        }

        /// <summary>
        /// Returns 14 on first run, the remaining whole days while the trial runs, and -1 once it
        /// has lapsed. Returns 0 when the code mismatches, the end date cannot be parsed or reading
        /// throws.
        /// </summary>
        public static int IsExpired()
        {
            string sKey = "DbCmp14Trial";
            Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(sKey);

            // With no trial key yet, the end date is set to today plus 15 days, and both dates are
            // stored as short date strings so later calls can parse them back.
            if (rk == null)
            {
                /* First run */
                Microsoft.Win32.RegistryKey cn = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(sKey);
                using (Microsoft.Win32.RegistryKey subkey = cn.CreateSubKey("DbCmp14Trial"))
                {
                    using (Microsoft.Win32.RegistryKey subkey2 = cn.CreateSubKey("Terms"))
                    {
                        subkey.SetValue("Code", HashCode());
                        subkey2.SetValue("StartDate", DateTime.Now.ToShortDateString());
                        subkey2.SetValue("EndDate", DateTime.Now.AddDays(15).ToShortDateString());
                    }
                }
                return 14;
            }

            try
            {
                Microsoft.Win32.RegistryKey subkey = rk.OpenSubKey("DbCmp14Trial");
                Microsoft.Win32.RegistryKey subkey2 = rk.OpenSubKey("Terms");

                string sStartDate = "" + subkey2.GetValue("StartDate");
                string sEndDate = "" + subkey2.GetValue("EndDate");
                string sHostname = System.Net.Dns.GetHostName().ToLower();

                string sHashCode = "" + subkey.GetValue("Code");
                // The stored dates are parsed and turned back into ToShortDateString form, so
                // under the same culture this reproduces the input used on first run. A changed
                // host name or an edited date yields a different code.
                string xHashCode = GetHashCode(sStartDate, sEndDate, sHostname);

                if (sHashCode != xHashCode)
                {
                    Console.WriteLine("Zepsules kody!\n{0}\n{1}", sHashCode, xHashCode);
                    return 0;
                }

                DateTime now = DateTime.Now;
                DateTime endDate = DateTime.Now.AddDays(-1);

                if (DateTime.TryParse(sEndDate, out endDate))
                {
                    // Days truncates toward zero. With an end date parsed as midnight fifteen days
                    // after setup, a check at 10:00 the day after setup gives 13 days 14 hours, so
                    // 13 is returned. Any span under one day gives 0, and so -1.
                    TimeSpan Days = endDate.Subtract(now);
                    if (Days.Days <= 0)
                        return -1;

                    return Days.Days;
                }
            }
            catch (System.Exception)
            {
                return 0;
            }

            return 0;
        }

        public static string HashCode()
        {
            return GetHashCode(DateTime.Now, DateTime.Now.AddDays(15), System.Net.Dns.GetHostName().ToLower());
        }

        public static string GetHashCode(string sdate1, string sdate2, string hostname)
        {
            DateTime date1 = DateTime.Now.AddDays(-100);
            DateTime date2 = DateTime.Now.AddDays(-100);
            // If either date fails to parse, the result is an empty string, which the caller then
            // compares against the stored code.
            if (DateTime.TryParse(sdate1, out date1) && DateTime.TryParse(sdate2, out date2))
                return GetHashCode(date1, date2, hostname);

            return "";
        }

        /// <summary>
        /// The host name and both dates sit among fixed text lines. The dates are reduced to their
        /// short date form, so the time of day does not change the result.
        /// </summary>
        public static string GetHashCode(DateTime date1, DateTime date2, string hostname)
        {
            System.Collections.ArrayList hashArray = new System.Collections.ArrayList();
            hashArray.Add("This is a very very simple hash code of DbCmp14Trial.");
            hashArray.Add("Preparing a strong hash was not an aim of DbCmp authors.");
            hashArray.Add("However you can be proud of you.");
            hashArray.Add(hostname);
            hashArray.Add("This is DbCmp14DaysTrial");
            hashArray.Add(date1.ToShortDateString());
            hashArray.Add(date2.ToShortDateString());

            HashKey Hash = new HashKey(hashArray);

            return Hash.hashKey;
        }

        public class HashKey
        {
            public string hashKey;
            public System.Collections.ArrayList arrayList;

            /// <summary>
            /// Concatenates each item's GetHashCode value followed by a semicolon, in list order,
            /// so a seven-item list gives seven numbers each ending in ';'. An empty list leaves
            /// hashKey empty.
            /// </summary>
            public HashKey(System.Collections.ArrayList arrayList)
            {
                this.hashKey = "";

                foreach (object item in arrayList)
                    this.hashKey = this.hashKey + item.GetHashCode() + ";";

                this.arrayList = arrayList;
            }
        }
    }
}
