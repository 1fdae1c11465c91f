/*
 * Main window of the program. It creates and loads the XMLDataBase, shows three pages built from
 * it (journal, reminders and statistics), and opens every editor dialog on the same base. The
 * journal and statistics periods and filters are kept in the base: the pickers and filter buttons
 * write them there, and fillEvents and fillStatistic read them back. After a dialog closes, only
 * the pages it can affect are refilled, and calcPrognos is rerun when events changed. The whole
 * base is saved when the window closes.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;

namespace AvtoService
{
	/// <summary>
	/// Главное окно: журнал, напоминания, статистика
	/// </summary>
	public class MainFrm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Created and loaded on Load; every dialog opened from here works on it.
		/// </summary>
		public XMLDataBase objMyBase;
		/// <summary>
		/// Forecast figures of calcPrognosParams.
		/// </summary>
		private int miKmDay;
		/// <summary>
		/// Litres per kilometre; it is shown multiplied by 100, so 0.08 is displayed as 8 l/100km.
		/// </summary>
		private float msnLitrKm;

		#region Designer

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem mnuNew;
		private System.Windows.Forms.MenuItem mnuMenu;
		private System.Windows.Forms.MenuItem mnuEdit;
		private System.Windows.Forms.MenuItem mnuDel;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem mnuCurMonth;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem mnuArticles;
		private System.Windows.Forms.MenuItem mnuPlaces;
		private System.Windows.Forms.MenuItem mnuProducers;
		private System.Windows.Forms.MenuItem mnuSettings;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem mnuExit;
		private System.Windows.Forms.Label lblInfo;
		private System.Windows.Forms.TabControl tabMain;
		private System.Windows.Forms.TabPage tabEvents;
		private System.Windows.Forms.TabPage tabRem;
		private System.Windows.Forms.TabPage tabStat;
		private System.Windows.Forms.DateTimePicker dateEv1;
		private System.Windows.Forms.DateTimePicker dateEv2;
		private System.Windows.Forms.Button butEvFiltr;
		private System.Windows.Forms.ListView lvEvents;
		private System.Windows.Forms.ListView lvRem;
		private System.Windows.Forms.DateTimePicker dateSt1;
		private System.Windows.Forms.DateTimePicker dateSt2;
		private System.Windows.Forms.Button butStFiltr;
		private System.Windows.Forms.Label lblStKm;
		private System.Windows.Forms.Label lblStRub;
		private System.Windows.Forms.Label lblStRubKm;
		private System.Windows.Forms.Label lblStNum;
		private System.Windows.Forms.Label lblStLKm;
		#endregion

		public MainFrm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Освободить все используемые ресурсы.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Designer
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainFrm));
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.mnuNew = new System.Windows.Forms.MenuItem();
			this.mnuMenu = new System.Windows.Forms.MenuItem();
			this.mnuEdit = new System.Windows.Forms.MenuItem();
			this.mnuDel = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.mnuCurMonth = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.mnuArticles = new System.Windows.Forms.MenuItem();
			this.mnuPlaces = new System.Windows.Forms.MenuItem();
			this.mnuProducers = new System.Windows.Forms.MenuItem();
			this.mnuSettings = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.mnuExit = new System.Windows.Forms.MenuItem();
			this.lblInfo = new System.Windows.Forms.Label();
			this.tabMain = new System.Windows.Forms.TabControl();
			this.tabEvents = new System.Windows.Forms.TabPage();
			this.tabRem = new System.Windows.Forms.TabPage();
			this.tabStat = new System.Windows.Forms.TabPage();
			this.dateEv1 = new System.Windows.Forms.DateTimePicker();
			this.dateEv2 = new System.Windows.Forms.DateTimePicker();
			this.butEvFiltr = new System.Windows.Forms.Button();
			this.lvEvents = new System.Windows.Forms.ListView();
			this.lvRem = new System.Windows.Forms.ListView();
			this.dateSt1 = new System.Windows.Forms.DateTimePicker();
			this.dateSt2 = new System.Windows.Forms.DateTimePicker();
			this.butStFiltr = new System.Windows.Forms.Button();
			this.lblStKm = new System.Windows.Forms.Label();
			this.lblStRub = new System.Windows.Forms.Label();
			this.lblStRubKm = new System.Windows.Forms.Label();
			this.lblStNum = new System.Windows.Forms.Label();
			this.lblStLKm = new System.Windows.Forms.Label();
			this.tabMain.SuspendLayout();
			this.tabEvents.SuspendLayout();
			this.tabRem.SuspendLayout();
			this.tabStat.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.mnuNew);
			this.mainMenu1.MenuItems.Add(this.mnuMenu);
			// 
			// mnuNew
			// 
			this.mnuNew.Text = "Новая";
			this.mnuNew.Click += new System.EventHandler(this.mnuNew_Click);
			// 
			// mnuMenu
			// 
			this.mnuMenu.MenuItems.Add(this.mnuEdit);
			this.mnuMenu.MenuItems.Add(this.mnuDel);
			this.mnuMenu.MenuItems.Add(this.menuItem1);
			this.mnuMenu.MenuItems.Add(this.mnuCurMonth);
			this.mnuMenu.MenuItems.Add(this.menuItem2);
			this.mnuMenu.MenuItems.Add(this.mnuArticles);
			this.mnuMenu.MenuItems.Add(this.mnuPlaces);
			this.mnuMenu.MenuItems.Add(this.mnuProducers);
			this.mnuMenu.MenuItems.Add(this.mnuSettings);
			this.mnuMenu.MenuItems.Add(this.menuItem3);
			this.mnuMenu.MenuItems.Add(this.mnuExit);
			this.mnuMenu.Text = "Меню";
			// 
			// mnuEdit
			// 
			this.mnuEdit.Text = "Изменить";
			this.mnuEdit.Click += new System.EventHandler(this.mnuEdit_Click);
			// 
			// mnuDel
			// 
			this.mnuDel.Text = "Удалить";
			this.mnuDel.Click += new System.EventHandler(this.mnuDel_Click);
			// 
			// menuItem1
			// 
			this.menuItem1.Text = "-";
			// 
			// mnuCurMonth
			// 
			this.mnuCurMonth.Text = "Текущий месяц";
			this.mnuCurMonth.Click += new System.EventHandler(this.mnuCurMonth_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Text = "-";
			// 
			// mnuArticles
			// 
			this.mnuArticles.Text = "Статьи";
			this.mnuArticles.Click += new System.EventHandler(this.mnuArticles_Click);
			// 
			// mnuPlaces
			// 
			this.mnuPlaces.Text = "Места";
			this.mnuPlaces.Click += new System.EventHandler(this.mnuPlaces_Click);
			// 
			// mnuProducers
			// 
			this.mnuProducers.Text = "Производители";
			this.mnuProducers.Click += new System.EventHandler(this.mnuProducers_Click);
			// 
			// mnuSettings
			// 
			this.mnuSettings.Text = "Установки";
			this.mnuSettings.Click += new System.EventHandler(this.mnuSettings_Click);
			// 
			// menuItem3
			// 
			this.menuItem3.Text = "-";
			// 
			// mnuExit
			// 
			this.mnuExit.Text = "Выход";
			this.mnuExit.Click += new System.EventHandler(this.mnuExit_Click);
			// 
			// lblInfo
			// 
			this.lblInfo.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblInfo.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
			this.lblInfo.Location = new System.Drawing.Point(0, 0);
			this.lblInfo.Name = "lblInfo";
			this.lblInfo.Size = new System.Drawing.Size(240, 26);
			// 
			// tabMain
			// 
			this.tabMain.Controls.Add(this.tabEvents);
			this.tabMain.Controls.Add(this.tabRem);
			this.tabMain.Controls.Add(this.tabStat);
			this.tabMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabMain.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
			this.tabMain.Location = new System.Drawing.Point(0, 26);
			this.tabMain.Name = "tabMain";
			this.tabMain.SelectedIndex = 0;
			this.tabMain.Size = new System.Drawing.Size(240, 242);
			this.tabMain.TabIndex = 0;
			// 
			// tabEvents
			// 
			this.tabEvents.Controls.Add(this.lvEvents);
			this.tabEvents.Controls.Add(this.butEvFiltr);
			this.tabEvents.Controls.Add(this.dateEv2);
			this.tabEvents.Controls.Add(this.dateEv1);
			this.tabEvents.Location = new System.Drawing.Point(0, 0);
			this.tabEvents.Name = "tabEvents";
			this.tabEvents.Size = new System.Drawing.Size(240, 219);
			this.tabEvents.Text = "Журнал";
			// 
			// dateEv1
			// 
			this.dateEv1.CalendarFont = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
			this.dateEv1.CustomFormat = "dd.MM.yy";
			this.dateEv1.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
			this.dateEv1.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.dateEv1.Location = new System.Drawing.Point(1, 1);
			this.dateEv1.Name = "dateEv1";
			this.dateEv1.Size = new System.Drawing.Size(66, 19);
			this.dateEv1.TabIndex = 0;
			this.dateEv1.ValueChanged += new System.EventHandler(this.dateEv_ValueChanged);
			// 
			// dateEv2
			// 
			this.dateEv2.CalendarFont = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
			this.dateEv2.CustomFormat = "dd.MM.yy";
			this.dateEv2.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
			this.dateEv2.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.dateEv2.Location = new System.Drawing.Point(68, 1);
			this.dateEv2.Name = "dateEv2";
			this.dateEv2.Size = new System.Drawing.Size(66, 19);
			this.dateEv2.TabIndex = 1;
			this.dateEv2.ValueChanged += new System.EventHandler(this.dateEv_ValueChanged);
			// 
			// butEvFiltr
			// 
			this.butEvFiltr.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
			this.butEvFiltr.Location = new System.Drawing.Point(135, 1);
			this.butEvFiltr.Name = "butEvFiltr";
			this.butEvFiltr.Size = new System.Drawing.Size(96, 20);
			this.butEvFiltr.TabIndex = 2;
			this.butEvFiltr.Text = "...";
			this.butEvFiltr.Click += new System.EventHandler(this.butEvFiltr_Click);
			// 
			// lvEvents
			// 
			this.lvEvents.Columns.Add("Дата", 44, System.Windows.Forms.HorizontalAlignment.Left);
			this.lvEvents.Columns.Add("Км", 44, System.Windows.Forms.HorizontalAlignment.Right);
			this.lvEvents.Columns.Add("Статья", 80, System.Windows.Forms.HorizontalAlignment.Left);
			this.lvEvents.Columns.Add("Сумма", 50, System.Windows.Forms.HorizontalAlignment.Right);
			this.lvEvents.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.lvEvents.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
			this.lvEvents.FullRowSelect = true;
			this.lvEvents.Location = new System.Drawing.Point(0, 22);
			this.lvEvents.Name = "lvEvents";
			this.lvEvents.Size = new System.Drawing.Size(240, 197);
			this.lvEvents.TabIndex = 3;
			this.lvEvents.View = System.Windows.Forms.View.Details;
			this.lvEvents.ItemActivate += new System.EventHandler(this.mnuEdit_Click);
			// 
			// tabRem
			// 
			this.tabRem.Controls.Add(this.lvRem);
			this.tabRem.Location = new System.Drawing.Point(0, 0);
			this.tabRem.Name = "tabRem";
			this.tabRem.Size = new System.Drawing.Size(240, 219);
			this.tabRem.Text = "Напоминания";
			// 
			// lvRem
			// 
			this.lvRem.Columns.Add("Напоминание", 60, System.Windows.Forms.HorizontalAlignment.Left);
			this.lvRem.Columns.Add("Дата", 50, System.Windows.Forms.HorizontalAlignment.Left);
			this.lvRem.Columns.Add("Км", 40, System.Windows.Forms.HorizontalAlignment.Right);
			this.lvRem.Columns.Add("Цена", 36, System.Windows.Forms.HorizontalAlignment.Right);
			this.lvRem.Columns.Add("Накоплено", 36, System.Windows.Forms.HorizontalAlignment.Right);
			this.lvRem.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lvRem.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
			this.lvRem.FullRowSelect = true;
			this.lvRem.Location = new System.Drawing.Point(0, 0);
			this.lvRem.Name = "lvRem";
			this.lvRem.Size = new System.Drawing.Size(240, 219);
			this.lvRem.TabIndex = 0;
			this.lvRem.View = System.Windows.Forms.View.Details;
			this.lvRem.ItemActivate += new System.EventHandler(this.mnuEdit_Click);
			// 
			// tabStat
			// 
			this.tabStat.Controls.Add(this.lblStLKm);
			this.tabStat.Controls.Add(this.lblStNum);
			this.tabStat.Controls.Add(this.lblStRubKm);
			this.tabStat.Controls.Add(this.lblStRub);
			this.tabStat.Controls.Add(this.lblStKm);
			this.tabStat.Controls.Add(this.butStFiltr);
			this.tabStat.Controls.Add(this.dateSt2);
			this.tabStat.Controls.Add(this.dateSt1);
			this.tabStat.Location = new System.Drawing.Point(0, 0);
			this.tabStat.Name = "tabStat";
			this.tabStat.Size = new System.Drawing.Size(240, 219);
			this.tabStat.Text = "Статистика";
			// 
			// dateSt1
			// 
			this.dateSt1.CalendarFont = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
			this.dateSt1.CustomFormat = "dd.MM.yy";
			this.dateSt1.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
			this.dateSt1.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.dateSt1.Location = new System.Drawing.Point(1, 1);
			this.dateSt1.Name = "dateSt1";
			this.dateSt1.Size = new System.Drawing.Size(66, 19);
			this.dateSt1.TabIndex = 0;
			this.dateSt1.ValueChanged += new System.EventHandler(this.dateSt_ValueChanged);
			// 
			// dateSt2
			// 
			this.dateSt2.CalendarFont = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
			this.dateSt2.CustomFormat = "dd.MM.yy";
			this.dateSt2.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
			this.dateSt2.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.dateSt2.Location = new System.Drawing.Point(68, 1);
			this.dateSt2.Name = "dateSt2";
			this.dateSt2.Size = new System.Drawing.Size(66, 19);
			this.dateSt2.TabIndex = 1;
			this.dateSt2.ValueChanged += new System.EventHandler(this.dateSt_ValueChanged);
			// 
			// butStFiltr
			// 
			this.butStFiltr.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
			this.butStFiltr.Location = new System.Drawing.Point(135, 1);
			this.butStFiltr.Name = "butStFiltr";
			this.butStFiltr.Size = new System.Drawing.Size(96, 20);
			this.butStFiltr.TabIndex = 2;
			this.butStFiltr.Text = "...";
			this.butStFiltr.Click += new System.EventHandler(this.butStFiltr_Click);
			// 
			// lblStKm
			// 
			this.lblStKm.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
			this.lblStKm.Location = new System.Drawing.Point(4, 28);
			this.lblStKm.Name = "lblStKm";
			this.lblStKm.Size = new System.Drawing.Size(232, 14);
			// 
			// lblStRub
			// 
			this.lblStRub.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
			this.lblStRub.Location = new System.Drawing.Point(4, 44);
			this.lblStRub.Name = "lblStRub";
			this.lblStRub.Size = new System.Drawing.Size(232, 14);
			// 
			// lblStRubKm
			// 
			this.lblStRubKm.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
			this.lblStRubKm.Location = new System.Drawing.Point(4, 60);
			this.lblStRubKm.Name = "lblStRubKm";
			this.lblStRubKm.Size = new System.Drawing.Size(232, 14);
			// 
			// lblStNum
			// 
			this.lblStNum.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
			this.lblStNum.Location = new System.Drawing.Point(4, 76);
			this.lblStNum.Name = "lblStNum";
			this.lblStNum.Size = new System.Drawing.Size(232, 14);
			// 
			// lblStLKm
			// 
			this.lblStLKm.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
			this.lblStLKm.Location = new System.Drawing.Point(4, 92);
			this.lblStLKm.Name = "lblStLKm";
			this.lblStLKm.Size = new System.Drawing.Size(232, 14);
			// 
			// MainFrm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.tabMain);
			this.Controls.Add(this.lblInfo);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.mainMenu1;
			this.Name = "MainFrm";
			this.Text = "АвтоСервис";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.MainFrm_Closing);
			this.Load += new System.EventHandler(this.MainFrm_Load);
			this.tabMain.ResumeLayout(false);
			this.tabEvents.ResumeLayout(false);
			this.tabRem.ResumeLayout(false);
			this.tabStat.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void MainFrm_Load(object sender, System.EventArgs e)
		{
			// The base is built in a local variable and assigned to objMyBase only after the
			// pickers are set.
			XMLDataBase vBase = new XMLDataBase();
			vBase.Initial();
			// The pickers are set before objMyBase, so their ValueChanged handlers neither store
			// the dates back nor fill the pages; that is done once below.
			setDatePicker(dateEv1, vBase.getEventsData1());
			setDatePicker(dateEv2, vBase.getEventsData2());
			setDatePicker(dateSt1, vBase.getStatData1());
			setDatePicker(dateSt2, vBase.getStatData2());
			objMyBase = vBase;
			// The forecast runs before the pages are filled, and its result goes to the info line.
			calcPrognos();
			butEvFiltr.Text = getFiltrCaption(objMyBase.getEventsFiltr());
			butStFiltr.Text = getFiltrCaption(objMyBase.getStatFiltr());

			fillEvents();
			fillReminders();
			fillStatistic();
		}

		private void MainFrm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// The base is saved on every close of the main window, whether it comes from the menu
			// or from the system.
			objMyBase.SaveBase();
		}

		#region Utilites
		/// <summary>
		/// Makes the forecast of today's odometer and fuel again and shows it.
		/// </summary>
		private void calcPrognos()
		{
			objMyBase.calcPrognosParams(ref miKmDay, ref msnLitrKm);
			// The info line has two lines: the current odometer and fuel, then the forecast km per
			// day and l/100km.
			lblInfo.Text = "Одометр: " + objMyBase.miCurrOdom.ToString() + " км, топливо: "
				+ objMyBase.trimSingleVal(objMyBase.msnCurrFuel) + " л\n"
				+ miKmDay.ToString() + " км/день, " + objMyBase.trimSingleVal(msnLitrKm * 100) + " л/100км";
		}

		private void setDatePicker(DateTimePicker vPicker, string sDate)
		{
			if(sDate.Length > 0)
			{
				// An empty string leaves the picker at its current value.
				vPicker.Value = XmlConvert.ToDateTime(sDate, "yyMMdd");
			}
		}

		/// <summary>
		/// The filter's article name; no filter, or the "a" of the "..." root, shows "...".
		/// </summary>
		private string getFiltrCaption(string sFiltr)
		{
			if(sFiltr.Length > 0 && sFiltr != "a")
			{
				return objMyBase.getCollectItemName(sFiltr);
			}
			return "...";
		}

		/// <summary>
		/// Events of the journal's period, newest first; with a filter only those whose article
		/// is the filter or under it.
		/// </summary>
		private void fillEvents()
		{
			string sFiltr = objMyBase.getEventsFiltr();
			// The XPath compares dates as numbers, so six-digit yyMMdd values sort in date order,
			// and both bounds are inclusive.
			string sPath = "//main/event[number(@date) >= " + objMyBase.getEventsData1()
				+ " and number(@date) <= " + objMyBase.getEventsData2() + "]";

			lvEvents.BeginUpdate();
			lvEvents.Items.Clear();
			foreach(XmlNode xNode in objMyBase.objBase.SelectNodes(sPath))
			{
				string sID = xNode.Attributes["id"].Value.ToString();
				string sArtID = "";
				string sArt = objMyBase.getArt(sID, ref sArtID);
				// Events with a free-text article have an empty article id and are checked by
				// checkParent like any other.
				if(sFiltr.Length > 0 && sFiltr != "a" && !objMyBase.checkParent("art", sArtID, sFiltr))
				{
					continue;
				}

				ListViewItem vItem = new ListViewItem(objMyBase.convertDataVal(objMyBase.getDate(sID), 1));
				vItem.SubItems.Add(objMyBase.getOdom(sID));
				vItem.SubItems.Add(sArt);
				vItem.SubItems.Add(objMyBase.getCostSum(sID));
				// The event id is kept in the Tag, where getSelectedID reads it for edit and
				// delete.
				vItem.Tag = sID;
				lvEvents.Items.Add(vItem);
			}
			lvEvents.EndUpdate();
		}

		/// <summary>
		/// All reminders; overdue ones are red, today's green, those within a week blue.
		/// </summary>
		private void fillReminders()
		{
			lvRem.BeginUpdate();
			lvRem.Items.Clear();
			foreach(XmlNode xNode in objMyBase.objBase.SelectNodes("//reminder/rem"))
			{
				string sID = xNode.Attributes["id"].Value.ToString();
				string sName = "";
				string sDate = "";
				int iOdom = 0;
				byte bCalc = 0;
				int iCoast = 0;
				int iAccum = 0;
				byte bState = 0;
				objMyBase.getRemRec(sID, ref sName, ref sDate, ref iOdom, ref bCalc, ref iCoast, ref iAccum, ref bState);

				ListViewItem vItem = new ListViewItem(sName);
				vItem.SubItems.Add(sDate);
				vItem.SubItems.Add(iOdom.ToString());
				vItem.SubItems.Add(iCoast.ToString());
				vItem.SubItems.Add(iAccum.ToString());
				// Any other state keeps the list's default colour.
				switch(bState)
				{
					case 1:vItem.ForeColor = Color.Red;break;
					case 2:vItem.ForeColor = Color.Green;break;
					case 3:vItem.ForeColor = Color.Blue;break;
				}
				// The reminder id is kept in the Tag, like the event id in the journal.
				vItem.Tag = sID;
				lvRem.Items.Add(vItem);
			}
			lvRem.EndUpdate();
		}

		private void fillStatistic()
		{
			string sFiltr = objMyBase.getStatFiltr();
			int iKM = 0;
			int iRub = 0;
			float snNum = 0;
			float snLKM = 0;
			objMyBase.getStatByPer(objMyBase.getStatData1(), objMyBase.getStatData2(), sFiltr,
				ref iKM, ref iRub, ref snNum, ref snLKM);

			lblStKm.Text = "Пробег: " + iKM.ToString() + " км";
			lblStRub.Text = "Затраты: " + iRub.ToString() + " р";
			lblStRubKm.Text = "";
			// The check avoids dividing by zero; for example, 500 roubles over 250 km gives 2 per
			// km.
			if(iKM > 0)
			{
				lblStRubKm.Text = "На 1 км: " + objMyBase.trimSingleVal((float)iRub / iKM) + " р";
			}
			lblStNum.Text = "";
			// Quantity is shown only when checkArtNum accepts the current filter.
			if(objMyBase.checkArtNum(sFiltr))
			{
				lblStNum.Text = "Количество: " + objMyBase.trimSingleVal(snNum);
			}
			lblStLKm.Text = "";
			// Consumption is shown only when the filter is exactly the fuel article a1, not a
			// parent of it.
			if(sFiltr == "a1")
			{
				lblStLKm.Text = "Расход: " + objMyBase.trimSingleVal(snLKM) + " л/100км";
			}
		}

		/// <summary>
		/// Article filter through the picker; its "..." root returns "a", which means no filter.
		/// </summary>
		private string pickFiltr(string sFiltr)
		{
			CollectFrm vCollFrm = new CollectFrm();
			vCollFrm.objMyBase = objMyBase;
			// The picker is opened in filter mode, starting at the current filter or at the
			// article root "a".
			vCollFrm.msMode = "filtr";
			vCollFrm.sCurItemLabl = "a";
			if(sFiltr.Length > 0)
			{
				vCollFrm.sCurItemLabl = sFiltr;
			}

			vCollFrm.ShowDialog();
			if(!vCollFrm.cancelRez)
			{
				return vCollFrm.sCurItemLabl;
			}
			// Cancel returns the old filter unchanged.
			return sFiltr;
		}

		private void openCollect(string sTypColl)
		{
			CollectFrm vCollFrm = new CollectFrm();
			vCollFrm.objMyBase = objMyBase;
			vCollFrm.sCurItemLabl = sTypColl;
			vCollFrm.ShowDialog();

			// The editor changes the base at once, whatever button closes it.
			butEvFiltr.Text = getFiltrCaption(objMyBase.getEventsFiltr());
			butStFiltr.Text = getFiltrCaption(objMyBase.getStatFiltr());
			fillEvents();
			fillReminders();
			fillStatistic();
		}

		/// <summary>
		/// Event editor for a new event (empty sID) or an existing one.
		/// </summary>
		private void openItem(string sID)
		{
			ItemFrm vItemFrm = new ItemFrm();
			vItemFrm.objMyBase = objMyBase;
			vItemFrm.sCurItemLabl = sID;
			vItemFrm.ShowDialog();
			// After Cancel nothing was written, so no refresh is needed.
			if(!vItemFrm.cancelRez)
			{
				eventsChanged();
			}
		}

		private void openRemItem(string sID)
		{
			RemItemFrm vRemFrm = new RemItemFrm();
			vRemFrm.objMyBase = objMyBase;
			vRemFrm.sCurItemLabl = sID;
			vRemFrm.ShowDialog();
			// When the reminder dialog also touched events, the full refresh runs; otherwise only
			// the reminders list is refilled, and after Cancel nothing is.
			if(vRemFrm.mfRefrEvents)
			{
				eventsChanged();
			}
			else if(!vRemFrm.cancelRez)
			{
				fillReminders();
			}
		}

		/// <summary>
		/// After an event is saved or deleted: the forecast is made again and the pages filled.
		/// </summary>
		private void eventsChanged()
		{
			// Current fuel is cleared first, and calcPrognos then shows whatever the base holds
			// after calcPrognosParams.
			objMyBase.msnCurrFuel = 0;
			calcPrognos();
			fillEvents();
			fillReminders();
			fillStatistic();
		}

		private string getSelectedID(ListView vList)
		{
			if(vList.SelectedItems.Count > 0)
			{
				// Only the first selected row counts; its Tag holds the event or reminder id.
				return vList.SelectedItems[0].Tag.ToString();
			}
			return "";
		}
		#endregion

		private void mnuNew_Click(object sender, System.EventArgs e)
		{
			// On the reminders page this opens a new reminder; on the journal and statistics pages
			// it opens a new event.
			if(tabMain.SelectedTab == tabRem)
			{
				openRemItem("");
			}
			else
			{
				openItem("");
			}
		}

		/// <summary>
		/// This handler also serves ItemActivate of both lists; it chooses by the selected tab, not
		/// by the sender.
		/// </summary>
		private void mnuEdit_Click(object sender, System.EventArgs e)
		{
			string sID;
			if(tabMain.SelectedTab == tabEvents)
			{
				sID = getSelectedID(lvEvents);
				if(sID.Length > 0)
				{
					openItem(sID);
				}
			}
			else if(tabMain.SelectedTab == tabRem)
			{
				sID = getSelectedID(lvRem);
				if(sID.Length > 0)
				{
					openRemItem(sID);
				}
			}
		}

		private void mnuDel_Click(object sender, System.EventArgs e)
		{
			ListView vList = lvEvents;
			if(tabMain.SelectedTab == tabRem)
			{
				vList = lvRem;
			}
			else if(tabMain.SelectedTab != tabEvents)
			{
				// The statistics page has nothing to delete.
				return;
			}
			string sID = getSelectedID(vList);
			if(sID.Length == 0)
			{
				return;
			}
			// No is the default button, so a stray confirm does not delete.
			if(MessageBox.Show("'" + vList.SelectedItems[0].Text + "'", "Удаляем?",
				MessageBoxButtons.YesNo, MessageBoxIcon.Question,
				MessageBoxDefaultButton.Button2) != DialogResult.Yes)
			{
				return;
			}

			if(vList == lvRem)
			{
				objMyBase.delRemItem(sID);
				fillReminders();
			}
			else
			{
				objMyBase.deleteRec(sID);
				eventsChanged();
			}
		}

		/// <summary>
		/// Setting the pickers fires ValueChanged, which stores the dates and refills the page; on
		/// the reminders page nothing happens.
		/// </summary>
		private void mnuCurMonth_Click(object sender, System.EventArgs e)
		{
			if(tabMain.SelectedTab == tabEvents)
			{
				setDatePicker(dateEv1, objMyBase.getFirstDayInCurMonth());
				setDatePicker(dateEv2, objMyBase.getLastDayInCurMonth());
			}
			else if(tabMain.SelectedTab == tabStat)
			{
				setDatePicker(dateSt1, objMyBase.getFirstDayInCurMonth());
				setDatePicker(dateSt2, objMyBase.getLastDayInCurMonth());
			}
		}

		private void mnuArticles_Click(object sender, System.EventArgs e)
		{
			openCollect("a");
		}

		private void mnuPlaces_Click(object sender, System.EventArgs e)
		{
			openCollect("pl");
		}

		private void mnuProducers_Click(object sender, System.EventArgs e)
		{
			openCollect("pr");
		}

		private void mnuSettings_Click(object sender, System.EventArgs e)
		{
			SettingsFrm vSetFrm = new SettingsFrm();
			vSetFrm.objMyBase = objMyBase;
			vSetFrm.ShowDialog();
			if(!vSetFrm.cancelRez)
			{
				fillStatistic();
			}
		}

		private void mnuExit_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void dateEv_ValueChanged(object sender, System.EventArgs e)
		{
			// The check skips the stores and fills while Load sets the pickers.
			if(objMyBase == null)
			{
				return;
			}
			// Both dates are written even when only one changed, and nothing checks that the start
			// date is before the end date.
			objMyBase.setEventsData1(dateEv1.Value.ToString("yyMMdd"));
			objMyBase.setEventsData2(dateEv2.Value.ToString("yyMMdd"));
			fillEvents();
		}

		private void dateSt_ValueChanged(object sender, System.EventArgs e)
		{
			if(objMyBase == null)
			{
				return;
			}
			objMyBase.setStatData1(dateSt1.Value.ToString("yyMMdd"));
			objMyBase.setStatData2(dateSt2.Value.ToString("yyMMdd"));
			fillStatistic();
		}

		private void butEvFiltr_Click(object sender, System.EventArgs e)
		{
			// The picker may return "a"; it is stored as is, and getFiltrCaption and fillEvents
			// treat it as no filter.
			objMyBase.setEventsFiltr(pickFiltr(objMyBase.getEventsFiltr()));
			butEvFiltr.Text = getFiltrCaption(objMyBase.getEventsFiltr());
			fillEvents();
		}

		private void butStFiltr_Click(object sender, System.EventArgs e)
		{
			// Same flow as the journal filter, applied to the statistics filter and page.
			objMyBase.setStatFiltr(pickFiltr(objMyBase.getStatFiltr()));
			butStFiltr.Text = getFiltrCaption(objMyBase.getStatFiltr());
			fillStatistic();
		}
	}
}
