/*
 * A dialog for entering or editing a collection item's name, address, phone, comment and parent.
 * Before showing it, the caller sets objMyBase and msParent, and sets msColName to load an
 * existing item. Load fills the parent button and, when msColName is non-empty, the text boxes
 * from objMyBase. The parent button opens CollectFrm and keeps the chosen label in its Tag. On
 * Closed, unless the cancel menu was used, the boxes and the Tag are copied back into the public
 * ms fields for the caller to read.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace AvtoService
{
    public class NewColFrm : System.Windows.Forms.Form
    {
        #region Members

        /// <summary>
        /// Required designer variables.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private MainMenu mainMenu1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label lblCollect;
        private System.Windows.Forms.TextBox txtCollect;
        private System.Windows.Forms.MenuItem mnuCancel;
        private System.Windows.Forms.Button butParent;
        private System.Windows.Forms.TextBox txtAdr;
        private System.Windows.Forms.Label lblAdr;
        private System.Windows.Forms.TextBox txtTel;
        private System.Windows.Forms.Label lblTel;
        private System.Windows.Forms.TextBox txtComment;
        private System.Windows.Forms.Label lblComment;
        
        /// <summary>
        /// Parent label passed in and read back. The values "a", "pl" and "pr" are shown as "..."
        /// instead of being looked up as an item name.
        /// </summary>
        public string msParent = "";
        /// <summary>
        /// On input, a non-empty value makes Load fetch that item. On output, it holds the edited
        /// name.
        /// </summary>
        public string msColName = "";
        public string msColAddr = "";
        public string msColPhone = "";
        public string msColComment = "";

        public XMLDataBase objMyBase;
        /// <summary>
        /// Only mnuCancel_Click sets this. Closing the form any other way leaves it false, so the
        /// edits are copied out.
        /// </summary>
        public bool cancelRez = false;

        #endregion Members

        #region Methods

        public NewColFrm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// инициализация формы
        /// </summary>
        private void NewColFrm_Load(object sender, EventArgs e)
        {
            // On Windows CE the version string contains " CE " and the designer height is kept.
            // Elsewhere the form is cut to 240 pixels high.
            if (System.Environment.OSVersion.ToString().IndexOf(" CE ") < 0)
            {
                Height = 240;
            }

            //инициализация кнопки родитель
            butParent.Tag = msParent;
            // Only labels other than the three special ones are resolved through objMyBase, so
            // those three never reach getCollectItemName.
            if (msParent != "a" && msParent != "pl" && msParent != "pr")
            {
                butParent.Text = objMyBase.getCollectItemName(msParent);
            }
            else
            {
                butParent.Text = "...";
            }

            //инициализация коллекции
            if (msColName.Length > 0)
            {
                string colName = "";
                string colAddr = "";
                string colPhone = "";
                string colComment = "";
                // The values are returned through ref arguments into locals that start empty, and
                // are then copied into the text boxes.
                objMyBase.getCollectItem(msColName, ref colName, ref colAddr, ref colPhone, ref colComment);

                txtCollect.Text = colName;
                txtAdr.Text = colAddr;
                txtTel.Text = colPhone;
                txtComment.Text = colComment;
            }
        }

        private void mnuCancel_Click(object sender, EventArgs e)
        {
            cancelRez = true;
            Close();
        }

        private void NewColFrm_Closed(object sender, System.EventArgs e)
        {
            // The results are copied here, not on a button, so every close that is not a cancel
            // saves the current box contents.
            if (!cancelRez)
            {
                msColName = txtCollect.Text;
                msColAddr = txtAdr.Text;
                msColPhone = txtTel.Text;
                msColComment = txtComment.Text;
                // The Tag is set in Load from msParent and replaced only by a non-cancelled
                // picker. If it is null, msParent keeps its old value.
                if (butParent.Tag != null)
                {
                    msParent = butParent.Tag.ToString();
                }
            }
        }

        private void butParent_Click(object sender, System.EventArgs e)
        {
            CollectFrm collectFrm = new CollectFrm();
            collectFrm.objMyBase = this.objMyBase;
            collectFrm.msMode = "collect";
            // Passing the current label lets the picker start at the parent that is already
            // chosen.
            if (butParent.Tag != null)
            {
                collectFrm.sCurItemLabl = butParent.Tag.ToString();
            }

            collectFrm.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            collectFrm.ShowDialog();

            // A cancelled picker leaves both the Tag and the button text unchanged.
            if (!collectFrm.cancelRez)
            {
                string label = collectFrm.sCurItemLabl;
                butParent.Tag = label;
                if (label != "a" && label != "pl" && label != "pr")
                {                    
                    butParent.Text = objMyBase.getCollectItemName(label);
                }
                else
                {
                    butParent.Text = "...";
                }
            }
            // The modal form is disposed explicitly once its result has been read.
            collectFrm.Dispose();
        }

        #endregion Methods

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null) 
                {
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NewColFrm));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.mnuCancel = new System.Windows.Forms.MenuItem();
            this.label1 = new System.Windows.Forms.Label();
            this.lblCollect = new System.Windows.Forms.Label();
            this.txtCollect = new System.Windows.Forms.TextBox();
            this.butParent = new System.Windows.Forms.Button();
            this.txtAdr = new System.Windows.Forms.TextBox();
            this.lblAdr = new System.Windows.Forms.Label();
            this.txtTel = new System.Windows.Forms.TextBox();
            this.lblTel = new System.Windows.Forms.Label();
            this.txtComment = new System.Windows.Forms.TextBox();
            this.lblComment = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.mnuCancel);
            // 
            // mnuCancel
            // 
            this.mnuCancel.Text = "отмена";
            this.mnuCancel.Click += new System.EventHandler(this.mnuCancel_Click);
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.label1.Location = new System.Drawing.Point(0, 6);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(54, 11);
            this.label1.Text = "родитель:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // lblCollect
            // 
            this.lblCollect.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Bold);
            this.lblCollect.Location = new System.Drawing.Point(0, 26);
            this.lblCollect.Name = "lblCollect";
            this.lblCollect.Size = new System.Drawing.Size(54, 11);
            this.lblCollect.Text = "название:";
            this.lblCollect.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // txtCollect
            // 
            this.txtCollect.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.txtCollect.Location = new System.Drawing.Point(53, 23);
            this.txtCollect.Name = "txtCollect";
            this.txtCollect.Size = new System.Drawing.Size(186, 18);
            this.txtCollect.TabIndex = 1;
            // 
            // butParent
            // 
            this.butParent.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.butParent.Location = new System.Drawing.Point(53, 3);
            this.butParent.Name = "butParent";
            this.butParent.Size = new System.Drawing.Size(186, 18);
            this.butParent.TabIndex = 5;
            this.butParent.Click += new System.EventHandler(this.butParent_Click);
            // 
            // txtAdr
            // 
            this.txtAdr.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.txtAdr.Location = new System.Drawing.Point(53, 43);
            this.txtAdr.Name = "txtAdr";
            this.txtAdr.Size = new System.Drawing.Size(186, 18);
            this.txtAdr.TabIndex = 2;
            // 
            // lblAdr
            // 
            this.lblAdr.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.lblAdr.Location = new System.Drawing.Point(0, 46);
            this.lblAdr.Name = "lblAdr";
            this.lblAdr.Size = new System.Drawing.Size(54, 11);
            this.lblAdr.Text = "адрес:";
            this.lblAdr.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // txtTel
            // 
            this.txtTel.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.txtTel.Location = new System.Drawing.Point(53, 63);
            this.txtTel.Name = "txtTel";
            this.txtTel.Size = new System.Drawing.Size(186, 18);
            this.txtTel.TabIndex = 3;
            // 
            // lblTel
            // 
            this.lblTel.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.lblTel.Location = new System.Drawing.Point(0, 66);
            this.lblTel.Name = "lblTel";
            this.lblTel.Size = new System.Drawing.Size(54, 11);
            this.lblTel.Text = "телефон:";
            this.lblTel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // txtComment
            // 
            this.txtComment.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.txtComment.Location = new System.Drawing.Point(53, 83);
            this.txtComment.Multiline = true;
            this.txtComment.Name = "txtComment";
            this.txtComment.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtComment.Size = new System.Drawing.Size(186, 52);
            this.txtComment.TabIndex = 4;
            // 
            // lblComment
            // 
            this.lblComment.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.lblComment.Location = new System.Drawing.Point(0, 86);
            this.lblComment.Name = "lblComment";
            this.lblComment.Size = new System.Drawing.Size(54, 11);
            this.lblComment.Text = "коммент:";
            this.lblComment.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // NewColFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.txtComment);
            this.Controls.Add(this.lblComment);
            this.Controls.Add(this.txtTel);
            this.Controls.Add(this.lblTel);
            this.Controls.Add(this.txtAdr);
            this.Controls.Add(this.lblAdr);
            this.Controls.Add(this.butParent);
            this.Controls.Add(this.txtCollect);
            this.Controls.Add(this.lblCollect);
            this.Controls.Add(this.label1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Menu = this.mainMenu1;
            this.Name = "NewColFrm";
            this.Text = "Новая коллекция";
            this.Closed += new System.EventHandler(this.NewColFrm_Closed);
            this.Load += new System.EventHandler(this.NewColFrm_Load);
            this.ResumeLayout(false);

        }

        #endregion Windows Form Designer generated code
    }
}
