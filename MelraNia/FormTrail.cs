/*
 * Builds a fixed-size notice with a message label, a link label and one button, and the caller
 * supplies all three texts. The button is both the accept button and DialogResult.OK, so it closes
 * a modal showing with OK whichever caption it has.
 */
using System;
using System.Windows.Forms;

namespace MelraNia
{
    /// <summary>
    /// The trial notice shown before anything else. The code names no order address, so the link
    /// opens nothing.
    /// </summary>
    public class FormTrail : Form
    {
        private System.Windows.Forms.Label labMessage;
        private System.Windows.Forms.LinkLabel linkOrder;
        private System.Windows.Forms.Button butClose;

        public FormTrail(string message, string linkText, bool isRunning)
        {
            InitializeComponent();

            labMessage.Text = message;
            linkOrder.Text = linkText;
            // While the trial runs the notice leads on to the program; after it, it only closes.
            butClose.Text = isRunning ? "Continue" : "Close";
        }

        private void InitializeComponent()
        {
            this.labMessage = new System.Windows.Forms.Label();
            this.linkOrder = new System.Windows.Forms.LinkLabel();
            this.butClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labMessage
            // 
            this.labMessage.Location = new System.Drawing.Point(12, 12);
            this.labMessage.Name = "labMessage";
            this.labMessage.Size = new System.Drawing.Size(330, 48);
            this.labMessage.TabIndex = 0;
            // 
            // linkOrder
            // 
            this.linkOrder.AutoSize = true;
            this.linkOrder.Location = new System.Drawing.Point(12, 68);
            this.linkOrder.Name = "linkOrder";
            this.linkOrder.TabIndex = 1;
            // 
            // butClose
            // 
            this.butClose.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.butClose.Location = new System.Drawing.Point(267, 96);
            this.butClose.Name = "butClose";
            this.butClose.Size = new System.Drawing.Size(75, 23);
            this.butClose.TabIndex = 2;
            // 
            // FormTrail
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AcceptButton = this.butClose;
            this.ClientSize = new System.Drawing.Size(354, 131);
            this.Controls.Add(this.labMessage);
            this.Controls.Add(this.linkOrder);
            this.Controls.Add(this.butClose);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormTrail";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "DbCmp";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
