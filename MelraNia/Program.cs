/*
 * Decides at startup whether the application may run, using the remaining trial days reported by
 * DbCmpTrial. A notice dialog is shown either way, and the connection form opens only while trial
 * days remain.
 */
using System;
using System.Windows.Forms;

namespace MelraNia
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            FormTrail frm = null;
            int restDays = CheckTrail();
            // Zero or a negative count is treated as expired. Only a positive count reaches the
            // main form, and only after the notice dialog is closed.
            if (restDays > 0)
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
           
                frm = new FormTrail(string.Format("Thank you for using the DbCmp Tool." + Environment.NewLine + "You still have {0} days of the trial period.", restDays),
                            @"To order the product click this link!", true);
             
                frm.ShowDialog();
                Application.Run(new FormConn());
            }
            else
            {
                frm = new FormTrail("Thank you for using the DbCmp Tool." + Environment.NewLine + "Unfortunately the 14 days trial period is over.",
                            @"To order the product click this link!", false);

                frm.ShowDialog();
            }
        }

        public static int CheckTrail()
        {
            // The returned value is read as a count of remaining trial days, not as a flag.
            return DbCmpTrial.DbCmpTrialClass.IsExpired();
        }
    }
}
