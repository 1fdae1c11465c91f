/*
 * Edits a car's data and program settings in one form, backed by an XMLDataBase object that the
 * caller must assign to objMyBase before the form loads. On Load, readData copies each non-empty
 * stored value into its control. On Closed, saveData writes the controls back, unless the Cancel
 * menu item has set cancelRez first. cancelRez starts false, so any other way of closing the form
 * saves the edits. Each text box selects all its text on focus, so typing at once replaces a hint
 * or a loaded value.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace AvtoService
{
	public class SettingsFrm : System.Windows.Forms.Form
	{
		// 	объект работы с базовым классом
		public XMLDataBase objMyBase;
		//  отмнеа установок : true - отмена, false - сохранение 
		public bool cancelRez;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.Label lblOdomStart;
		private System.Windows.Forms.TextBox txtOdomStart;
		private System.Windows.Forms.Label lblBuyDate;
		private System.Windows.Forms.DateTimePicker dateTimePicker1;
		private System.Windows.Forms.Label lblFuelTank;
		private System.Windows.Forms.TextBox txtFuelTank;
		private System.Windows.Forms.TextBox txtCarName;
		private System.Windows.Forms.Label lblCarName;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.Label lblVIN;
		private System.Windows.Forms.TextBox txtGN;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label lblGN;
		private System.Windows.Forms.Panel panel4;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Panel panel5;
		private System.Windows.Forms.Label lblPrognPer;
		private System.Windows.Forms.TextBox txtPrognPer;
		private System.Windows.Forms.Panel panel6;
		private System.Windows.Forms.Label lblBaseCopyDir;
		private System.Windows.Forms.MenuItem mnuCancel;
		private System.Windows.Forms.TextBox txtVIN;
		private System.Windows.Forms.TextBox txtBaseCopyDir;
		private System.Windows.Forms.TextBox txtComment;

		public SettingsFrm()
		{
			InitializeComponent();
		}


		void txtCarName_GotFocus(object sender, System.EventArgs e)
		{
			txtCarName.SelectAll();
		}

		private void mnuCancel_Click(object sender, System.EventArgs e)
		{
			// The flag must be set before Close, since SettingsFrm_Closed reads it to decide
			// whether to save.
			cancelRez = true;
			this.Close();
		}

		private void SettingsFrm_Load(object sender, System.EventArgs e)
		{
			// on PC resize form
			if (Environment.OSVersion.ToString().IndexOf(" CE ") < 0)
			{
				// The OS version string is searched for " CE "; on any other system the window is
				// cut to a height of 260, from a designer client height of 268.
				this.Height = 260;
			}
			// чтение данных из базы
			readData();

			// Runs after readData, so the selection covers the loaded name rather than the
			// designer hint.
			txtCarName.SelectAll();
			txtCarName.Focus();
		}

		private void SettingsFrm_Closed(object sender, System.EventArgs e)
		{
			if ( !cancelRez)
			{
				normaliseVal();

				// запись данных в базу
				saveData();
			}
		}

		private void readData()
		{
			string rezVal;
			rezVal = objMyBase.getCarname();
			// An empty stored value leaves the designer's default text in the box; the hints of
			// the four text fields are not saved back.
			if( rezVal.Length > 0)
					txtCarName.Text = rezVal;

			rezVal = objMyBase.getLicplate();
			if( rezVal.Length > 0)
				txtGN.Text = rezVal;
			
			rezVal = objMyBase.getVIN();
			if( rezVal.Length > 0)
				txtVIN.Text = rezVal;
		
			rezVal = objMyBase.getOtherInf();
			if( rezVal.Length > 0)
				txtComment.Text = rezVal;

			rezVal = objMyBase.getBuydate();
			if( rezVal.Length > 0)
			{
				// The stored string is first converted by the base into text Convert.ToDateTime
				// can parse. If that text cannot be parsed, a FormatException ends readData, and
				// the later fields keep their designer defaults.
				rezVal = objMyBase.convertDataVal( rezVal, (int)XMLDataBase.CONVERT_TYPE.DateFromBase );
				dateTimePicker1.Value = Convert.ToDateTime( rezVal);
			}

			rezVal = objMyBase.getOdomstart();
			if( rezVal.Length > 0)
				txtOdomStart.Text = rezVal;
			
			rezVal = objMyBase.getFueltank();
			if( rezVal.Length > 0)
				txtFuelTank.Text = rezVal;
			
			rezVal = objMyBase.getPrognosPeriod();
			if( rezVal.Length > 0)
				txtPrognPer.Text = rezVal;
			
			rezVal = objMyBase.getCopyBaseDir();
			if( rezVal.Length > 0)
				txtBaseCopyDir.Text = rezVal;

		}

		private void saveData()
		{
			string rezVal;
			rezVal = txtCarName.Text;
			// Empty boxes and untouched hints are skipped, so clearing a field never erases the
			// value already stored in the base.
			if( rezVal.Length > 0 && rezVal != "Название (год выпуска)")
				objMyBase.setCarname( rezVal);

			rezVal = txtGN.Text;
			if( rezVal.Length > 0 && rezVal != "гос номер")
				objMyBase.setLicplate( rezVal);
			
			rezVal = txtVIN.Text;
			if( rezVal.Length > 0 && rezVal != "номер кузова")
				objMyBase.setVIN( rezVal);

			rezVal = txtComment.Text;
			if( rezVal.Length > 0 && rezVal != "Любые данные")
				objMyBase.setOtherInf( rezVal);
			
			// Always six digits, two each for year, month and day, so the date is written on every
			// save even when it was not touched.
			rezVal = dateTimePicker1.Value.ToString( "yyMMdd");
			if( rezVal.Length > 0)
				objMyBase.setBuydate( rezVal);

			// Stored as raw text. These boxes have no hint check, so their designer defaults of 0,
			// 45 and 30 are written when the base held no value.
			rezVal = txtOdomStart.Text;
			if( rezVal.Length > 0)
				objMyBase.setOdomstart( rezVal);
			
			rezVal = txtFuelTank.Text;
			if( rezVal.Length > 0)
				objMyBase.setFueltank( rezVal);
			
			rezVal = txtPrognPer.Text;
			if( rezVal.Length > 0)
				objMyBase.setPrognosPeriod( rezVal);
			
			// The box is disabled in the designer, so this writes back either the loaded value or
			// the designer default path.
			rezVal = txtBaseCopyDir.Text;
			if( rezVal.Length > 0)
				objMyBase.setCopyBaseDir( rezVal);
		}
		
		
		private bool normaliseVal()
		{
			return true;
		}

		private void txtGN_GotFocus(object sender, System.EventArgs e)
		{
            txtGN.SelectAll();
		}

		private void txtVIN_GotFocus(object sender, System.EventArgs e)
		{
			txtVIN.SelectAll();
		}

		private void txtComment_GotFocus(object sender, System.EventArgs e)
		{
			txtComment.SelectAll();
		}

		private void txtOdomStart_GotFocus(object sender, System.EventArgs e)
		{
			txtOdomStart.SelectAll();
		}

		private void txtFuelTank_GotFocus(object sender, System.EventArgs e)
		{
			txtFuelTank.SelectAll();
		}

		private void txtPrognPer_GotFocus(object sender, System.EventArgs e)
		{
			txtPrognPer.SelectAll();
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// components stays null because InitializeComponent never assigns it, so the inner
			// block is skipped and only base.Dispose runs.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SettingsFrm));
			this.label10 = new System.Windows.Forms.Label();
			this.txtCarName = new System.Windows.Forms.TextBox();
			this.lblCarName = new System.Windows.Forms.Label();
			this.lblOdomStart = new System.Windows.Forms.Label();
			this.txtOdomStart = new System.Windows.Forms.TextBox();
			this.lblBuyDate = new System.Windows.Forms.Label();
			this.dateTimePicker1 = new System.Windows.Forms.DateTimePicker();
			this.lblFuelTank = new System.Windows.Forms.Label();
			this.txtFuelTank = new System.Windows.Forms.TextBox();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.mnuCancel = new System.Windows.Forms.MenuItem();
			this.lblVIN = new System.Windows.Forms.Label();
			this.txtGN = new System.Windows.Forms.TextBox();
			this.label6 = new System.Windows.Forms.Label();
			this.lblGN = new System.Windows.Forms.Label();
			this.panel4 = new System.Windows.Forms.Panel();
			this.panel3 = new System.Windows.Forms.Panel();
			this.panel1 = new System.Windows.Forms.Panel();
			this.panel2 = new System.Windows.Forms.Panel();
			this.txtVIN = new System.Windows.Forms.TextBox();
			this.panel5 = new System.Windows.Forms.Panel();
			this.lblPrognPer = new System.Windows.Forms.Label();
			this.txtPrognPer = new System.Windows.Forms.TextBox();
			this.panel6 = new System.Windows.Forms.Panel();
			this.txtBaseCopyDir = new System.Windows.Forms.TextBox();
			this.lblBaseCopyDir = new System.Windows.Forms.Label();
			this.txtComment = new System.Windows.Forms.TextBox();
			this.panel4.SuspendLayout();
			this.panel3.SuspendLayout();
			this.panel1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.panel5.SuspendLayout();
			this.panel6.SuspendLayout();
			this.SuspendLayout();
			// 
			// label10
			// 
			this.label10.Dock = System.Windows.Forms.DockStyle.Top;
			this.label10.Location = new System.Drawing.Point(0, 0);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(240, 15);
			this.label10.Text = "Данные авто:";
			// 
			// txtCarName
			// 
			this.txtCarName.Dock = System.Windows.Forms.DockStyle.Top;
			this.txtCarName.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
			this.txtCarName.Location = new System.Drawing.Point(28, 0);
			this.txtCarName.Name = "txtCarName";
			this.txtCarName.Size = new System.Drawing.Size(212, 18);
			this.txtCarName.TabIndex = 1;
			this.txtCarName.Text = "Название (год выпуска)";
			this.txtCarName.GotFocus += new System.EventHandler(this.txtCarName_GotFocus);
			// 
			// lblCarName
			// 
			this.lblCarName.Dock = System.Windows.Forms.DockStyle.Left;
			this.lblCarName.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
			this.lblCarName.Location = new System.Drawing.Point(0, 0);
			this.lblCarName.Name = "lblCarName";
			this.lblCarName.Size = new System.Drawing.Size(28, 19);
			this.lblCarName.Text = "Авто:";
			// 
			// lblOdomStart
			// 
			this.lblOdomStart.Dock = System.Windows.Forms.DockStyle.Right;
			this.lblOdomStart.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
			this.lblOdomStart.Location = new System.Drawing.Point(94, 0);
			this.lblOdomStart.Name = "lblOdomStart";
			this.lblOdomStart.Size = new System.Drawing.Size(96, 19);
			this.lblOdomStart.Text = "Одометр старт (км):";
			// 
			// txtOdomStart
			// 
			this.txtOdomStart.Dock = System.Windows.Forms.DockStyle.Right;
			this.txtOdomStart.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
			this.txtOdomStart.Location = new System.Drawing.Point(190, 0);
			this.txtOdomStart.Name = "txtOdomStart";
			this.txtOdomStart.Size = new System.Drawing.Size(50, 18);
			this.txtOdomStart.TabIndex = 5;
			this.txtOdomStart.Text = "0";
			this.txtOdomStart.GotFocus += new System.EventHandler(this.txtOdomStart_GotFocus);
			// 
			// lblBuyDate
			// 
			this.lblBuyDate.Dock = System.Windows.Forms.DockStyle.Left;
			this.lblBuyDate.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
			this.lblBuyDate.Location = new System.Drawing.Point(0, 0);
			this.lblBuyDate.Name = "lblBuyDate";
			this.lblBuyDate.Size = new System.Drawing.Size(28, 19);
			this.lblBuyDate.Text = "Дата:";
			// 
			// dateTimePicker1
			// 
			this.dateTimePicker1.CalendarFont = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
			this.dateTimePicker1.CustomFormat = "dd.MM.yy";
			this.dateTimePicker1.Dock = System.Windows.Forms.DockStyle.Left;
			this.dateTimePicker1.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
			this.dateTimePicker1.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.dateTimePicker1.Location = new System.Drawing.Point(28, 0);
			this.dateTimePicker1.Name = "dateTimePicker1";
			this.dateTimePicker1.Size = new System.Drawing.Size(60, 19);
			this.dateTimePicker1.TabIndex = 4;
			this.dateTimePicker1.TabStop = false;
			// 
			// lblFuelTank
			// 
			this.lblFuelTank.Dock = System.Windows.Forms.DockStyle.Right;
			this.lblFuelTank.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
			this.lblFuelTank.Location = new System.Drawing.Point(105, 0);
			this.lblFuelTank.Name = "lblFuelTank";
			this.lblFuelTank.Size = new System.Drawing.Size(85, 19);
			this.lblFuelTank.Text = "Емкость бака (л):";
			// 
			// txtFuelTank
			// 
			this.txtFuelTank.Dock = System.Windows.Forms.DockStyle.Right;
			this.txtFuelTank.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
			this.txtFuelTank.Location = new System.Drawing.Point(190, 0);
			this.txtFuelTank.Name = "txtFuelTank";
			this.txtFuelTank.Size = new System.Drawing.Size(50, 18);
			this.txtFuelTank.TabIndex = 6;
			this.txtFuelTank.Text = "45";
			this.txtFuelTank.GotFocus += new System.EventHandler(this.txtFuelTank_GotFocus);
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.mnuCancel);
			// 
			// mnuCancel
			// 
			this.mnuCancel.Text = "Отмена";
			this.mnuCancel.Click += new System.EventHandler(this.mnuCancel_Click);
			// 
			// lblVIN
			// 
			this.lblVIN.Dock = System.Windows.Forms.DockStyle.Left;
			this.lblVIN.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
			this.lblVIN.Location = new System.Drawing.Point(88, 0);
			this.lblVIN.Name = "lblVIN";
			this.lblVIN.Size = new System.Drawing.Size(23, 19);
			this.lblVIN.Text = "VIN:";
			// 
			// txtGN
			// 
			this.txtGN.Dock = System.Windows.Forms.DockStyle.Left;
			this.txtGN.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
			this.txtGN.Location = new System.Drawing.Point(28, 0);
			this.txtGN.Name = "txtGN";
			this.txtGN.Size = new System.Drawing.Size(60, 18);
			this.txtGN.TabIndex = 2;
			this.txtGN.Text = "гос номер";
			this.txtGN.GotFocus += new System.EventHandler(this.txtGN_GotFocus);
			// 
			// label6
			// 
			this.label6.Dock = System.Windows.Forms.DockStyle.Top;
			this.label6.Location = new System.Drawing.Point(0, 134);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(240, 15);
			this.label6.Text = "Настройки:";
			// 
			// lblGN
			// 
			this.lblGN.Dock = System.Windows.Forms.DockStyle.Left;
			this.lblGN.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
			this.lblGN.Location = new System.Drawing.Point(0, 0);
			this.lblGN.Name = "lblGN";
			this.lblGN.Size = new System.Drawing.Size(28, 19);
			this.lblGN.Text = "Г/Н:";
			// 
			// panel4
			// 
			this.panel4.Controls.Add(this.lblFuelTank);
			this.panel4.Controls.Add(this.txtFuelTank);
			this.panel4.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel4.Location = new System.Drawing.Point(0, 115);
			this.panel4.Name = "panel4";
			this.panel4.Size = new System.Drawing.Size(240, 19);
			// 
			// panel3
			// 
			this.panel3.Controls.Add(this.lblOdomStart);
			this.panel3.Controls.Add(this.txtOdomStart);
			this.panel3.Controls.Add(this.dateTimePicker1);
			this.panel3.Controls.Add(this.lblBuyDate);
			this.panel3.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel3.Location = new System.Drawing.Point(0, 96);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(240, 19);
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.txtCarName);
			this.panel1.Controls.Add(this.lblCarName);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point(0, 15);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(240, 19);
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.txtVIN);
			this.panel2.Controls.Add(this.lblVIN);
			this.panel2.Controls.Add(this.txtGN);
			this.panel2.Controls.Add(this.lblGN);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel2.Location = new System.Drawing.Point(0, 34);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(240, 19);
			// 
			// txtVIN
			// 
			this.txtVIN.Dock = System.Windows.Forms.DockStyle.Top;
			this.txtVIN.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
			this.txtVIN.Location = new System.Drawing.Point(111, 0);
			this.txtVIN.Name = "txtVIN";
			this.txtVIN.Size = new System.Drawing.Size(129, 18);
			this.txtVIN.TabIndex = 5;
			this.txtVIN.Text = "номер кузова";
			this.txtVIN.GotFocus += new System.EventHandler(this.txtVIN_GotFocus);
			// 
			// panel5
			// 
			this.panel5.Controls.Add(this.lblPrognPer);
			this.panel5.Controls.Add(this.txtPrognPer);
			this.panel5.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel5.Location = new System.Drawing.Point(0, 149);
			this.panel5.Name = "panel5";
			this.panel5.Size = new System.Drawing.Size(240, 19);
			// 
			// lblPrognPer
			// 
			this.lblPrognPer.Dock = System.Windows.Forms.DockStyle.Right;
			this.lblPrognPer.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
			this.lblPrognPer.Location = new System.Drawing.Point(90, 0);
			this.lblPrognPer.Name = "lblPrognPer";
			this.lblPrognPer.Size = new System.Drawing.Size(100, 19);
			this.lblPrognPer.Text = "Прогноз период (дн):";
			// 
			// txtPrognPer
			// 
			this.txtPrognPer.Dock = System.Windows.Forms.DockStyle.Right;
			this.txtPrognPer.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
			this.txtPrognPer.Location = new System.Drawing.Point(190, 0);
			this.txtPrognPer.Name = "txtPrognPer";
			this.txtPrognPer.Size = new System.Drawing.Size(50, 18);
			this.txtPrognPer.TabIndex = 7;
			this.txtPrognPer.Text = "30";
			this.txtPrognPer.GotFocus += new System.EventHandler(this.txtPrognPer_GotFocus);
			// 
			// panel6
			// 
			this.panel6.Controls.Add(this.txtBaseCopyDir);
			this.panel6.Controls.Add(this.lblBaseCopyDir);
			this.panel6.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel6.Location = new System.Drawing.Point(0, 168);
			this.panel6.Name = "panel6";
			this.panel6.Size = new System.Drawing.Size(240, 19);
			// 
			// txtBaseCopyDir
			// 
			this.txtBaseCopyDir.Dock = System.Windows.Forms.DockStyle.Top;
			this.txtBaseCopyDir.Enabled = false;
			this.txtBaseCopyDir.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
			this.txtBaseCopyDir.Location = new System.Drawing.Point(60, 0);
			this.txtBaseCopyDir.Name = "txtBaseCopyDir";
			this.txtBaseCopyDir.Size = new System.Drawing.Size(180, 18);
			this.txtBaseCopyDir.TabIndex = 9;
			this.txtBaseCopyDir.Text = "\\My Documents";
			// 
			// lblBaseCopyDir
			// 
			this.lblBaseCopyDir.Dock = System.Windows.Forms.DockStyle.Left;
			this.lblBaseCopyDir.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
			this.lblBaseCopyDir.Location = new System.Drawing.Point(0, 0);
			this.lblBaseCopyDir.Name = "lblBaseCopyDir";
			this.lblBaseCopyDir.Size = new System.Drawing.Size(60, 19);
			this.lblBaseCopyDir.Text = "Копия базы:";
			// 
			// txtComment
			// 
			this.txtComment.Dock = System.Windows.Forms.DockStyle.Top;
			this.txtComment.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
			this.txtComment.Location = new System.Drawing.Point(0, 53);
			this.txtComment.Multiline = true;
			this.txtComment.Name = "txtComment";
			this.txtComment.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtComment.Size = new System.Drawing.Size(240, 43);
			this.txtComment.TabIndex = 13;
			this.txtComment.Text = "Любые данные";
			this.txtComment.GotFocus += new System.EventHandler(this.txtComment_GotFocus);
			// 
			// SettingsFrm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.panel6);
			this.Controls.Add(this.panel5);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.panel4);
			this.Controls.Add(this.panel3);
			this.Controls.Add(this.txtComment);
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.label10);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.mainMenu1;
			this.Name = "SettingsFrm";
			this.Text = "Установки";
			this.Closed += new System.EventHandler(this.SettingsFrm_Closed);
			this.Load += new System.EventHandler(this.SettingsFrm_Load);
			this.panel4.ResumeLayout(false);
			this.panel3.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.panel5.ResumeLayout(false);
			this.panel6.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
