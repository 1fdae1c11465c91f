/*
 * Shows one collection of items (articles, places or producers) as a tree built from the XML data
 * in objMyBase, and lets the user pick, add, edit, delete or reorder items. sCurItemLabl does two
 * jobs: its prefix ("a", "pl" or "pr") picks the collection and the XPath, and its full value
 * names the item to select. initCollect clears and rebuilds the whole tree through the recursive
 * processTreeNode, and every editing action ends by calling it again. When the form closes without
 * Cancel, the selected node's Tag is copied back into sCurItemLabl.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;

namespace AvtoService
{
	public class CollectFrm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Must be assigned before the form loads, because every tree build and edit queries
		/// objBase and calls the collection methods on this object.
		/// </summary>
		public XMLDataBase objMyBase;
		/// <summary>
		/// Set to true only by the Cancel menu; when it is true the Closed handler leaves
		/// sCurItemLabl unchanged.
		/// </summary>
		public bool cancelRez = false;

		/// <summary>
		/// Empty means Load builds nothing. After an add, edit or shift it holds the affected id,
		/// so the rebuilt tree selects that item again.
		/// </summary>
		public string sCurItemLabl = "";
		/// <summary>
		/// "filtr" and "collect" put the whole tree under one "..." root tagged with the type code;
		/// any other value makes the top-level items the roots.
		/// </summary>
		public string msMode = "";
		/// <summary>
		/// Holds the id whose shift state was last queried. initCollect resets it so the first
		/// selection after a rebuild queries again.
		/// </summary>
		private string sLastCheckShift = "";
		/// <summary>
		/// The node whose Tag equals sCurItemLabl, found while the tree is built; it stays null if
		/// no item matches.
		/// </summary>
		private System.Windows.Forms.TreeNode oSelTreeNode;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem mnuCancel;
		private System.Windows.Forms.MenuItem mnuEdit;
		private System.Windows.Forms.MenuItem mnuNewItem;
		private System.Windows.Forms.MenuItem mnuEditItem;
		private System.Windows.Forms.MenuItem mnuDelItem;
		private System.Windows.Forms.TreeView treeView1;
		private System.Windows.Forms.MenuItem mnuColShift;
		private System.Windows.Forms.MenuItem mnuColShiftUp;
		private System.Windows.Forms.MenuItem mnuColShiftDown;
		private System.Windows.Forms.MenuItem menuItem1;

		#region Windows Form Designer generated code
		/// <summary>
		/// Конструктор формы
		/// </summary>
		public CollectFrm()
		{
			//
			// Необходимый для работы конструктор
			//
			InitializeComponent();
		}
		#endregion

		#region Utilites
		/// <summary>
		/// Инициализация коллекции: статья, место, производитель
		/// </summary>
		private void initCollect()
		{
			// Clears the tree and the selection state together, because this method runs again
			// after every edit and stale nodes must not survive.
			treeView1.Nodes.Clear();
			oSelTreeNode = null;
			sLastCheckShift = "";

			string sTypColl="";
			string xpath="";

			if(sCurItemLabl.StartsWith("a"))
			{
				this.Text = "Статьи";
				sTypColl = "a";
				xpath = "//articles/art";
			}
			else if(sCurItemLabl.StartsWith("pl"))
			{
				this.Text = "Место";
				sTypColl = "pl";
				xpath = "//places/plc";
			}
			else if(sCurItemLabl.StartsWith("pr"))
			{
				this.Text = "Производитель";
				sTypColl = "pr";
				xpath = "//producers/prd";
			}

			TreeNode tnode;
			// The "..." root carries the type code as its Tag. processTreeNode reads that code as
			// "top level", and picking this root returns the code itself through sCurItemLabl.
			if(msMode == "filtr")
			{
				tnode = new TreeNode("...");
				tnode.Tag = sTypColl;
				treeView1.Nodes.Add(tnode);
				processTreeNode(tnode);
			}			
			else if(msMode == "collect")
			{
				tnode = new TreeNode("...");
				tnode.Tag = sTypColl;
				treeView1.Nodes.Add(tnode);
				processTreeNode(tnode);
				// With the Редактор menu disabled, AfterSelect also skips the shift-state queries.
				mnuEdit.Enabled = false;
			}
			else
			{
				xpath += "[parid='' or not(@parid)]";
				XmlNodeList vNodes = objMyBase.objBase.SelectNodes(xpath);
				if(vNodes !=null)
				{
					string sID;
					foreach(XmlNode xNode in vNodes)
					{
						sID = xNode.Attributes["id"].Value.ToString();
						// The xpath variable is reused here to hold the display name of the item.
						xpath= objMyBase.getCollectItemName(sID);

						tnode = new TreeNode(xpath);
						tnode.Tag = sID;

						treeView1.Nodes.Add(tnode);

						if(sCurItemLabl == sID)
						{
							oSelTreeNode = tnode;
						}

						processTreeNode(tnode);
					}
				}
			}

			// If sCurItemLabl matched a node, that node is selected; otherwise the whole tree is
			// expanded and the first root is selected. Either way AfterSelect runs and updates the
			// shift menu.
			if(treeView1.Nodes.Count > 0)
			{
				if(oSelTreeNode != null)
				{
					treeView1.SelectedNode = oSelTreeNode;
				}
				else
				{
					treeView1.ExpandAll();
					treeView1.SelectedNode = treeView1.Nodes[0];
				}
			}
		}

		/// <summary>
		/// Поиск дочерних узлов, заполнение дерева коллекций.
		/// </summary>
		/// <param name="curTreeNode">родительский узел</param>
		private void processTreeNode(System.Windows.Forms.TreeNode curTreeNode)
		{
			// Adds the children of curTreeNode depth-first, one level per recursive call. Items
			// are found by their parid.
			string xpath="";
			if(sCurItemLabl.StartsWith("a"))
			{
				xpath = "//articles/art";
			}
			else if(sCurItemLabl.StartsWith("pl"))
			{
				xpath = "//places/plc";
			}
			else if(sCurItemLabl.StartsWith("pr"))
			{
				xpath = "//producers/prd";
			}

			string sParID = curTreeNode.Tag.ToString();
			// A type-code Tag stands for the top level. For example, Tag "a" gives
			// //articles/art[parid='' or not(@parid)], and any other Tag x gives
			// //articles/art[@parid='x'].
			if(sParID == "a" || sParID == "pl" || sParID == "pr")
			{
				xpath += "[parid='' or not(@parid)]";
			}
			else
			{
				xpath += "[@parid='"+sParID+"']";
			}
			
			XmlNodeList vNodes = objMyBase.objBase.SelectNodes(xpath);
			if(vNodes !=null)
			{
				string sID="";
				string sName;
				TreeNode tnode;
				foreach(XmlNode xNode in vNodes)
				{
					sID = xNode.Attributes["id"].Value.ToString();

					sName = objMyBase.getCollectItemName(sID);
					tnode = new TreeNode(sName);
					tnode.Tag = sID;

					curTreeNode.Nodes.Add(tnode);

					if(sCurItemLabl == sID)
					{
						oSelTreeNode = tnode;
					}

					// In "collect" mode the current item's node is added but not expanded, so none
					// of its descendants appear in the tree.
					if(this.msMode!="collect" || sCurItemLabl!=sID)
					{
						processTreeNode(tnode);
					}
				}
			}
		}

		/// <summary>
		/// Редактор коллекций.
		/// </summary>
		/// <param name="fNewItem">новый</param>
		private void editCollect(bool fNewItem)
		{
			// Opens the NewColFrm dialog to add an item (fNewItem true) or to change the selected
			// one, then writes the result through objMyBase and rebuilds the tree.
			NewColFrm frmNewCol = new NewColFrm();

			string sCaption = "Коллекция";
			string sID="";
			string xpath = "";
			string sTypColl = "";

			if(sCurItemLabl.StartsWith("a"))
			{
				sCaption = "Статья";
				if(fNewItem)
				{
					sCaption = "Новая " + sCaption;
				}

				sTypColl = "a";
				xpath = "//articles/art";
			}
			else if(sCurItemLabl.StartsWith("pl"))
			{
				sCaption = "Место";
				if(fNewItem)
				{
					sCaption = "Новое " + sCaption;
				}

				sTypColl = "pl";
				xpath = "//places/plc";
			}
			else if(sCurItemLabl.StartsWith("pr"))
			{
				sCaption = "Производитель";
				if(fNewItem)
				{
					sCaption = "Новый " + sCaption;
				}

				sTypColl = "pr";
				xpath = "//producers/prd";
			}
			
			frmNewCol.objMyBase = this.objMyBase;			
			frmNewCol.Text = sCaption;

			if(this.treeView1.SelectedNode != null && 
				this.treeView1.SelectedNode.Tag!= null)
			{
				sID = this.treeView1.SelectedNode.Tag.ToString();

				// For a new item, the selected node becomes its parent. If the "..." root is
				// selected, that parent is the type code.
				if(fNewItem)
				{
					frmNewCol.msParent = sID;
				}
				else
				{
					// sCaption is reused to hold the lookup XPath. The item's parid, or the type
					// code when it has none, is then passed to the dialog as the parent.
					sCaption= xpath + "[@id='"+sID+"']";
					XmlNode xNode = this.objMyBase.objBase.SelectSingleNode(sCaption);
					if(xNode!=null)
					{
						sCaption = sTypColl;
						if(xNode.Attributes["parid"]!=null)
						{
							sCaption = xNode.Attributes["parid"].Value.ToString();
						}
						frmNewCol.msParent = sCaption;
					}

					// When editing, the item's id is passed in msColName.
					frmNewCol.msColName = sID;
				}
			}
			
			frmNewCol.FormBorderStyle = FormBorderStyle.FixedToolWindow;
			frmNewCol.ShowDialog();

			// Nothing is saved if the dialog was cancelled or returned an empty name.
			if(!frmNewCol.cancelRez && frmNewCol.msColName.Length > 0)
			{
				if(fNewItem)
				{
					sID = frmNewCol.msParent;
					// An empty parent becomes the type code, so addNewCollectItem receives "a",
					// "pl" or "pr" for a top-level item. Its return value becomes the selection
					// after the rebuild.
					if(sID.Length == 0)
					{
						if(sCurItemLabl.StartsWith("a"))
						{
							sID = "a";
						}
						else if(sCurItemLabl.StartsWith("pl"))
						{
							sID = "pl";
						}
						else if(sCurItemLabl.StartsWith("pr"))
						{
							sID = "pr";
						}
					}

					this.sCurItemLabl = objMyBase.addNewCollectItem(sID, 
						frmNewCol.msColName, frmNewCol.msColAddr, 
						frmNewCol.msColPhone, frmNewCol.msColComment);
				}
				else
				{
					sCaption = frmNewCol.msParent;
					// Editing uses the opposite rule: a type-code parent is turned into "" before
					// editCollectItem is called.
					if(sCaption=="a" || sCaption=="pl" || sCaption=="pr")
					{
						sCaption = "";
					}

					this.objMyBase.editCollectItem(sID, sCaption,
						frmNewCol.msColName, frmNewCol.msColAddr, 
						frmNewCol.msColPhone, frmNewCol.msColComment);

					this.sCurItemLabl = sID;
				}
				
				this.initCollect();		
			}
		}

		/// <summary>
		/// Установка состояния меню Сдвиг
		/// </summary>
		private void changeEnabledMenuShift(string sID)
		{
			// Codes 2, 4 and 6 match the 2 and 4 that the shift handlers pass to shiftCollectItem.
			// 2 enables Up only, 4 enables Down only, and 6 enables both.
			if(sID.Length > 0)
			{
				switch(objMyBase.checkCollectItemShiftEnabl(sID))
				{
					case 1:
					case 3:
					case 5:
						// Codes 1, 3 and 5 leave all three menu items as they were.
						break;
					case 0://off all
					{
						this.mnuColShift.Enabled = false;
						break;
					}
					case 2:
					{
						this.mnuColShift.Enabled = true;
						this.mnuColShiftUp.Enabled = true;
						this.mnuColShiftDown.Enabled = false;
						break;
					}
					case 4://on
					{
						this.mnuColShift.Enabled = true;
						this.mnuColShiftUp.Enabled = false;
						this.mnuColShiftDown.Enabled = true;
						break;
					}
					case 6://on
					{
						this.mnuColShift.Enabled = true;
						this.mnuColShiftUp.Enabled = true;
						this.mnuColShiftDown.Enabled = true;
						break;
					}
				}
			}
			else
			{
				this.mnuColShift.Enabled = false;
			}
		}

		#endregion

		private void CollectFrm_Load(object sender, System.EventArgs e)
		{
			// Without a current label there is no collection type, so no tree is built.
			if(sCurItemLabl.Length > 0)
			{
				this.initCollect();
			}
		}

		private void CollectFrm_Closed(object sender, System.EventArgs e)
		{
			// Copies the selected node's Tag back so the caller can read the choice. This is
			// skipped after Cancel or when nothing is selected.
			if(!cancelRez && this.treeView1.SelectedNode != null && this.treeView1.SelectedNode.Tag != null)
			{
				this.sCurItemLabl = this.treeView1.SelectedNode.Tag.ToString();
			}			   
		}

		private void treeView1_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			if(mnuEdit.Enabled)
			{
				// A node without a Tag disables the Сдвиг menu and clears the cached id.
				if(this.treeView1.SelectedNode.Tag != null)
				{
					// The shift state is queried only when the selected id changes or the tree was rebuilt.
					if(this.treeView1.SelectedNode.Tag.ToString() != sLastCheckShift)
					{
						changeEnabledMenuShift(this.treeView1.SelectedNode.Tag.ToString());
						sLastCheckShift = this.treeView1.SelectedNode.Tag.ToString();
					}
				}
				else
				{
					changeEnabledMenuShift("");
					sLastCheckShift = "";
				}
			}
		}

		/// <summary>
		/// Закрытие формы без изменений 
		/// </summary>
		private void mnuCancel_Click(object sender, System.EventArgs e)
		{
			this.cancelRez = true;
			this.Close();
		}

		/// <summary>
		/// Новый элемент
		/// </summary>
		private void mnuNewItem_Click(object sender, System.EventArgs e)
		{
			editCollect(true);
		}

		/// <summary>
		/// Редактировать элемент
		/// </summary>
		private void mnuEditItem_Click(object sender, System.EventArgs e)
		{
			editCollect(false);
		}

		/// <summary>
		/// Удалить элемент
		/// </summary>
		private void mnuDelItem_Click(object sender, System.EventArgs e)
		{
			if(this.treeView1.SelectedNode != null)
			{
				string sID = this.treeView1.SelectedNode.Tag.ToString();
				// The type-code root cannot be deleted. The confirmation dialog has No as its
				// default button.
				if(sID != "a" && sID != "pl" && sID != "pr")
				{
					if(MessageBox.Show("'"+this.treeView1.SelectedNode.Text+"'"+
						"\n\n"+ "(все элементы ссылающиеся на выбранный элемент,"+
						"\n"+"будут ссылаться на его родителя)", "Удаляем?", 
						MessageBoxButtons.YesNo, MessageBoxIcon.Question, 
						MessageBoxDefaultButton.Button2) == DialogResult.Yes)
					{
						this.objMyBase.delCollectItem(sID);
						this.initCollect();
					}
				}
			}
		}

		/// <summary>
		/// Сдвиг вверх
		/// </summary>
		private void mnuColShiftUp_Click(object sender, System.EventArgs e)
		{
			if(this.treeView1.SelectedNode != null && this.treeView1.SelectedNode.Tag != null)
			{
				// The id is stored before the shift so the rebuilt tree reselects the moved item;
				// 2 moves it up.
				this.sCurItemLabl = this.treeView1.SelectedNode.Tag.ToString();
				this.objMyBase.shiftCollectItem(sCurItemLabl, 2);
				this.initCollect();
			}
		}

		/// <summary>
		/// Сдвиг вниз
		/// </summary>
		private void mnuColShiftDown_Click(object sender, System.EventArgs e)
		{
			if(this.treeView1.SelectedNode != null && this.treeView1.SelectedNode.Tag != null)
			{
				this.sCurItemLabl = this.treeView1.SelectedNode.Tag.ToString();
				// Same as the Up handler, but passes 4 to move the item down.
				this.objMyBase.shiftCollectItem(sCurItemLabl, 4);
				this.initCollect();								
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

		/// <summary>
		/// Builds the menu tree and the tree view, and connects the Load, Closed, AfterSelect and
		/// menu Click handlers.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CollectFrm));
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.mnuCancel = new System.Windows.Forms.MenuItem();
			this.mnuEdit = new System.Windows.Forms.MenuItem();
			this.mnuColShift = new System.Windows.Forms.MenuItem();
			this.mnuColShiftUp = new System.Windows.Forms.MenuItem();
			this.mnuColShiftDown = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.mnuNewItem = new System.Windows.Forms.MenuItem();
			this.mnuEditItem = new System.Windows.Forms.MenuItem();
			this.mnuDelItem = new System.Windows.Forms.MenuItem();
			this.treeView1 = new System.Windows.Forms.TreeView();
			this.SuspendLayout();
			//
			// mainMenu1
			//
			this.mainMenu1.MenuItems.Add(this.mnuCancel);
			this.mainMenu1.MenuItems.Add(this.mnuEdit);
			//
			// mnuCancel
			//
			this.mnuCancel.Text = "Отмена";
			this.mnuCancel.Click += new System.EventHandler(this.mnuCancel_Click);
			//
			// mnuEdit
			//
			this.mnuEdit.MenuItems.Add(this.mnuColShift);
			this.mnuEdit.MenuItems.Add(this.menuItem1);
			this.mnuEdit.MenuItems.Add(this.mnuNewItem);
			this.mnuEdit.MenuItems.Add(this.mnuEditItem);
			this.mnuEdit.MenuItems.Add(this.mnuDelItem);
			this.mnuEdit.Text = "Редактор";
			//
			// mnuColShift
			//
			this.mnuColShift.MenuItems.Add(this.mnuColShiftUp);
			this.mnuColShift.MenuItems.Add(this.mnuColShiftDown);
			this.mnuColShift.Text = "Сдвиг";
			//
			// mnuColShiftUp
			//
			this.mnuColShiftUp.Text = "Вверх";
			this.mnuColShiftUp.Click += new System.EventHandler(this.mnuColShiftUp_Click);
			//
			// mnuColShiftDown
			//
			this.mnuColShiftDown.Text = "Вниз";
			this.mnuColShiftDown.Click += new System.EventHandler(this.mnuColShiftDown_Click);
			//
			// menuItem1
			//
			this.menuItem1.Text = "-";
			//
			// mnuNewItem
			//
			this.mnuNewItem.Text = "Новый";
			this.mnuNewItem.Click += new System.EventHandler(this.mnuNewItem_Click);
			//
			// mnuEditItem
			//
			this.mnuEditItem.Text = "Изменить";
			this.mnuEditItem.Click += new System.EventHandler(this.mnuEditItem_Click);
			//
			// mnuDelItem
			//
			this.mnuDelItem.Text = "Удалить";
			this.mnuDelItem.Click += new System.EventHandler(this.mnuDelItem_Click);
			//
			// treeView1
			//
			this.treeView1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.treeView1.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
			this.treeView1.Location = new System.Drawing.Point(0, 0);
			this.treeView1.Name = "treeView1";
			this.treeView1.Size = new System.Drawing.Size(240, 268);
			this.treeView1.TabIndex = 0;
			this.treeView1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterSelect);
			//
			// CollectFrm
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.treeView1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.mainMenu1;
			this.Name = "CollectFrm";
			this.Text = "Расход";
			this.Closed += new System.EventHandler(this.CollectFrm_Closed);
			this.Load += new System.EventHandler(this.CollectFrm_Load);
			this.ResumeLayout(false);
		}
	}
}
