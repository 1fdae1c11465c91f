/*
 * Edits one journal event, an expense or a refuelling, in the shared XMLDataBase. The caller sets
 * objMyBase and sCurItemLabl and shows the form as a dialog. On load, the controls are filled
 * either from the stored record or from the preset ms* values. While the form is open, the
 * article, producer and place links live in the Tag of their buttons, and butArtCaption keeps the
 * article link in step with the typed name. On closing, the number fields are validated, a record
 * is created if needed, every field is written, and the base's current odometer is raised; the
 * Cancel menu item skips all of this.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;

namespace AvtoService
{
	/// <summary>
	/// Событие: расход или заправка
	/// </summary>
	public class ItemFrm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Must be set by the caller before the form is shown; load and close both use it.
		/// </summary>
		public XMLDataBase objMyBase;
		/// <summary>
		/// True when the user chose Cancel; the closing handler then saves nothing.
		/// </summary>
		public bool cancelRez;
		/// <summary>
		/// Empty opens a new event; otherwise the id of the event to edit, and after a save the id
		/// of the event saved.
		/// </summary>
		public string sCurItemLabl = "";

		// Начальные значения нового события
		public string msArtName = "";
		public string msArtID = "";
		public string msComment = "";
		public string msCost = "";

		/// <summary>
		/// Guards against a second warning box opening while one is already shown.
		/// </summary>
		private bool mbDlgShow;

		#region Designer

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem mnuCancel;
		private System.Windows.Forms.MenuItem mnuKeys;
		private System.Windows.Forms.DateTimePicker dateItem;
		private System.Windows.Forms.TextBox txtKM;
		private System.Windows.Forms.TextBox txtName;
		private System.Windows.Forms.Button butArt;
		private System.Windows.Forms.TextBox txtCost;
		private System.Windows.Forms.TextBox txtNum;
		private System.Windows.Forms.TextBox txtRest;
		private System.Windows.Forms.Button butProducer;
		private System.Windows.Forms.Button butPlace;
		private System.Windows.Forms.TextBox txtComment;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label label9;
		#endregion

		public ItemFrm()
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ItemFrm));
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.mnuCancel = new System.Windows.Forms.MenuItem();
			this.mnuKeys = new System.Windows.Forms.MenuItem();
			this.dateItem = new System.Windows.Forms.DateTimePicker();
			this.txtKM = new System.Windows.Forms.TextBox();
			this.txtName = new System.Windows.Forms.TextBox();
			this.butArt = new System.Windows.Forms.Button();
			this.txtCost = new System.Windows.Forms.TextBox();
			this.txtNum = new System.Windows.Forms.TextBox();
			this.txtRest = new System.Windows.Forms.TextBox();
			this.butProducer = new System.Windows.Forms.Button();
			this.butPlace = new System.Windows.Forms.Button();
			this.txtComment = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.label8 = new System.Windows.Forms.Label();
			this.label9 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.mnuCancel);
			this.mainMenu1.MenuItems.Add(this.mnuKeys);
			// 
			// mnuCancel
			// 
			this.mnuCancel.Text = "Отмена";
			this.mnuCancel.Click += new System.EventHandler(this.mnuCancel_Click);
			// 
			// mnuKeys
			// 
			this.mnuKeys.Text = "Кнопки";
			this.mnuKeys.Click += new System.EventHandler(this.mnuKeys_Click);
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
			this.label1.Location = new System.Drawing.Point(0, 2);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(43, 14);
			this.label1.Text = "Дата:";
			this.label1.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// dateItem
			// 
			this.dateItem.CalendarFont = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
			this.dateItem.CustomFormat = "dd.MM.yy";
			this.dateItem.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
			this.dateItem.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.dateItem.Location = new System.Drawing.Point(43, 1);
			this.dateItem.Name = "dateItem";
			this.dateItem.Size = new System.Drawing.Size(70, 19);
			this.dateItem.TabIndex = 0;
			// 
			// label2
			// 
			this.label2.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
			this.label2.Location = new System.Drawing.Point(120, 2);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(40, 14);
			this.label2.Text = "Км:";
			this.label2.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// txtKM
			// 
			this.txtKM.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
			this.txtKM.Location = new System.Drawing.Point(161, 1);
			this.txtKM.Name = "txtKM";
			this.txtKM.Size = new System.Drawing.Size(78, 18);
			this.txtKM.TabIndex = 1;
			// 
			// label3
			// 
			this.label3.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Bold);
			this.label3.Location = new System.Drawing.Point(0, 22);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(43, 14);
			this.label3.Text = "Статья:";
			this.label3.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// txtName
			// 
			this.txtName.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
			this.txtName.Location = new System.Drawing.Point(43, 21);
			this.txtName.Name = "txtName";
			this.txtName.Size = new System.Drawing.Size(175, 18);
			this.txtName.TabIndex = 2;
			this.txtName.LostFocus += new System.EventHandler(this.txtName_LostFocus);
			// 
			// butArt
			// 
			this.butArt.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
			this.butArt.Location = new System.Drawing.Point(219, 20);
			this.butArt.Name = "butArt";
			this.butArt.Size = new System.Drawing.Size(20, 20);
			this.butArt.TabIndex = 10;
			this.butArt.TabStop = false;
			this.butArt.Text = "...";
			this.butArt.Click += new System.EventHandler(this.butArt_Click);
			// 
			// label4
			// 
			this.label4.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
			this.label4.Location = new System.Drawing.Point(0, 42);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(43, 14);
			this.label4.Text = "Цена:";
			this.label4.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// txtCost
			// 
			this.txtCost.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
			this.txtCost.Location = new System.Drawing.Point(43, 41);
			this.txtCost.Name = "txtCost";
			this.txtCost.Size = new System.Drawing.Size(70, 18);
			this.txtCost.TabIndex = 3;
			// 
			// label5
			// 
			this.label5.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
			this.label5.Location = new System.Drawing.Point(120, 42);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(40, 14);
			this.label5.Text = "Кол-во:";
			this.label5.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// txtNum
			// 
			this.txtNum.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
			this.txtNum.Location = new System.Drawing.Point(161, 41);
			this.txtNum.Name = "txtNum";
			this.txtNum.Size = new System.Drawing.Size(78, 18);
			this.txtNum.TabIndex = 4;
			// 
			// label6
			// 
			this.label6.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
			this.label6.Location = new System.Drawing.Point(90, 62);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(70, 14);
			this.label6.Text = "Остаток (л):";
			this.label6.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// txtRest
			// 
			this.txtRest.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
			this.txtRest.Location = new System.Drawing.Point(161, 61);
			this.txtRest.Name = "txtRest";
			this.txtRest.Size = new System.Drawing.Size(78, 18);
			this.txtRest.TabIndex = 5;
			// 
			// label7
			// 
			this.label7.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
			this.label7.Location = new System.Drawing.Point(0, 82);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(43, 14);
			this.label7.Text = "Произв.:";
			this.label7.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// butProducer
			// 
			this.butProducer.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
			this.butProducer.Location = new System.Drawing.Point(43, 80);
			this.butProducer.Name = "butProducer";
			this.butProducer.Size = new System.Drawing.Size(196, 20);
			this.butProducer.TabIndex = 6;
			this.butProducer.Text = "...";
			this.butProducer.Click += new System.EventHandler(this.butProducer_Click);
			// 
			// label8
			// 
			this.label8.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
			this.label8.Location = new System.Drawing.Point(0, 102);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(43, 14);
			this.label8.Text = "Место:";
			this.label8.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// butPlace
			// 
			this.butPlace.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
			this.butPlace.Location = new System.Drawing.Point(43, 100);
			this.butPlace.Name = "butPlace";
			this.butPlace.Size = new System.Drawing.Size(196, 20);
			this.butPlace.TabIndex = 7;
			this.butPlace.Text = "...";
			this.butPlace.Click += new System.EventHandler(this.butPlace_Click);
			// 
			// label9
			// 
			this.label9.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
			this.label9.Location = new System.Drawing.Point(-1, 123);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(44, 14);
			this.label9.Text = "коммент:";
			this.label9.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// txtComment
			// 
			this.txtComment.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
			this.txtComment.Location = new System.Drawing.Point(43, 121);
			this.txtComment.Multiline = true;
			this.txtComment.Name = "txtComment";
			this.txtComment.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtComment.Size = new System.Drawing.Size(196, 51);
			this.txtComment.TabIndex = 8;
			// 
			// ItemFrm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.txtComment);
			this.Controls.Add(this.label9);
			this.Controls.Add(this.butPlace);
			this.Controls.Add(this.label8);
			this.Controls.Add(this.butProducer);
			this.Controls.Add(this.label7);
			this.Controls.Add(this.txtRest);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.txtNum);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.txtCost);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.butArt);
			this.Controls.Add(this.txtName);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.txtKM);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.dateItem);
			this.Controls.Add(this.label1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.mainMenu1;
			this.Name = "ItemFrm";
			this.Text = "Событие";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.ItemFrm_Closing);
			this.Load += new System.EventHandler(this.ItemFrm_Load);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Filling comes first, then butArtCaption, so the "+" mark and the enabled state of the
		/// fuel-left field match the loaded article; a stored name that no longer matches its
		/// article drops the link here.
		/// </summary>
		private void ItemFrm_Load(object sender, System.EventArgs e)
		{
			if(sCurItemLabl.Length > 0)
			{
				initOldItem();
			}
			else
			{
				initNewItem();
			}

			butArtCaption();
			txtName.SelectAll();
			txtName.Focus();
		}

		private void initNewItem()
		{
			dateItem.Value = DateTime.Today;
			// A new event starts at the base's current odometer, which the closing handler raises
			// whenever a larger reading is saved.
			txtKM.Text = objMyBase.miCurrOdom.ToString();
			txtName.Text = msArtName;
			if(msArtID.Length > 0)
			{
				// The Tag is set only for a non-empty id; a null Tag means the article is free
				// text and is saved by name.
				butArt.Tag = msArtID;
			}
			txtCost.Text = msCost;
			txtComment.Text = msComment;
		}

		private void initOldItem()
		{
			string vID = "";

			string vDate = objMyBase.getDate(sCurItemLabl);
			if(vDate.Length > 0)
			{
				// Dates are stored as six-digit yyMMdd strings; an empty one leaves the picker at
				// its default value.
				dateItem.Value = XmlConvert.ToDateTime(vDate, "yyMMdd");
			}
			txtKM.Text = objMyBase.getOdom(sCurItemLabl);

			// getArt returns the article name and puts the article id into vID.
			txtName.Text = objMyBase.getArt(sCurItemLabl, ref vID);
			if(vID.Length > 0)
			{
				butArt.Tag = vID;
			}
			txtCost.Text = objMyBase.getCostVal(sCurItemLabl);
			txtNum.Text = objMyBase.getCostNum(sCurItemLabl);
			// -1 means the refuelling has no remainder recorded.
			float vRest = objMyBase.getRest(sCurItemLabl);
			if(vRest >= 0)
			{
				txtRest.Text = objMyBase.trimSingleVal(vRest);
			}

			// vID is emptied before each lookup, so the Length test sees only what that call
			// wrote.
			vID = "";
			butProducer.Text = objMyBase.getProducer(sCurItemLabl, ref vID);
			if(vID.Length > 0)
			{
				butProducer.Tag = vID;
			}
			vID = "";
			butPlace.Text = objMyBase.getPlace(sCurItemLabl, ref vID);
			if(vID.Length > 0)
			{
				butPlace.Tag = vID;
			}
			// An empty name shows "...", the same caption pickCollectItem uses for a cleared pick.
			if(butProducer.Text.Length == 0)
			{
				butProducer.Text = "...";
			}
			if(butPlace.Text.Length == 0)
			{
				butPlace.Text = "...";
			}

			txtComment.Text = objMyBase.getComment(sCurItemLabl);
		}

		private void ItemFrm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if(cancelRez)
			{
				return;
			}
			// Cancelling the close keeps the form open, with focus already moved to the bad field
			// by checkNumField.
			if(!validateNumFields())
			{
				e.Cancel = true;
				return;
			}

			// The link to the article is kept only while the typed name still matches it.
			butArtCaption();
			if(sCurItemLabl.Length == 0)
			{
				// The new record id is written back to the public field, so the caller can read
				// which event was saved.
				sCurItemLabl = objMyBase.createNewRec();
			}

			objMyBase.setDate(sCurItemLabl, dateItem.Value.ToString("yyMMdd"));
			string vKM = txtKM.Text;
			if(vKM.Length == 0)
			{
				// positionRec and the forecasts read the odometer of every event.
				vKM = "0";
			}
			objMyBase.setOdom(sCurItemLabl, vKM);
			if(butArt.Tag != null)
			{
				// A linked article is stored by its id with 1; otherwise the typed name is stored
				// with 0.
				objMyBase.setArt(sCurItemLabl, 1, butArt.Tag.ToString());
			}
			else
			{
				objMyBase.setArt(sCurItemLabl, 0, txtName.Text);
			}
			objMyBase.setCostVal(sCurItemLabl, txtCost.Text);
			objMyBase.setCostNum(sCurItemLabl, txtNum.Text);
			// setArt rebuilds the art node, so the remainder is written after it.
			if(isFuel())
			{
				objMyBase.setRest(sCurItemLabl, txtRest.Text);
			}
			// An unpicked producer or place is stored as an empty string.
			objMyBase.setProducer(sCurItemLabl, 1, getTagVal(butProducer));
			objMyBase.setPlace(sCurItemLabl, 1, getTagVal(butPlace));
			objMyBase.setComment(sCurItemLabl, txtComment.Text);
			// Called after the date and odometer of the event have been written.
			objMyBase.positionRec(sCurItemLabl);

			// The price becomes the article's default price, offered next time.
			if(butArt.Tag != null && txtCost.Text.Length > 0)
			{
				objMyBase.setDefCostVal(butArt.Tag.ToString(), txtCost.Text);
			}
			// vKM is either "0" or text that checkNumField rewrote after an integer parse. For
			// example, saving 45210 when miCurrOdom is 45000 raises it to 45210, while an older
			// reading leaves it unchanged.
			int vOdom = Convert.ToInt32(vKM);
			if(vOdom > objMyBase.miCurrOdom)
			{
				objMyBase.miCurrOdom = vOdom;
			}
		}

		private void mnuCancel_Click(object sender, System.EventArgs e)
		{
			// The flag is set before Close, so the closing handler returns at once and the caller
			// can see that nothing was saved.
			cancelRez = true;
			this.Close();
		}

		/// <summary>
		/// Opens the big on-screen keys for the text fields, at the field that has the focus; the
		/// values come back only on OK.
		/// </summary>
		private void mnuKeys_Click(object sender, System.EventArgs e)
		{
			// The order of this array must match the name, label, type and value arrays below,
			// which line up by index.
			TextBox[] vFields = new TextBox[] {txtKM, txtCost, txtNum, txtRest, txtComment};

			bigkeys vKeysFrm = new bigkeys();
			vKeysFrm.gsFieldsNames = new string[] {"txtKM", "txtCost", "txtNum", "txtRest", "txtComment"};
			vKeysFrm.gsFieldsLabels = new string[] {"Км", "Цена", "Кол-во", "Остаток (л)", "коммент"};
			vKeysFrm.gbFieldsType = new byte[] {0, 1, 1, 1, 2};
			vKeysFrm.gsFieldsVals = new string[vFields.Length];
			// When none of the five fields has focus, for example when the article name does, the
			// keys open at the Km field.
			vKeysFrm.giCurrField = 0;
			for(int i = 0; i < vFields.Length; i++)
			{
				vKeysFrm.gsFieldsVals[i] = vFields[i].Text;
				if(vFields[i].Focused)
				{
					vKeysFrm.giCurrField = i;
				}
			}

			if(vKeysFrm.ShowDialog() == DialogResult.OK)
			{
				for(int i = 0; i < vFields.Length; i++)
				{
					vFields[i].Text = vKeysFrm.gsFieldsVals[i];
				}
			}
		}

		/// <summary>
		/// The picker opens at the linked article or, without one, at the article root "a". Getting
		/// "a" back clears the link but keeps the typed name. Picking an article overwrites both
		/// the name and the price with that article's default price.
		/// </summary>
		private void butArt_Click(object sender, System.EventArgs e)
		{
			CollectFrm vCollFrm = new CollectFrm();
			vCollFrm.objMyBase = objMyBase;
			if(butArt.Tag != null)
			{
				vCollFrm.sCurItemLabl = butArt.Tag.ToString();
			}
			else
			{
				vCollFrm.sCurItemLabl = "a";
			}

			vCollFrm.ShowDialog();
			if(!vCollFrm.cancelRez)
			{
				if(vCollFrm.sCurItemLabl == "a")
				{
					butArt.Tag = null;
				}
				else
				{
					butArt.Tag = vCollFrm.sCurItemLabl;
					txtName.Text = objMyBase.getCollectItemName(vCollFrm.sCurItemLabl);
					txtCost.Text = objMyBase.getDefCostVal(vCollFrm.sCurItemLabl);
					txtName.Focus();
					txtName.SelectAll();
				}

				butArtCaption();
			}
			vCollFrm.Dispose();
		}

		private void butProducer_Click(object sender, System.EventArgs e)
		{
			pickCollectItem(butProducer, "pr");
		}

		private void butPlace_Click(object sender, System.EventArgs e)
		{
			pickCollectItem(butPlace, "pl");
		}

		/// <summary>
		/// Picks an item of the collection sTypColl into the button: its name as the text, its id
		/// as the Tag; the bare prefix returned by the picker clears it.
		/// </summary>
		private void pickCollectItem(Button vButton, string sTypColl)
		{
			CollectFrm vCollFrm = new CollectFrm();
			vCollFrm.objMyBase = objMyBase;
			vCollFrm.sCurItemLabl = sTypColl;
			if(vButton.Tag != null)
			{
				vCollFrm.sCurItemLabl = vButton.Tag.ToString();
			}

			vCollFrm.ShowDialog();
			if(!vCollFrm.cancelRez)
			{
				// The bare prefix, such as "pr" or "pl", means the root was chosen, so the pick is
				// cleared.
				if(vCollFrm.sCurItemLabl == sTypColl)
				{
					vButton.Tag = null;
					vButton.Text = "...";
				}
				else
				{
					vButton.Tag = vCollFrm.sCurItemLabl;
					vButton.Text = objMyBase.getCollectItemName(vCollFrm.sCurItemLabl);
				}
			}
		}

		private string getTagVal(Button vButton)
		{
			if(vButton.Tag != null)
			{
				return vButton.Tag.ToString();
			}
			return "";
		}

		private void txtName_LostFocus(object sender, System.EventArgs e)
		{
			butArtCaption();
		}

		/// <summary>
		/// "+" marks a linked article whose name still matches; a mismatch drops the link. The
		/// fuel left is asked only for the fuel article a1.
		/// </summary>
		private void butArtCaption()
		{
			// The comparison is exact and case-sensitive, so any edit to a linked article's name
			// turns it into free text.
			if(butArt.Tag != null && txtName.Text != objMyBase.getCollectItemName(butArt.Tag.ToString()))
			{
				butArt.Tag = null;
			}
			if(butArt.Tag != null)
			{
				butArt.Text = "+";
			}
			else
			{
				butArt.Text = "...";
			}
			txtRest.Enabled = isFuel();
		}

		private bool isFuel()
		{
			return butArt.Tag != null && butArt.Tag.ToString() == "a1";
		}

		/// <summary>
		/// Checks the number fields at close; empty fields pass and the first bad one stops the
		/// check with a warning.
		/// </summary>
		private bool validateNumFields()
		{
			// The && chain stops at the first failure, so only one warning is shown per close; Km
			// must be an integer, while the other three may have fractions.
			return checkNumField(txtKM, true, "Км") && checkNumField(txtCost, false, "Цена")
				&& checkNumField(txtNum, false, "Кол-во") && checkNumField(txtRest, false, "Остаток");
		}

		private bool checkNumField(TextBox vField, bool fInteger, string sCaption)
		{
			// A comma is treated as the decimal point, so "12,5" becomes "12.5" before parsing
			// with objMyBase.nf; on success the field text is rewritten through trimSingleVal.
			string vTemp = vField.Text.Replace(",",".");
			if(vTemp.Length == 0)
			{
				return true;
			}
			try
			{
				if(fInteger)
				{
					vField.Text = objMyBase.trimSingleVal(Int32.Parse(vTemp, objMyBase.nf));
				}
				else
				{
					vField.Text = objMyBase.trimSingleVal(Single.Parse(vTemp, objMyBase.nf));
				}
			}
			catch
			{
				// The flag stays set while the box is open, so a nested validation pass shows no
				// second box but still fails.
				if (!mbDlgShow)
				{
					mbDlgShow = true;
					if(fInteger)
					{
						MessageBox.Show("Допустим только целый номер!!!", sCaption,
							MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
					}
					else
					{
						MessageBox.Show("Допустим только номер!!!", sCaption,
							MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
					}
					mbDlgShow = false;
				}
				vField.Focus();
				vField.SelectAll();

				return false;
			}
			return true;
		}
	}
}
