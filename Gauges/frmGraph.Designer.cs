namespace Gauges
{
    partial class frmGraph
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel panel1;
        private Infragistics.Win.UltraWinChart.UltraChart uc1;
        private Infragistics.Win.Misc.UltraButton btnReset;
        private Infragistics.Win.Misc.UltraButton btnOptions;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.CheckBox chkLiveFeed;
        private System.Windows.Forms.TrackBar tbProgress;
        private System.Windows.Forms.ToolTip toolTip1;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmGraph));
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.UltraChart.Resources.Appearance.PaintElement paintElement1 = new Infragistics.UltraChart.Resources.Appearance.PaintElement();
            Infragistics.UltraChart.Resources.Appearance.GradientEffect gradientEffect1 = new Infragistics.UltraChart.Resources.Appearance.GradientEffect();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.chkLiveFeed = new System.Windows.Forms.CheckBox();
            this.tbProgress = new System.Windows.Forms.TrackBar();
            this.btnReset = new Infragistics.Win.Misc.UltraButton();
            this.btnOptions = new Infragistics.Win.Misc.UltraButton();
            this.uc1 = new Infragistics.Win.UltraWinChart.UltraChart();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tbProgress)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uc1)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Controls.Add(this.btnReset);
            this.panel1.Controls.Add(this.btnOptions);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 369);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(548, 24);
            this.panel1.TabIndex = 0;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.chkLiveFeed);
            this.panel2.Controls.Add(this.tbProgress);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(489, 24);
            this.panel2.TabIndex = 5;
            // 
            // chkLiveFeed
            // 
            this.chkLiveFeed.AutoSize = true;
            this.chkLiveFeed.Checked = true;
            this.chkLiveFeed.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkLiveFeed.Location = new System.Drawing.Point(406, 4);
            this.chkLiveFeed.Name = "chkLiveFeed";
            this.chkLiveFeed.Size = new System.Drawing.Size(73, 17);
            this.chkLiveFeed.TabIndex = 1;
            this.chkLiveFeed.Text = "Live Feed";
            this.chkLiveFeed.UseVisualStyleBackColor = true;
            this.chkLiveFeed.CheckedChanged += new System.EventHandler(this.chkLiveFeed_CheckedChanged);
            // 
            // tbProgress
            // 
            this.tbProgress.Location = new System.Drawing.Point(0, 0);
            this.tbProgress.Maximum = 100;
            this.tbProgress.Name = "tbProgress";
            this.tbProgress.Size = new System.Drawing.Size(400, 45);
            this.tbProgress.TabIndex = 0;
            this.tbProgress.TickStyle = System.Windows.Forms.TickStyle.None;
            this.tbProgress.Value = 1;
            this.tbProgress.Scroll += new System.EventHandler(this.tbProgress_Scroll);
            // 
            // btnReset
            // 
            appearance1.Image = ((object)(resources.GetObject("appearance1.Image")));
            this.btnReset.Appearance = appearance1;
            this.btnReset.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnReset.ImageSize = new System.Drawing.Size(18, 18);
            this.btnReset.Location = new System.Drawing.Point(498, 0);
            this.btnReset.Name = "btnReset";
            this.btnReset.Size = new System.Drawing.Size(25, 24);
            this.btnReset.TabIndex = 4;
            this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
            // 
            // btnOptions
            // 
            appearance2.Image = ((object)(resources.GetObject("appearance2.Image")));
            this.btnOptions.Appearance = appearance2;
            this.btnOptions.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnOptions.ImageSize = new System.Drawing.Size(18, 18);
            this.btnOptions.Location = new System.Drawing.Point(523, 0);
            this.btnOptions.Name = "btnOptions";
            this.btnOptions.Size = new System.Drawing.Size(25, 24);
            this.btnOptions.TabIndex = 3;
            this.btnOptions.Click += new System.EventHandler(this.btnOptions_Click);
            // 
            // uc1
            // 
            this.uc1.ChartType = Infragistics.UltraChart.Shared.Styles.ChartType.LineChart;
            this.uc1.Axis.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(248)))), ((int)(((byte)(220)))));
            paintElement1.ElementType = Infragistics.UltraChart.Shared.Styles.PaintElementType.None;
            paintElement1.Fill = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(248)))), ((int)(((byte)(220)))));
            this.uc1.Axis.PE = paintElement1;
            this.uc1.Axis.X.Labels.Font = new System.Drawing.Font("Verdana", 7F);
            this.uc1.Axis.X.Labels.FontColor = System.Drawing.Color.DimGray;
            this.uc1.Axis.X.Labels.HorizontalAlign = System.Drawing.StringAlignment.Near;
            this.uc1.Axis.X.Labels.ItemFormatString = "<ITEM_LABEL>";
            this.uc1.Axis.X.Labels.Layout.Behavior = Infragistics.UltraChart.Shared.Styles.AxisLabelLayoutBehaviors.Auto;
            this.uc1.Axis.X.Labels.Orientation = Infragistics.UltraChart.Shared.Styles.TextOrientation.Horizontal;
            this.uc1.Axis.X.Labels.SeriesLabels.Font = new System.Drawing.Font("Verdana", 7F);
            this.uc1.Axis.X.Labels.SeriesLabels.FontColor = System.Drawing.Color.DimGray;
            this.uc1.Axis.X.Labels.SeriesLabels.FormatString = "";
            this.uc1.Axis.X.Labels.SeriesLabels.HorizontalAlign = System.Drawing.StringAlignment.Near;
            this.uc1.Axis.X.Labels.SeriesLabels.Layout.Behavior = Infragistics.UltraChart.Shared.Styles.AxisLabelLayoutBehaviors.Auto;
            this.uc1.Axis.X.Labels.SeriesLabels.Orientation = Infragistics.UltraChart.Shared.Styles.TextOrientation.Horizontal;
            this.uc1.Axis.X.Labels.SeriesLabels.VerticalAlign = System.Drawing.StringAlignment.Center;
            this.uc1.Axis.X.Labels.VerticalAlign = System.Drawing.StringAlignment.Center;
            this.uc1.Axis.X.LineThickness = 1;
            this.uc1.Axis.X.MajorGridLines.AlphaLevel = ((byte)(255));
            this.uc1.Axis.X.MajorGridLines.Color = System.Drawing.Color.Gainsboro;
            this.uc1.Axis.X.MajorGridLines.DrawStyle = Infragistics.UltraChart.Shared.Styles.LineDrawStyle.Dot;
            this.uc1.Axis.X.MajorGridLines.Visible = true;
            this.uc1.Axis.X.MinorGridLines.AlphaLevel = ((byte)(255));
            this.uc1.Axis.X.MinorGridLines.Color = System.Drawing.Color.LightGray;
            this.uc1.Axis.X.MinorGridLines.DrawStyle = Infragistics.UltraChart.Shared.Styles.LineDrawStyle.Dot;
            this.uc1.Axis.X.MinorGridLines.Visible = false;
            this.uc1.Axis.X.TickmarkStyle = Infragistics.UltraChart.Shared.Styles.AxisTickStyle.Smart;
            this.uc1.Axis.X.Visible = true;
            this.uc1.Axis.X2.Labels.Font = new System.Drawing.Font("Verdana", 7F);
            this.uc1.Axis.X2.Labels.FontColor = System.Drawing.Color.Gray;
            this.uc1.Axis.X2.Labels.HorizontalAlign = System.Drawing.StringAlignment.Far;
            this.uc1.Axis.X2.Labels.ItemFormatString = "<ITEM_LABEL>";
            this.uc1.Axis.X2.Labels.Layout.Behavior = Infragistics.UltraChart.Shared.Styles.AxisLabelLayoutBehaviors.Auto;
            this.uc1.Axis.X2.Labels.Orientation = Infragistics.UltraChart.Shared.Styles.TextOrientation.Horizontal;
            this.uc1.Axis.X2.Labels.SeriesLabels.Font = new System.Drawing.Font("Verdana", 7F);
            this.uc1.Axis.X2.Labels.SeriesLabels.FontColor = System.Drawing.Color.Gray;
            this.uc1.Axis.X2.Labels.SeriesLabels.FormatString = "";
            this.uc1.Axis.X2.Labels.SeriesLabels.HorizontalAlign = System.Drawing.StringAlignment.Far;
            this.uc1.Axis.X2.Labels.SeriesLabels.Layout.Behavior = Infragistics.UltraChart.Shared.Styles.AxisLabelLayoutBehaviors.Auto;
            this.uc1.Axis.X2.Labels.SeriesLabels.Orientation = Infragistics.UltraChart.Shared.Styles.TextOrientation.Horizontal;
            this.uc1.Axis.X2.Labels.SeriesLabels.VerticalAlign = System.Drawing.StringAlignment.Center;
            this.uc1.Axis.X2.Labels.VerticalAlign = System.Drawing.StringAlignment.Center;
            this.uc1.Axis.X2.Labels.Visible = false;
            this.uc1.Axis.X2.LineThickness = 1;
            this.uc1.Axis.X2.MajorGridLines.AlphaLevel = ((byte)(255));
            this.uc1.Axis.X2.MajorGridLines.Color = System.Drawing.Color.Gainsboro;
            this.uc1.Axis.X2.MajorGridLines.DrawStyle = Infragistics.UltraChart.Shared.Styles.LineDrawStyle.Dot;
            this.uc1.Axis.X2.MajorGridLines.Visible = true;
            this.uc1.Axis.X2.MinorGridLines.AlphaLevel = ((byte)(255));
            this.uc1.Axis.X2.MinorGridLines.Color = System.Drawing.Color.LightGray;
            this.uc1.Axis.X2.MinorGridLines.DrawStyle = Infragistics.UltraChart.Shared.Styles.LineDrawStyle.Dot;
            this.uc1.Axis.X2.MinorGridLines.Visible = false;
            this.uc1.Axis.X2.TickmarkStyle = Infragistics.UltraChart.Shared.Styles.AxisTickStyle.Smart;
            this.uc1.Axis.X2.Visible = false;
            this.uc1.Axis.Y.Labels.Font = new System.Drawing.Font("Verdana", 7F);
            this.uc1.Axis.Y.Labels.FontColor = System.Drawing.Color.DimGray;
            this.uc1.Axis.Y.Labels.HorizontalAlign = System.Drawing.StringAlignment.Far;
            this.uc1.Axis.Y.Labels.ItemFormatString = "<DATA_VALUE:00.##>";
            this.uc1.Axis.Y.Labels.Layout.Behavior = Infragistics.UltraChart.Shared.Styles.AxisLabelLayoutBehaviors.Auto;
            this.uc1.Axis.Y.Labels.Orientation = Infragistics.UltraChart.Shared.Styles.TextOrientation.Vertical;
            this.uc1.Axis.Y.Labels.SeriesLabels.Font = new System.Drawing.Font("Verdana", 7F);
            this.uc1.Axis.Y.Labels.SeriesLabels.FontColor = System.Drawing.Color.DimGray;
            this.uc1.Axis.Y.Labels.SeriesLabels.FormatString = "";
            this.uc1.Axis.Y.Labels.SeriesLabels.HorizontalAlign = System.Drawing.StringAlignment.Far;
            this.uc1.Axis.Y.Labels.SeriesLabels.Layout.Behavior = Infragistics.UltraChart.Shared.Styles.AxisLabelLayoutBehaviors.Auto;
            this.uc1.Axis.Y.Labels.SeriesLabels.Orientation = Infragistics.UltraChart.Shared.Styles.TextOrientation.Vertical;
            this.uc1.Axis.Y.Labels.SeriesLabels.VerticalAlign = System.Drawing.StringAlignment.Center;
            this.uc1.Axis.Y.Labels.VerticalAlign = System.Drawing.StringAlignment.Center;
            this.uc1.Axis.Y.LineThickness = 1;
            this.uc1.Axis.Y.MajorGridLines.AlphaLevel = ((byte)(255));
            this.uc1.Axis.Y.MajorGridLines.Color = System.Drawing.Color.Gainsboro;
            this.uc1.Axis.Y.MajorGridLines.DrawStyle = Infragistics.UltraChart.Shared.Styles.LineDrawStyle.Dot;
            this.uc1.Axis.Y.MajorGridLines.Visible = true;
            this.uc1.Axis.Y.Margin.Far.Value = 1.8181818181818181;
            this.uc1.Axis.Y.MinorGridLines.AlphaLevel = ((byte)(255));
            this.uc1.Axis.Y.MinorGridLines.Color = System.Drawing.Color.LightGray;
            this.uc1.Axis.Y.MinorGridLines.DrawStyle = Infragistics.UltraChart.Shared.Styles.LineDrawStyle.Dot;
            this.uc1.Axis.Y.MinorGridLines.Visible = false;
            this.uc1.Axis.Y.TickmarkInterval = 40;
            this.uc1.Axis.Y.TickmarkStyle = Infragistics.UltraChart.Shared.Styles.AxisTickStyle.Smart;
            this.uc1.Axis.Y.Visible = true;
            this.uc1.Axis.Y2.Labels.Font = new System.Drawing.Font("Verdana", 7F);
            this.uc1.Axis.Y2.Labels.FontColor = System.Drawing.Color.Gray;
            this.uc1.Axis.Y2.Labels.HorizontalAlign = System.Drawing.StringAlignment.Near;
            this.uc1.Axis.Y2.Labels.ItemFormatString = "<DATA_VALUE:00.##>";
            this.uc1.Axis.Y2.Labels.Layout.Behavior = Infragistics.UltraChart.Shared.Styles.AxisLabelLayoutBehaviors.Auto;
            this.uc1.Axis.Y2.Labels.Orientation = Infragistics.UltraChart.Shared.Styles.TextOrientation.Vertical;
            this.uc1.Axis.Y2.Labels.SeriesLabels.Font = new System.Drawing.Font("Verdana", 7F);
            this.uc1.Axis.Y2.Labels.SeriesLabels.FontColor = System.Drawing.Color.Gray;
            this.uc1.Axis.Y2.Labels.SeriesLabels.FormatString = "";
            this.uc1.Axis.Y2.Labels.SeriesLabels.HorizontalAlign = System.Drawing.StringAlignment.Near;
            this.uc1.Axis.Y2.Labels.SeriesLabels.Layout.Behavior = Infragistics.UltraChart.Shared.Styles.AxisLabelLayoutBehaviors.Auto;
            this.uc1.Axis.Y2.Labels.SeriesLabels.Orientation = Infragistics.UltraChart.Shared.Styles.TextOrientation.Vertical;
            this.uc1.Axis.Y2.Labels.SeriesLabels.VerticalAlign = System.Drawing.StringAlignment.Center;
            this.uc1.Axis.Y2.Labels.VerticalAlign = System.Drawing.StringAlignment.Center;
            this.uc1.Axis.Y2.Labels.Visible = false;
            this.uc1.Axis.Y2.LineThickness = 1;
            this.uc1.Axis.Y2.MajorGridLines.AlphaLevel = ((byte)(255));
            this.uc1.Axis.Y2.MajorGridLines.Color = System.Drawing.Color.Gainsboro;
            this.uc1.Axis.Y2.MajorGridLines.DrawStyle = Infragistics.UltraChart.Shared.Styles.LineDrawStyle.Dot;
            this.uc1.Axis.Y2.MajorGridLines.Visible = true;
            this.uc1.Axis.Y2.MinorGridLines.AlphaLevel = ((byte)(255));
            this.uc1.Axis.Y2.MinorGridLines.Color = System.Drawing.Color.LightGray;
            this.uc1.Axis.Y2.MinorGridLines.DrawStyle = Infragistics.UltraChart.Shared.Styles.LineDrawStyle.Dot;
            this.uc1.Axis.Y2.MinorGridLines.Visible = false;
            this.uc1.Axis.Y2.TickmarkInterval = 40;
            this.uc1.Axis.Y2.TickmarkStyle = Infragistics.UltraChart.Shared.Styles.AxisTickStyle.Smart;
            this.uc1.Axis.Y2.Visible = false;
            this.uc1.Axis.Z.Labels.Font = new System.Drawing.Font("Verdana", 7F);
            this.uc1.Axis.Z.Labels.FontColor = System.Drawing.Color.DimGray;
            this.uc1.Axis.Z.Labels.HorizontalAlign = System.Drawing.StringAlignment.Near;
            this.uc1.Axis.Z.Labels.ItemFormatString = "";
            this.uc1.Axis.Z.Labels.Layout.Behavior = Infragistics.UltraChart.Shared.Styles.AxisLabelLayoutBehaviors.Auto;
            this.uc1.Axis.Z.Labels.Orientation = Infragistics.UltraChart.Shared.Styles.TextOrientation.Vertical;
            this.uc1.Axis.Z.Labels.SeriesLabels.Font = new System.Drawing.Font("Verdana", 7F);
            this.uc1.Axis.Z.Labels.SeriesLabels.FontColor = System.Drawing.Color.DimGray;
            this.uc1.Axis.Z.Labels.SeriesLabels.HorizontalAlign = System.Drawing.StringAlignment.Near;
            this.uc1.Axis.Z.Labels.SeriesLabels.Layout.Behavior = Infragistics.UltraChart.Shared.Styles.AxisLabelLayoutBehaviors.Auto;
            this.uc1.Axis.Z.Labels.SeriesLabels.Orientation = Infragistics.UltraChart.Shared.Styles.TextOrientation.Vertical;
            this.uc1.Axis.Z.Labels.SeriesLabels.VerticalAlign = System.Drawing.StringAlignment.Center;
            this.uc1.Axis.Z.Labels.VerticalAlign = System.Drawing.StringAlignment.Center;
            this.uc1.Axis.Z.Labels.Visible = false;
            this.uc1.Axis.Z.LineThickness = 1;
            this.uc1.Axis.Z.MajorGridLines.AlphaLevel = ((byte)(255));
            this.uc1.Axis.Z.MajorGridLines.Color = System.Drawing.Color.Gainsboro;
            this.uc1.Axis.Z.MajorGridLines.DrawStyle = Infragistics.UltraChart.Shared.Styles.LineDrawStyle.Dot;
            this.uc1.Axis.Z.MajorGridLines.Visible = true;
            this.uc1.Axis.Z.MinorGridLines.AlphaLevel = ((byte)(255));
            this.uc1.Axis.Z.MinorGridLines.Color = System.Drawing.Color.LightGray;
            this.uc1.Axis.Z.MinorGridLines.DrawStyle = Infragistics.UltraChart.Shared.Styles.LineDrawStyle.Dot;
            this.uc1.Axis.Z.MinorGridLines.Visible = false;
            this.uc1.Axis.Z.TickmarkStyle = Infragistics.UltraChart.Shared.Styles.AxisTickStyle.Smart;
            this.uc1.Axis.Z.Visible = false;
            this.uc1.Axis.Z2.Labels.Font = new System.Drawing.Font("Verdana", 7F);
            this.uc1.Axis.Z2.Labels.FontColor = System.Drawing.Color.Gray;
            this.uc1.Axis.Z2.Labels.HorizontalAlign = System.Drawing.StringAlignment.Near;
            this.uc1.Axis.Z2.Labels.ItemFormatString = "";
            this.uc1.Axis.Z2.Labels.Layout.Behavior = Infragistics.UltraChart.Shared.Styles.AxisLabelLayoutBehaviors.Auto;
            this.uc1.Axis.Z2.Labels.Orientation = Infragistics.UltraChart.Shared.Styles.TextOrientation.Vertical;
            this.uc1.Axis.Z2.Labels.SeriesLabels.Font = new System.Drawing.Font("Verdana", 7F);
            this.uc1.Axis.Z2.Labels.SeriesLabels.FontColor = System.Drawing.Color.Gray;
            this.uc1.Axis.Z2.Labels.SeriesLabels.HorizontalAlign = System.Drawing.StringAlignment.Near;
            this.uc1.Axis.Z2.Labels.SeriesLabels.Layout.Behavior = Infragistics.UltraChart.Shared.Styles.AxisLabelLayoutBehaviors.Auto;
            this.uc1.Axis.Z2.Labels.SeriesLabels.Orientation = Infragistics.UltraChart.Shared.Styles.TextOrientation.Vertical;
            this.uc1.Axis.Z2.Labels.SeriesLabels.VerticalAlign = System.Drawing.StringAlignment.Center;
            this.uc1.Axis.Z2.Labels.VerticalAlign = System.Drawing.StringAlignment.Center;
            this.uc1.Axis.Z2.Labels.Visible = false;
            this.uc1.Axis.Z2.LineThickness = 1;
            this.uc1.Axis.Z2.MajorGridLines.AlphaLevel = ((byte)(255));
            this.uc1.Axis.Z2.MajorGridLines.Color = System.Drawing.Color.Gainsboro;
            this.uc1.Axis.Z2.MajorGridLines.DrawStyle = Infragistics.UltraChart.Shared.Styles.LineDrawStyle.Dot;
            this.uc1.Axis.Z2.MajorGridLines.Visible = true;
            this.uc1.Axis.Z2.MinorGridLines.AlphaLevel = ((byte)(255));
            this.uc1.Axis.Z2.MinorGridLines.Color = System.Drawing.Color.LightGray;
            this.uc1.Axis.Z2.MinorGridLines.DrawStyle = Infragistics.UltraChart.Shared.Styles.LineDrawStyle.Dot;
            this.uc1.Axis.Z2.MinorGridLines.Visible = false;
            this.uc1.Axis.Z2.TickmarkStyle = Infragistics.UltraChart.Shared.Styles.AxisTickStyle.Smart;
            this.uc1.Axis.Z2.Visible = false;
            this.uc1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.uc1.ColorModel.AlphaLevel = ((byte)(150));
            this.uc1.ColorModel.ColorBegin = System.Drawing.Color.Pink;
            this.uc1.ColorModel.ColorEnd = System.Drawing.Color.DarkRed;
            this.uc1.ColorModel.ModelStyle = Infragistics.UltraChart.Shared.Styles.ColorModels.LinearRange;
            this.uc1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.uc1.Effects.Effects.Add(gradientEffect1);
            this.uc1.EmptyChartText = "";
            this.uc1.Location = new System.Drawing.Point(0, 0);
            this.uc1.Name = "uc1";
            this.uc1.Size = new System.Drawing.Size(548, 369);
            this.uc1.TabIndex = 2;
            this.uc1.Tooltips.HighlightFillColor = System.Drawing.Color.DimGray;
            this.uc1.Tooltips.HighlightOutlineColor = System.Drawing.Color.DarkGray;
            this.uc1.InvalidDataReceived += new Infragistics.UltraChart.Shared.Events.ChartDataInvalidEventHandler(this.uc1_InvalidDataReceived);
            // 
            // frmGraph
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(548, 393);
            this.Controls.Add(this.uc1);
            this.Controls.Add(this.panel1);
            this.MinimumSize = new System.Drawing.Size(556, 423);
            this.Name = "frmGraph";
            this.Text = "Chart";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmGraph_FormClosing);
            this.Load += new System.EventHandler(this.frmGraph_Load);
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tbProgress)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uc1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
