using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.View.Controls
{
    partial class DateNavigator
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;
        private Button btnToday;
        private Button btnNext;
        private Button btnPrev;
        private Button btnYear;
        private Button btnMonth;
        private Button btnDay;
        private Button btnHour;
        private DateTimePicker dtDatePicker;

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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DateNavigator));
            this.btnToday = new Button();
            this.btnNext = new Button();
            this.btnPrev = new Button();
            this.btnYear = new Button();
            this.btnMonth = new Button();
            this.btnDay = new Button();
            this.btnHour = new Button();
            this.dtDatePicker = new DateTimePicker();
            this.SuspendLayout();
            // 
            // btnToday
            // 
            this.btnToday.BackColor = Color.White;
            this.btnToday.Font = new Font("Microsoft Sans Serif", 10.2F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.btnToday.ImeMode = ImeMode.NoControl;
            this.btnToday.Location = new Point(247, 0);
            this.btnToday.Name = "btnToday";
            this.btnToday.Size = new Size(58, 41);
            this.btnToday.TabIndex = 58;
            this.btnToday.Text = "Today";
            this.btnToday.UseVisualStyleBackColor = false;
            this.btnToday.Click += this.OnTodayClick;
            // 
            // btnNext
            // 
            this.btnNext.BackColor = SystemColors.ScrollBar;
            this.btnNext.Font = new Font("Microsoft Sans Serif", 9.25F);
            this.btnNext.Image = (Image)resources.GetObject("btnNext.Image");
            this.btnNext.ImeMode = ImeMode.NoControl;
            this.btnNext.Location = new Point(302, 0);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new Size(26, 41);
            this.btnNext.TabIndex = 57;
            this.btnNext.UseVisualStyleBackColor = false;
            this.btnNext.Click += this.OnNextClick;
            // 
            // btnPrev
            // 
            this.btnPrev.BackColor = SystemColors.ScrollBar;
            this.btnPrev.Font = new Font("Microsoft Sans Serif", 9.25F);
            this.btnPrev.Image = Properties.Resources.LeftArrow;
            this.btnPrev.ImeMode = ImeMode.NoControl;
            this.btnPrev.Location = new Point(224, 0);
            this.btnPrev.Name = "btnPrev";
            this.btnPrev.Size = new Size(26, 41);
            this.btnPrev.TabIndex = 56;
            this.btnPrev.UseVisualStyleBackColor = false;
            this.btnPrev.Click += this.OnPrevClick;
            // 
            // btnYear
            // 
            this.btnYear.BackColor = Color.White;
            this.btnYear.Dock = DockStyle.Left;
            this.btnYear.Font = new Font("Microsoft Sans Serif", 10.2F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.btnYear.ImeMode = ImeMode.NoControl;
            this.btnYear.Location = new Point(168, 0);
            this.btnYear.Name = "btnYear";
            this.btnYear.Size = new Size(56, 41);
            this.btnYear.TabIndex = 55;
            this.btnYear.Tag = "year";
            this.btnYear.Text = "Year";
            this.btnYear.UseVisualStyleBackColor = false;
            this.btnYear.Click += this.OnTimePeriodClick;
            // 
            // btnMonth
            // 
            this.btnMonth.BackColor = Color.White;
            this.btnMonth.Dock = DockStyle.Left;
            this.btnMonth.Font = new Font("Microsoft Sans Serif", 10.2F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.btnMonth.ImeMode = ImeMode.NoControl;
            this.btnMonth.Location = new Point(112, 0);
            this.btnMonth.Name = "btnMonth";
            this.btnMonth.Size = new Size(56, 41);
            this.btnMonth.TabIndex = 54;
            this.btnMonth.Tag = "month";
            this.btnMonth.Text = "Month";
            this.btnMonth.UseVisualStyleBackColor = false;
            this.btnMonth.Click += this.OnTimePeriodClick;
            // 
            // btnDay
            // 
            this.btnDay.BackColor = Color.White;
            this.btnDay.Dock = DockStyle.Left;
            this.btnDay.Font = new Font("Microsoft Sans Serif", 10.2F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.btnDay.ImeMode = ImeMode.NoControl;
            this.btnDay.Location = new Point(56, 0);
            this.btnDay.Name = "btnDay";
            this.btnDay.Size = new Size(56, 41);
            this.btnDay.TabIndex = 53;
            this.btnDay.Tag = "day";
            this.btnDay.Text = "Day";
            this.btnDay.UseVisualStyleBackColor = false;
            this.btnDay.Click += this.OnTimePeriodClick;
            // 
            // btnHour
            // 
            this.btnHour.BackColor = Color.White;
            this.btnHour.Dock = DockStyle.Left;
            this.btnHour.Font = new Font("Microsoft Sans Serif", 10.2F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.btnHour.ImeMode = ImeMode.NoControl;
            this.btnHour.Location = new Point(0, 0);
            this.btnHour.Name = "btnHour";
            this.btnHour.Size = new Size(56, 41);
            this.btnHour.TabIndex = 52;
            this.btnHour.Tag = "hour";
            this.btnHour.Text = "Hour";
            this.btnHour.UseVisualStyleBackColor = false;
            this.btnHour.Click += this.OnTimePeriodClick;
            // 
            // dtDatePicker
            // 
            this.dtDatePicker.AllowDrop = true;
            this.dtDatePicker.Font = new Font("Microsoft Sans Serif", 10.2F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.dtDatePicker.Format = DateTimePickerFormat.Short;
            this.dtDatePicker.Location = new Point(330, 10);
            this.dtDatePicker.Margin = new Padding(2);
            this.dtDatePicker.Name = "dtDatePicker";
            this.dtDatePicker.Size = new Size(95, 23);
            this.dtDatePicker.TabIndex = 51;
            this.dtDatePicker.Value = new DateTime(2014, 12, 16, 7, 38, 19, 0);
            this.dtDatePicker.ValueChanged += this.OnDatePickerValueChanged;
            // 
            // DateNavigator
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.btnToday);
            this.Controls.Add(this.btnNext);
            this.Controls.Add(this.btnPrev);
            this.Controls.Add(this.btnYear);
            this.Controls.Add(this.btnMonth);
            this.Controls.Add(this.btnDay);
            this.Controls.Add(this.btnHour);
            this.Controls.Add(this.dtDatePicker);
            this.Margin = new Padding(2);
            this.Name = "DateNavigator";
            this.Size = new Size(430, 41);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
