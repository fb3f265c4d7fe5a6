namespace Meters {
    using Infragistics.Win;
    using Infragistics.Win.Misc;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Summary description for frmResetMeters.
    /// </summary>
    partial class frmResetMeters {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnResetAll = new Infragistics.Win.Misc.UltraButton();
            this.btnResetAvg = new Infragistics.Win.Misc.UltraButton();
            this.btnResetMax = new Infragistics.Win.Misc.UltraButton();
            this.btnResetMin = new Infragistics.Win.Misc.UltraButton();
            this.panel2 = new System.Windows.Forms.Panel();
            this.btnClose = new Infragistics.Win.Misc.UltraButton();
            this.grdMeters = new System.Windows.Forms.DataGridView();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.colName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Min = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Max = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Avg = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Meter = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdMeters)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnResetAll);
            this.panel1.Controls.Add(this.btnResetAvg);
            this.panel1.Controls.Add(this.btnResetMax);
            this.panel1.Controls.Add(this.btnResetMin);
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 241);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(476, 43);
            this.panel1.TabIndex = 0;
            // 
            // btnResetAll
            // 
            appearance1.Image = global::Meters.Properties.Resources.reset;
            this.btnResetAll.Appearance = appearance1;
            this.btnResetAll.Location = new System.Drawing.Point(208, 7);
            this.btnResetAll.Name = "btnResetAll";
            this.btnResetAll.Size = new System.Drawing.Size(60, 30);
            this.btnResetAll.TabIndex = 3;
            this.btnResetAll.Text = "All";
            this.toolTip1.SetToolTip(this.btnResetAll, "Reset All Stats");
            this.btnResetAll.Click += new System.EventHandler(this.btnResetAll_Click);
            // 
            // btnResetAvg
            // 
            appearance2.Image = global::Meters.Properties.Resources.reset;
            this.btnResetAvg.Appearance = appearance2;
            this.btnResetAvg.Location = new System.Drawing.Point(142, 6);
            this.btnResetAvg.Name = "btnResetAvg";
            this.btnResetAvg.Size = new System.Drawing.Size(60, 30);
            this.btnResetAvg.TabIndex = 2;
            this.btnResetAvg.Text = "Avg";
            this.toolTip1.SetToolTip(this.btnResetAvg, "Reset Average");
            this.btnResetAvg.Click += new System.EventHandler(this.btnResetAvg_Click);
            // 
            // btnResetMax
            // 
            appearance3.Image = global::Meters.Properties.Resources.reset;
            this.btnResetMax.Appearance = appearance3;
            this.btnResetMax.Location = new System.Drawing.Point(76, 7);
            this.btnResetMax.Name = "btnResetMax";
            this.btnResetMax.Size = new System.Drawing.Size(60, 30);
            this.btnResetMax.TabIndex = 1;
            this.btnResetMax.Text = "Max";
            this.toolTip1.SetToolTip(this.btnResetMax, "Reset Max");
            this.btnResetMax.Click += new System.EventHandler(this.btnResetMax_Click);
            // 
            // btnResetMin
            // 
            appearance4.Image = global::Meters.Properties.Resources.reset;
            this.btnResetMin.Appearance = appearance4;
            this.btnResetMin.Location = new System.Drawing.Point(10, 7);
            this.btnResetMin.Name = "btnResetMin";
            this.btnResetMin.Size = new System.Drawing.Size(60, 30);
            this.btnResetMin.TabIndex = 0;
            this.btnResetMin.Text = "Min";
            this.toolTip1.SetToolTip(this.btnResetMin, "Reset Min");
            this.btnResetMin.Click += new System.EventHandler(this.btnResetMin_Click);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.btnClose);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel2.Location = new System.Drawing.Point(307, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(169, 43);
            this.panel2.TabIndex = 0;
            // 
            // btnClose
            // 
            appearance5.Image = global::Meters.Properties.Resources.Valid;
            appearance5.ImageHAlign = Infragistics.Win.HAlign.Center;
            this.btnClose.Appearance = appearance5;
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(127, 6);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(30, 30);
            this.btnClose.TabIndex = 0;
            this.toolTip1.SetToolTip(this.btnClose, "Close");
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // grdMeters
            // 
            this.grdMeters.AllowUserToAddRows = false;
            this.grdMeters.AllowUserToDeleteRows = false;
            this.grdMeters.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grdMeters.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colName,
            this.Min,
            this.Max,
            this.Avg,
            this.Meter});
            this.grdMeters.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdMeters.Location = new System.Drawing.Point(0, 0);
            this.grdMeters.Name = "grdMeters";
            this.grdMeters.ReadOnly = true;
            this.grdMeters.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.grdMeters.Size = new System.Drawing.Size(476, 241);
            this.grdMeters.TabIndex = 0;
            // 
            // colName
            // 
            this.colName.HeaderText = "Name";
            this.colName.Name = "colName";
            this.colName.ReadOnly = true;
            // 
            // Min
            // 
            this.Min.HeaderText = "Min";
            this.Min.Name = "Min";
            this.Min.ReadOnly = true;
            // 
            // Max
            // 
            this.Max.HeaderText = "Max";
            this.Max.Name = "Max";
            this.Max.ReadOnly = true;
            // 
            // Avg
            // 
            this.Avg.HeaderText = "Avg";
            this.Avg.Name = "Avg";
            this.Avg.ReadOnly = true;
            // 
            // Meter
            // 
            this.Meter.HeaderText = "Meter";
            this.Meter.Name = "Meter";
            this.Meter.ReadOnly = true;
            this.Meter.Visible = false;
            // 
            // timer1
            // 
            this.timer1.Interval = 1000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // frmResetMeters
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(476, 284);
            this.Controls.Add(this.grdMeters);
            this.Controls.Add(this.panel1);
            this.MinimumSize = new System.Drawing.Size(473, 279);
            this.Name = "frmResetMeters";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Reset Meters";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmResetMeters_FormClosing);
            this.Load += new System.EventHandler(this.frmMeterSetup_Load);
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdMeters)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
