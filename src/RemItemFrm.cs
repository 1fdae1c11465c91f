/*
 * Edits one reminder record kept in objMyBase, found by the label in sCurItemLabl; an empty label
 * means a new record. On load, InitControls fills the controls from the stored record or from
 * defaults. A reminder fires either on a date or on an odometer reading, chosen by the two radio
 * buttons, and editing one value recomputes the other through calcCurOdom or calcCurDate. Number
 * boxes are checked when they lose focus after typing, and all of them again on closing. Unless
 * cancelRez is set, closing writes the record back with setRemRec, and a failed check keeps the
 * form open.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;




namespace AvtoService
{
	/// <summary>
	/// Напомнить
	/// </summary>

	public class RemItemFrm : System.Windows.Forms.Form
	{
        /// <summary>
        /// Must be assigned before the form loads, because InitControls reads mfOutlookDLL and the
        /// stored record from it.
        /// </summary>
        public XMLDataBase objMyBase;
        /// <summary>
        /// Set to true once the item dialog from the input menu has been shown, whether or not
        /// anything there changed.
        /// </summary>
        public bool mfRefrEvents;
        /// <summary>
        /// Set by the cancel menu; when true, the Closing handler skips validation and saving.
        /// </summary>
        public bool cancelRez;
        /// <summary>
        /// Stops a second warning box from opening while one is already up, since the box takes
        /// focus and can raise another LostFocus on a number box.
        /// </summary>
        private bool mbDlgShow;
        /// <summary>
        /// Name of the number box the user last typed in (set on KeyUp); LostFocus normalises only
        /// that box, so merely tabbing through a box never triggers a warning.
        /// </summary>
        private string msActiveCtrl = "";

        /// <summary>
        /// Label of the record being edited; after saving it holds the label returned by setRemRec,
        /// so a new record gets its assigned label.
        /// </summary>
        public string sCurItemLabl = "";

		#region Designer

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.TextBox txtName;
		private System.Windows.Forms.TextBox txtKMrem;
		private System.Windows.Forms.ComboBox cmbRepPeriod;
		private System.Windows.Forms.DateTimePicker dateRem;
		private System.Windows.Forms.Button butArt;
		private System.Windows.Forms.TextBox txtComment;
		private System.Windows.Forms.RadioButton radioDate;
		private System.Windows.Forms.RadioButton radioKM;
		private System.Windows.Forms.TextBox txtCost;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txtRepNum;
		private System.Windows.Forms.MenuItem mnuCancel;
		private System.Windows.Forms.MenuItem mnuInput;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.CheckBox chkCalendar;
		#endregion

		public RemItemFrm()
		{
			InitializeComponent();

			// Any OS string without " CE " gets a shorter form and no calendar option.
			if(Environment.OSVersion.ToString().IndexOf(" CE ")<0)
			{
				this.Height = 190;
				chkCalendar.Visible = false;			
			}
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RemItemFrm));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.mnuCancel = new System.Windows.Forms.MenuItem();
            this.mnuInput = new System.Windows.Forms.MenuItem();
            this.txtName = new System.Windows.Forms.TextBox();
            this.txtKMrem = new System.Windows.Forms.TextBox();
            this.cmbRepPeriod = new System.Windows.Forms.ComboBox();
            this.dateRem = new System.Windows.Forms.DateTimePicker();
            this.butArt = new System.Windows.Forms.Button();
            this.txtComment = new System.Windows.Forms.TextBox();
            this.radioDate = new System.Windows.Forms.RadioButton();
            this.radioKM = new System.Windows.Forms.RadioButton();
            this.txtCost = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.txtRepNum = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.chkCalendar = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.mnuCancel);
            this.mainMenu1.MenuItems.Add(this.mnuInput);
            // 
            // mnuCancel
            // 
            this.mnuCancel.Text = "Отмена";
            this.mnuCancel.Click += new System.EventHandler(this.mnuCancel_Click);
            // 
            // mnuInput
            // 
            this.mnuInput.Text = "Ввести";
            this.mnuInput.Click += new System.EventHandler(this.mnuInput_Click);
            // 
            // txtName
            // 
            this.txtName.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.txtName.Location = new System.Drawing.Point(43, 1);
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(177, 18);
            this.txtName.TabIndex = 0;
            this.txtName.LostFocus += new System.EventHandler(this.txtName_LostFocus);
            // 
            // txtKMrem
            // 
            this.txtKMrem.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.txtKMrem.Location = new System.Drawing.Point(171, 94);
            this.txtKMrem.Name = "txtKMrem";
            this.txtKMrem.Size = new System.Drawing.Size(55, 18);
            this.txtKMrem.TabIndex = 4;
            this.txtKMrem.LostFocus += new System.EventHandler(this.txtKMrem_LostFocus);
            this.txtKMrem.KeyUp += new System.Windows.Forms.KeyEventHandler(this.txtKMrem_KeyUp);
            // 
            // cmbRepPeriod
            // 
            this.cmbRepPeriod.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.cmbRepPeriod.Items.Add("день");
            this.cmbRepPeriod.Items.Add("неделю");
            this.cmbRepPeriod.Items.Add("месяц");
            this.cmbRepPeriod.Items.Add("год");
            this.cmbRepPeriod.Items.Add("КМ");
            this.cmbRepPeriod.Location = new System.Drawing.Point(128, 114);
            this.cmbRepPeriod.Name = "cmbRepPeriod";
            this.cmbRepPeriod.Size = new System.Drawing.Size(98, 19);
            this.cmbRepPeriod.TabIndex = 6;
            this.cmbRepPeriod.SelectedValueChanged += new System.EventHandler(this.cmbRepPeriod_SelectedValueChanged);
            // 
            // dateRem
            // 
            this.dateRem.CalendarFont = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.dateRem.CustomFormat = "dd.MM.yy";
            this.dateRem.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.dateRem.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dateRem.Location = new System.Drawing.Point(61, 94);
            this.dateRem.Name = "dateRem";
            this.dateRem.Size = new System.Drawing.Size(60, 19);
            this.dateRem.TabIndex = 3;
            this.dateRem.TabStop = false;
            this.dateRem.ValueChanged += new System.EventHandler(this.dateRem_ValueChanged);
            this.dateRem.GotFocus += new System.EventHandler(this.dateRem_GotFocus);
            // 
            // butArt
            // 
            this.butArt.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.butArt.Location = new System.Drawing.Point(221, 1);
            this.butArt.Name = "butArt";
            this.butArt.Size = new System.Drawing.Size(18, 18);
            this.butArt.TabIndex = 6;
            this.butArt.TabStop = false;
            this.butArt.Text = "...";
            this.butArt.Click += new System.EventHandler(this.butArt_Click);
            // 
            // txtComment
            // 
            this.txtComment.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.txtComment.Location = new System.Drawing.Point(43, 41);
            this.txtComment.Multiline = true;
            this.txtComment.Name = "txtComment";
            this.txtComment.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtComment.Size = new System.Drawing.Size(196, 51);
            this.txtComment.TabIndex = 2;
            // 
            // radioDate
            // 
            this.radioDate.Location = new System.Drawing.Point(43, 95);
            this.radioDate.Name = "radioDate";
            this.radioDate.Size = new System.Drawing.Size(17, 17);
            this.radioDate.TabIndex = 8;
            this.radioDate.TabStop = false;
            this.radioDate.CheckedChanged += new System.EventHandler(this.radioDate_CheckedChanged);
            // 
            // radioKM
            // 
            this.radioKM.Location = new System.Drawing.Point(153, 95);
            this.radioKM.Name = "radioKM";
            this.radioKM.Size = new System.Drawing.Size(15, 15);
            this.radioKM.TabIndex = 9;
            // 
            // txtCost
            // 
            this.txtCost.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.txtCost.Location = new System.Drawing.Point(43, 21);
            this.txtCost.Name = "txtCost";
            this.txtCost.Size = new System.Drawing.Size(49, 18);
            this.txtCost.TabIndex = 1;
            this.txtCost.LostFocus += new System.EventHandler(this.txtCost_LostFocus);
            this.txtCost.KeyUp += new System.Windows.Forms.KeyEventHandler(this.txtCost_KeyUp);
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.label1.Location = new System.Drawing.Point(2, 118);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(65, 13);
            this.label1.Text = "Повторять:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // txtRepNum
            // 
            this.txtRepNum.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.txtRepNum.Location = new System.Drawing.Point(69, 115);
            this.txtRepNum.Name = "txtRepNum";
            this.txtRepNum.Size = new System.Drawing.Size(52, 18);
            this.txtRepNum.TabIndex = 5;
            this.txtRepNum.LostFocus += new System.EventHandler(this.txtRepNum_LostFocus);
            this.txtRepNum.KeyUp += new System.Windows.Forms.KeyEventHandler(this.txtRepNum_KeyUp);
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Bold);
            this.label2.Location = new System.Drawing.Point(0, 4);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(43, 11);
            this.label2.Text = "Статья:";
            this.label2.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label3
            // 
            this.label3.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.label3.Location = new System.Drawing.Point(0, 24);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(43, 11);
            this.label3.Text = "Цена:";
            this.label3.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label4
            // 
            this.label4.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.label4.Location = new System.Drawing.Point(-1, 45);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(44, 11);
            this.label4.Text = "коммент:";
            this.label4.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label5
            // 
            this.label5.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.label5.Location = new System.Drawing.Point(8, 97);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(33, 11);
            this.label5.Text = "Дата:";
            this.label5.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label6
            // 
            this.label6.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.label6.Location = new System.Drawing.Point(128, 97);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(23, 11);
            this.label6.Text = "Км:";
            this.label6.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // chkCalendar
            // 
            this.chkCalendar.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.chkCalendar.Location = new System.Drawing.Point(153, 23);
            this.chkCalendar.Name = "chkCalendar";
            this.chkCalendar.Size = new System.Drawing.Size(84, 15);
            this.chkCalendar.TabIndex = 10;
            this.chkCalendar.Text = "в Календарь";
            // 
            // RemItemFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.chkCalendar);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.txtCost);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtRepNum);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.radioKM);
            this.Controls.Add(this.radioDate);
            this.Controls.Add(this.txtComment);
            this.Controls.Add(this.butArt);
            this.Controls.Add(this.dateRem);
            this.Controls.Add(this.cmbRepPeriod);
            this.Controls.Add(this.txtKMrem);
            this.Controls.Add(this.txtName);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Menu = this.mainMenu1;
            this.Name = "RemItemFrm";
            this.Text = "Напомнить";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.RemItemFrm_Closing);
            this.Load += new System.EventHandler(this.RemItemFrm_Load);
            this.ResumeLayout(false);

		}
		#endregion

		private void RemItemFrm_Load(object sender, System.EventArgs e)
		{
			InitControls();
		}

		/// <summary>
		/// Runs on every close, including the one started by the cancel menu, which is why
		/// cancelRez is checked first.
		/// </summary>
		private void RemItemFrm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if(!cancelRez)
			{
				if(validateNumFields())
				{
					string vArtikulID = "";
					string vArtikulName = txtName.Text;
					// A linked article ID is kept only if the stored name for that ID still equals
					// the typed name; otherwise the record is saved with the typed name and no ID.
					if(butArt.Tag!=null)
					{
						vArtikulID	 = butArt.Tag.ToString();

						//перестраховка на случай, если наименование было изменено, а артикул сохранен
						vArtikulName = objMyBase.getCollectItemName(vArtikulID);
						if(vArtikulName !=txtName.Text)
						{
							vArtikulName = txtName.Text;
							vArtikulID	 = "";
						}
					}

					string vRemEventDate = "";
					int vRemEventOdom = 0;
					// The odometer value is stored only in km mode and stays 0 in date mode.
					if(radioKM.Checked && txtKMrem.Text.Length>0)
					{
						vRemEventOdom =  Convert.ToInt32(txtKMrem.Text);
					}
						// The date is stored in both modes; in km mode dateRem already holds the
						// date computed from the odometer.
						vRemEventDate = dateRem.Value.ToString("yyMMdd");
				
					float vCost=0;
					if(txtCost.Text.Length > 0)
					{
						// Commas become dots before parsing with objMyBase.nf, so "12,5" is stored
						// as 12.5.
						vCost = Single.Parse(txtCost.Text.Replace(",","."), objMyBase.nf);
					}

					int vRepNum=0;
					if(txtRepNum.Text.Length > 0)
					{
						vRepNum = Convert.ToInt32(txtRepNum.Text);
					}

					// Maps the visible period label to a stored code; the no-repeat label matches
					// no case and leaves the code empty.
					string vRepPeriod="";
					if(cmbRepPeriod.Text.Length > 0)
					{
						switch(cmbRepPeriod.Text)
						{
							case "КМ":vRepPeriod="km";break;
							case "день":vRepPeriod="day";break;
							case "неделя":vRepPeriod="week";break;
							case "месяц":vRepPeriod="month";break;
							case "год":vRepPeriod="year";break;
						}
					}


					sCurItemLabl = objMyBase.setRemRec(sCurItemLabl, vArtikulName, vArtikulID, 
						vRemEventDate, vRemEventOdom, vCost, txtComment.Text, vRepNum, vRepPeriod, chkCalendar.Checked);

				}
				else
				{
					// Cancelling the close keeps the dialog open; validateNumFields has already
					// warned and moved focus to the bad box.
					e.Cancel=true;
				}

			}

		}

		/// <summary>
		/// Fires both when radioDate becomes checked and when it becomes unchecked, so the period
		/// list is rebuilt for whichever mode is now active.
		/// </summary>
		private void radioDate_CheckedChanged(object sender, System.EventArgs e)
		{
			cmbRepPeriod.Items.Clear();
            cmbRepPeriod.Items.Add("не повторять");
			if(radioDate.Checked)
			{
				dateRem.Enabled =true;
				txtKMrem.Enabled=false;
				cmbRepPeriod.Items.Add("день");
				cmbRepPeriod.Items.Add("неделя");
				cmbRepPeriod.Items.Add("месяц");
				cmbRepPeriod.Items.Add("год");
			}
			else
			{
				dateRem.Enabled =false;
				txtKMrem.Enabled=true;
				cmbRepPeriod.Items.Add("КМ");
			}

            // Resets the period, so a period from the other mode cannot remain selected.
            cmbRepPeriod.Text = "не повторять";


		}

		private void dateRem_GotFocus(object sender, System.EventArgs e)
		{
			//пересчитываем пробeг
			calcOdom();
		}

		/// <summary>
		/// Only user edits recompute the odometer; when code sets Value while the picker is
		/// unfocused (as txtKMrem_LostFocus and the km step in calcNextPeriod do), the typed km
		/// value is left alone.
		/// </summary>
		private void dateRem_ValueChanged(object sender, System.EventArgs e)
		{
			if(dateRem.Focused)
			calcOdom();
		}

		/// <summary>
		/// Opens the article picker with the current article ID, or "a" when none is linked. On
		/// return, "a" unlinks the article; any other value becomes the linked ID and fills the
		/// name and default cost.
		/// </summary>
		private void butArt_Click(object sender, System.EventArgs e)
		{
			CollectFrm vCollFrm = new CollectFrm();
			vCollFrm.objMyBase = objMyBase;

			if(butArt.Tag!=null)
			{
				// если "назначить", то возвращается ID артикула
				vCollFrm.sCurItemLabl = butArt.Tag.ToString();
			}
			else
			{
				vCollFrm.sCurItemLabl = "a";
			}

			vCollFrm.FormBorderStyle = FormBorderStyle.FixedToolWindow;
			vCollFrm.ShowDialog();
			if(!vCollFrm.cancelRez)
			{
				if(vCollFrm.sCurItemLabl == "a")
				{
					butArt.Tag=null;
                }
				else
				{
					butArt.Tag=vCollFrm.sCurItemLabl;
					txtName.Text = objMyBase.getCollectItemName(vCollFrm.sCurItemLabl);
					txtCost.Text = objMyBase.getDefCostVal(vCollFrm.sCurItemLabl);
					txtName.Focus();
					txtName.SelectAll();
				}

				butArtCaption(); 
			}
			vCollFrm.Dispose();
		}

		private void mnuCancel_Click(object sender, System.EventArgs e)
		{
			cancelRez = true;
			this.Close();
		}



		/// <summary>
		/// Opens the article item dialog with the current name, linked ID, comment and cost.
		/// Afterwards, if a repeat count is set, the user may move the date or km forward by one
		/// period.
		/// </summary>
		private void mnuInput_Click(object sender, System.EventArgs e)
		{
			ItemFrm vArtFrm = new ItemFrm();
			vArtFrm.objMyBase = objMyBase;

			// сами данные
			vArtFrm.msArtName = txtName.Text;
			if(butArt.Tag!=null)
			{
				// если "назначить", то запрашиваемые данные
				vArtFrm.msArtID = butArt.Tag.ToString();
			}
			vArtFrm.msComment = txtComment.Text;
			vArtFrm.msCost = txtCost.Text;

			vArtFrm.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            vArtFrm.ShowDialog();
			vArtFrm.Dispose();

			if(txtRepNum.Text.Length > 0)
			{
				if(MessageBox.Show("Пересчитать Период?", "Обновление", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
				{
					calcNextPeriod();
				}
			}
			mfRefrEvents = true;
		}

		/// <summary>
		/// The no-repeat choice clears and disables the count; any other period enables it and puts
		/// 1 in an empty box.
		/// </summary>
		private void cmbRepPeriod_SelectedValueChanged(object sender, System.EventArgs e)
		{
			if(cmbRepPeriod.Text == "не повторять")
			{
				txtRepNum.Text = "";
				txtRepNum.Enabled = false;
			}
			else
			{
				txtRepNum.Enabled = true;
				if(txtRepNum.Text.Length == 0)
				{
					txtRepNum.Text = "1";
				}
			}
        }

		/// <summary>
		/// Rechecks whether the edited name still matches the linked article.
		/// </summary>
		private void txtName_LostFocus(object sender, System.EventArgs e)
		{
			butArtCaption();
		}

		private void txtCost_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			msActiveCtrl = "txtCost";
		}
		/// <summary>
		/// Only normalises when the user typed here, as recorded by the KeyUp handler.
		/// </summary>
		private void txtCost_LostFocus(object sender, System.EventArgs e)
		{
			if(msActiveCtrl == "txtCost")
			{
				normaliseNumSeparator();								
				msActiveCtrl="";
			}
		}


		private void txtKMrem_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			msActiveCtrl = "txtKMrem";
		}
		/// <summary>
		/// After normalising, the typed odometer value is turned into a date through calcCurDate;
		/// an empty result leaves dateRem unchanged.
		/// </summary>
		private void txtKMrem_LostFocus(object sender, System.EventArgs e)
		{
			if(msActiveCtrl == "txtKMrem")
			{
				normaliseNumSeparator();
				//определяем дату

				string vCurrDate = "";
				if(txtKMrem.Text.Length > 0)
				{
					vCurrDate = objMyBase.calcCurDate(txtKMrem.Text);
				}

				if(vCurrDate.Length > 0)
				{
					dateRem.Value =  Convert.ToDateTime(vCurrDate) ;
				}

				msActiveCtrl="";
			}
		}

		private void txtRepNum_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			msActiveCtrl = "txtRepNum";
		}
		private void txtRepNum_LostFocus(object sender, System.EventArgs e)
		{
			if(msActiveCtrl == "txtRepNum")
			{
				normaliseNumSeparator();								
				msActiveCtrl="";
			}
		}
		
		/// <summary>
		/// Sets up the controls for an existing or a new record, then focuses the name and updates
		/// the article button.
		/// </summary>
		private void InitControls()
		{
			chkCalendar.Enabled = objMyBase.mfOutlookDLL;			
			if(sCurItemLabl.Length>0)
			{
				initOldItem();
			}
			else
			{
				initNewItem();
			}

			txtName.SelectAll();
			txtName.Focus();	
			butArtCaption();
		}
		private void initOldItem()
		{
			#region assigning 
			//получаем запись
			string vRemEventDate ="";
			string vArtikulID="";
			string vArtikulName="";
			int vRemEventOdom=0;
			string vRepPeriod="";
			string vComment="";
			int vRepNum=0;
			float vCost=0;
			bool vChkCalendar=false;
			// Fills the local variables by reference from the stored record; fields stay at their
			// empty or zero defaults when the record lacks them.
			objMyBase.getRemRecI(sCurItemLabl, ref vArtikulName, ref vArtikulID,  
					ref vRemEventDate, ref vRemEventOdom, ref vCost, ref vComment, ref vRepNum, ref vRepPeriod, ref vChkCalendar);	
			if(vArtikulName.Length>0)
			{
				txtName.Text = vArtikulName;
			}
			if(vArtikulID.Length>0)
			{
				butArt.Tag = vArtikulID;
			}
			if(vCost>0)
			{
				txtCost.Text = objMyBase.trimSingleVal(vCost);
			}

			// A stored date means a date-triggered reminder; otherwise the record is treated as
			// km-triggered.
			if(vRemEventDate.Length>0)
			{
				//сработать по ДАТЕ
				radioDate.Checked = true;
				dateRem.Value = XmlConvert.ToDateTime(vRemEventDate, "yyMMdd");
				
				// Turns stored period codes back into the visible labels; an empty or unknown code
				// shows as no repeat.
				switch(vRepPeriod)
				{
					case "day" :vRepPeriod="день";break;
					case "week":vRepPeriod="неделя";break;
					case "month":vRepPeriod="месяц";break;
					case "year":vRepPeriod="год";break;
					default:vRepPeriod="не повторять";break;
				}
				cmbRepPeriod.Text = vRepPeriod;

				//определяем одометр
                vRemEventOdom = objMyBase.calcCurOdom(dateRem.Value.ToString());
				txtKMrem.Text = vRemEventOdom.ToString();
				txtKMrem.Enabled = false;
			}
			else
			{
				//иначе - сработать по КМ
				radioKM.Checked = true;
				if(vRemEventOdom>0)
				{
					txtKMrem.Text = vRemEventOdom.ToString();
				}

				
				// radioDate starts unchecked and checking radioKM does not change it, so
				// radioDate's handler never runs here and the km period list must be built by
				// hand.
				cmbRepPeriod.Items.Clear();
				cmbRepPeriod.Items.Add("не повторять");
				cmbRepPeriod.Items.Add("КМ");
				// In km mode any stored period code is shown as the km period.
				if(vRepPeriod.Length > 0)
				{
					cmbRepPeriod.Text = "КМ";
				}
				else
				{
					cmbRepPeriod.Text = "не повторять";
				}
				//определяем дату
				dateRem.Value = Convert.ToDateTime(objMyBase.calcCurDate(vRemEventOdom.ToString()));
				dateRem.Enabled = false;
			}

			if(vRepNum > 0)
			{
				txtRepNum.Text = vRepNum.ToString();
			}
			if(vComment.Length>0)
			{
				txtComment.Text = vComment;
			}

			chkCalendar.Checked = vChkCalendar;
			#endregion	
		}

		/// <summary>
		/// New records default to date mode, with the km box showing the current odometer reading.
		/// </summary>
		private void initNewItem()
		{
			//установка начальных значений
			//по умолчанию - сработать по ДАТЕ и не сработано ПО КМ
			radioDate.Checked = true;
			txtKMrem.Text = objMyBase.miCurrOdom.ToString();

		}

		/// <summary>
		/// Shows "+" while the linked article's stored name equals the typed name. If the name has
		/// been edited away, the link is dropped and the button shows "..." again.
		/// </summary>
		private void butArtCaption()
		{
			if(butArt.Tag!=null)
			{
				// если "назначить", то запрашиваемые данные
				string vArtikulName = objMyBase.getCollectItemName(butArt.Tag.ToString());
				if(txtName.Text == vArtikulName)
				{
					butArt.Text = "+";				
				}
				else
				{
					// на всякий случая обнулим ответственное поле
					
					butArt.Text = "...";
					butArt.Tag= null;
				}
			}
			else
			{
				butArt.Text = "...";
			}
		}


		/// <summary>
		/// Checks the box named by msActiveCtrl. The cost must parse as a float; km and repeat
		/// count must parse as integers, so "12,5" becomes "12.5" and fails there. A good value is
		/// rewritten through trimSingleVal; a bad one brings a warning, refocus with the text
		/// selected, and false.
		/// </summary>
		private bool normaliseNumSeparator()
		{
			string vTemp;
			Single vNumber;
			int vInputNum;

			switch(msActiveCtrl)
			{
				 case "txtCost":
					 vTemp = txtCost.Text.Replace(",",".");
					 if(vTemp.Length > 0)
					 {
						 try
						 {
							 vNumber = Single.Parse(vTemp, objMyBase.nf);
							 txtCost.Text = objMyBase.trimSingleVal(vNumber);
						 }
						 catch
						 {
							 if (!mbDlgShow)
							{
								 mbDlgShow = true;
								 MessageBox.Show("Допустим только номер!!!", "Цена", 
									 MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
								 mbDlgShow = false;
							}
							//ставим фокус обратно на txtCost
							txtCost.Focus();
							txtCost.SelectAll();
							
							return false;
							}
					 }
					break;
				 case "txtKMrem":
					 vTemp = txtKMrem.Text.Replace(",",".");
					 if(vTemp.Length > 0)
					 {
						 try
						 {
							 vInputNum = Int32.Parse(vTemp, objMyBase.nf);
							 txtKMrem.Text = objMyBase.trimSingleVal(vInputNum);
						 }
						 catch
						 {
							if (!mbDlgShow)
							{
								mbDlgShow = true;
								MessageBox.Show("Допустим только целый номер!!!", "Км", 																	
									MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
								mbDlgShow = false;
							}
							//ставим фокус обратно на txtKMrem
							txtKMrem.Focus();
							txtKMrem.SelectAll();

							return false;
						}
					 }
				 break;
				 case "txtRepNum":
					 vTemp = txtRepNum.Text.Replace(",",".");
					 if(vTemp.Length > 0)
					 {
						 try
						 {
							 vInputNum = Int32.Parse(vTemp, objMyBase.nf);
							 txtRepNum.Text = objMyBase.trimSingleVal(vInputNum);
						 }
						 catch
						 {
							if (!mbDlgShow)
							{
								mbDlgShow = true;
								MessageBox.Show("Допустим только целый номер!!!", "Повторять",																			
									MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
								mbDlgShow = false;
							}
							//ставим фокус обратно на txtRepNum
							txtRepNum.Focus();
							txtRepNum.SelectAll();

							return false;
						}
					 }
					 break;
			 }


			return true;
		}

		/// <summary>
		/// Runs the same checks as normaliseNumSeparator on all three boxes in the order cost, km,
		/// repeat count, stopping at the first bad one. Empty boxes pass.
		/// </summary>
		private bool validateNumFields()
		{
			string vTemp;
			Single vNumber;
			int vInputNum;

			vTemp = txtCost.Text.Replace(",",".");
			if(vTemp.Length > 0)
			{
				try
				{
					vNumber = Single.Parse(vTemp, objMyBase.nf);
					txtCost.Text = objMyBase.trimSingleVal(vNumber);
				}
				catch
				{
					if (!mbDlgShow)
					{
						mbDlgShow = true;
						MessageBox.Show("Допустим только номер!!!", "Цена",
							MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
						mbDlgShow = false;
					}
					//ставим фокус обратно на txtCost
					txtCost.Focus();
					txtCost.SelectAll();
				
					return false;
				}
			}

			vTemp = txtKMrem.Text.Replace(",",".");
			if(vTemp.Length > 0)
			{
				try
				{
					vInputNum = Int32.Parse(vTemp, objMyBase.nf);
					txtKMrem.Text = objMyBase.trimSingleVal(vInputNum);
				}
				catch
				{
					if (!mbDlgShow)
					{
						mbDlgShow = true;
						MessageBox.Show("Допустим только целый номер!!!", "Км",																	
							MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
						mbDlgShow = false;
					}
					//ставим фокус обратно на txtKMrem
					txtKMrem.Focus();
					txtKMrem.SelectAll();

					return false;
				}
			}

			vTemp = txtRepNum.Text.Replace(",",".");
			if(vTemp.Length > 0)
			{
				try
				{
					vInputNum = Int32.Parse(vTemp, objMyBase.nf);
					txtRepNum.Text = objMyBase.trimSingleVal(vInputNum);
				}
				catch
				{
					if (!mbDlgShow)
					{
						mbDlgShow = true;
						MessageBox.Show("Допустим только целый номер!!!", "Повторять",																			
							MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
						mbDlgShow = false;
					}
					//ставим фокус обратно на txtRepNum
					txtRepNum.Focus();
					txtRepNum.SelectAll();

					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Replaces the km box with the odometer estimated for the picked date.
		/// </summary>
		private void calcOdom()
		{
			int vCurOdom = objMyBase.calcCurOdom(dateRem.Value.ToString());
			txtKMrem.Text = vCurOdom.ToString();
		}


		/// <summary>
		/// Moves the trigger forward by one repeat step for the selected period, following the
		/// examples below; a count of 0 or less does nothing.
		/// </summary>
		private void calcNextPeriod()
		{
			int vDelta;
			DateTime vCurrDate;

			// Callers run this only when the box is non-empty.
			int vRepNum = Convert.ToInt32(txtRepNum.Text);
			if(vRepNum > 0)
			{
				switch(cmbRepPeriod.Text)
				{
					case "КМ":
					
							// The count is added to the odometer, for example 15000 + 5000 gives
							// 20000, and the date is then recomputed from it.
							vDelta = Convert.ToInt32(txtKMrem.Text);
							vDelta = vDelta + vRepNum;
				
							txtKMrem.Text = vDelta.ToString();
							txtKMrem.SelectAll();
							txtKMrem.Focus();

							//пересчитываем дату
							dateRem.Value =  Convert.ToDateTime(objMyBase.calcCurDate(txtKMrem.Text)) ;
							
						 break;

					case "день":
						vCurrDate = dateRem.Value;
						dateRem.Value = vCurrDate.AddDays(vRepNum);
						dateRem.Focus();

						break;

					case "неделя":
                        // Weeks are turned into days, for example a count of 2 adds 14 days.
                        vRepNum = vRepNum*7;

						vCurrDate = dateRem.Value;
						dateRem.Value = vCurrDate.AddDays(vRepNum);
						dateRem.Focus();

						break;

					case "месяц":
						vCurrDate = dateRem.Value;
						// AddMonths clamps to the month's last day, so 31 January plus 1 month
						// gives the end of February.
						dateRem.Value = vCurrDate.AddMonths(vRepNum);
						dateRem.Focus();

						break;

					case "год":
						vCurrDate = dateRem.Value;
						dateRem.Value = vCurrDate.AddYears(vRepNum);
						dateRem.Focus();

						break;
				}
			}
		}
	}
}
