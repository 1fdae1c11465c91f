using System;
using System.Windows.Forms;
using System.Xml;
using AvtoService;
using Xunit;
using static AvtoService.Tests.Helpers;

namespace AvtoService.Tests
{
	public class ReminderAndCollectionTests
	{
		[Fact]
		public void EnterFromReminderRecordsEventAndMovesReminder()
		{
			XMLDataBase db = StartBase();
			RemItemFrm frm = new RemItemFrm();
			frm.objMyBase = db;
			frm.sCurItemLabl = "r3";
			frm.Show();

			string sName = "", sCost = "";
			When<ItemFrm>(item =>
			{
				sName = Get<TextBox>(item, "txtName").Text;
				sCost = Get<TextBox>(item, "txtCost").Text;
				AnswerMessageBox(DialogResult.Yes);
				item.Close();
			});
			Click(frm, "mnuInput_Click");
			frm.Close();

			Assert.Equal("плановое ТО", sName);
			Assert.Equal("3000", sCost);
			Assert.Equal("<art id=\"a3\" />", db.objBase.SelectSingleNode("//event[@id='e5']/art").OuterXml);
			// The repeat of 6 months moves the reminder on.
			Assert.Equal(DateTime.Today.AddDays(3).AddMonths(6).ToString("yyMMdd"),
				db.objBase.SelectSingleNode("//rem[@id='r3']/@date").Value);
		}

		[Fact]
		public void DeletedItemIsNoLongerSelected()
		{
			XMLDataBase db = StartBase();
			CollectFrm frm = new CollectFrm();
			frm.objMyBase = db;
			frm.sCurItemLabl = "a";
			frm.Show();
			TreeView tree = Get<TreeView>(frm, "treeView1");

			When<NewColFrm>(col =>
			{
				Get<TextBox>(col, "txtCollect").Text = "тест";
				col.Close();
			});
			Click(frm, "mnuNewItem_Click");
			Assert.Equal("тест", tree.SelectedNode.Text);
			string sNew = tree.SelectedNode.Tag.ToString();

			AnswerMessageBox(DialogResult.Yes);
			Click(frm, "mnuDelItem_Click");
			Assert.Equal("", db.getCollectItemName(sNew));
			Assert.Same(tree, tree.SelectedNode.TreeView);
			Assert.NotEqual("", db.getCollectItemName(tree.SelectedNode.Tag.ToString()));
			frm.Close();
			Assert.NotEqual(sNew, frm.sCurItemLabl);
		}

		[Fact]
		public void DeleteMovesChildrenAndEventsToTheParent()
		{
			XMLDataBase db = StartBase();
			string sID = db.addNewCollectItem("a5", "синтетика", "", "", "");
			db.setArt("e3", 1, sID);
			Assert.True(db.checkParent("art", sID, "a4"));

			Assert.True(db.delCollectItem("a5"));
			Assert.Equal("a4", db.objBase.SelectSingleNode("//art[@id='" + sID + "']/@parid").Value);
			Assert.Equal("a4", db.objBase.SelectSingleNode("//event[@id='e1']/art/@id").Value);

			// The children of a root become roots.
			Assert.True(db.delCollectItem("a2"));
			Assert.Null(db.objBase.SelectSingleNode("//art[@id='a3']/@parid"));
			Assert.False(db.checkParent("art", "a3", "a2"));
		}

		[Fact]
		public void ShiftMovesAmongSiblingsOnly()
		{
			XMLDataBase db = StartBase();
			Assert.Equal(4, db.checkCollectItemShiftEnabl("a1"));
			Assert.Equal(6, db.checkCollectItemShiftEnabl("a2"));
			Assert.Equal(0, db.checkCollectItemShiftEnabl("a3"));

			db.shiftCollectItem("a4", 2);
			db.shiftCollectItem("a1", 4);
			string sOrder = "";
			foreach (XmlNode node in db.objBase.SelectNodes("//articles/art[not(@parid)]"))
			{
				sOrder += node.Attributes["id"].Value + " ";
			}
			Assert.Equal("a4 a1 a2 ", sOrder);
		}
	}
}
