/*
 * Drives the reminder and collection forms and XMLDataBase against a base from StartBase, then
 * checks the XML that each action leaves behind. Form tests set objMyBase and sCurItemLabl before
 * Show, register a When handler for any dialog the action opens, and then fire the event handler
 * by name with Click. Results are read back through XPath on objBase or through the base's
 * getters.
 */
using System;
using System.IO;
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
			// Registered before the click, because mnuInput_Click opens the ItemFrm; the handler
			// reads the fields prefilled from reminder r3, queues Yes for the message box that
			// follows and closes the form.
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

		/// <summary>
		/// Creates a reminder through the form: an empty sCurItemLabl asks for a new record, fill
		/// sets fields and fires handlers while the form is shown, and closing leaves the new ID in
		/// sCurItemLabl, which is returned.
		/// </summary>
		static string NewReminder(XMLDataBase db, Action<RemItemFrm> fill)
		{
			RemItemFrm frm = new RemItemFrm();
			frm.objMyBase = db;
			frm.sCurItemLabl = "";
			frm.Show();
			fill(frm);
			frm.Close();
			return frm.sCurItemLabl;
		}

		[Fact]
		public void RemindersOnANewBaseGetForecasts()
		{
			// Neither base.xml nor a backup copy: Initial builds a new base, its odomstart empty.
			string sBackup = "/My Documents/base.xml";
			// Any existing backup is read and deleted so that Initial finds neither file; the
			// finally block writes it back.
			string sKept = File.Exists(sBackup) ? File.ReadAllText(sBackup) : null;
			if (sKept != null)
			{
				File.Delete(sBackup);
			}
			File.Delete(Path.Combine(ProgramDir, "base.xml"));
			try
			{
				XMLDataBase db = new XMLDataBase();
				db.Initial();
				Assert.Equal("", db.objBase.SelectSingleNode("//odomstart").InnerText);

				string sByDate = NewReminder(db, frm =>
				{
					Get<TextBox>(frm, "txtName").Text = "страховка";
					Get<DateTimePicker>(frm, "dateRem").Value = DateTime.Today.AddDays(10);
					Click(frm, "dateRem_GotFocus");
				});
				string sByKm = NewReminder(db, frm =>
				{
					Get<TextBox>(frm, "txtName").Text = "ТО";
					Get<RadioButton>(frm, "radioKM").Checked = true;
					Get<TextBox>(frm, "txtKMrem").Text = "5000";
					// The KeyUp handler is invoked directly with a null sender and null arguments,
					// then LostFocus is fired as the user would.
					Call(frm, "txtKMrem_KeyUp", null, null);
					Click(frm, "txtKMrem_LostFocus");
				});

				// With no events the forecasts run at 60 km a day from 0 km today.
				string sName = "", sDate = "";
				// Worked: the date reminder 10 days ahead is expected at 10 × 60 = 600 km; the
				// 5000 km reminder at 5000 / 60 ≈ 83.3 days, which shows as 83 days from today.
				int iOdom = 0, iCoast = 0, iAccum = 0;
				byte bCalc = 0, bState = 0;
				Assert.True(db.getRemRec(sByDate, ref sName, ref sDate, ref iOdom, ref bCalc, ref iCoast, ref iAccum, ref bState));
				Assert.Equal("страховка " + DateTime.Today.AddDays(10).ToString("dd.MM.yy") + " 600", sName + " " + sDate + " " + iOdom);
				Assert.True(db.getRemRec(sByKm, ref sName, ref sDate, ref iOdom, ref bCalc, ref iCoast, ref iAccum, ref bState));
				Assert.Equal("ТО " + DateTime.Today.AddDays(83).ToString("dd.MM.yy") + " 5000", sName + " " + sDate + " " + iOdom);
			}
			finally
			{
				if (sKept != null)
				{
					File.WriteAllText(sBackup, sKept);
				}
			}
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

			// Names the item in the NewColFrm that mnuNewItem_Click opens; after that, the new
			// item is the selected tree node and its ID is in the node's Tag.
			When<NewColFrm>(col =>
			{
				Get<TextBox>(col, "txtCollect").Text = "тест";
				col.Close();
			});
			Click(frm, "mnuNewItem_Click");
			Assert.Equal("тест", tree.SelectedNode.Text);
			string sNew = tree.SelectedNode.Tag.ToString();

			// Yes is queued so that the delete is confirmed. Afterwards getCollectItemName returns
			// empty for the removed ID, and the selection must rest on a node still in the tree
			// that names an existing item.
			AnswerMessageBox(DialogResult.Yes);
			Click(frm, "mnuDelItem_Click");
			Assert.Equal("", db.getCollectItemName(sNew));
			Assert.Same(tree, tree.SelectedNode.TreeView);
			Assert.NotEqual("", db.getCollectItemName(tree.SelectedNode.Tag.ToString()));
			frm.Close();
			// Closing hands back the selected label, which must not be the deleted ID.
			Assert.NotEqual(sNew, frm.sCurItemLabl);
		}

		[Fact]
		public void DeleteMovesChildrenAndEventsToTheParent()
		{
			XMLDataBase db = StartBase();
			// The new item goes under a5, which sits under a4, so checkParent finds a4 above it.
			string sID = db.addNewCollectItem("a5", "синтетика", "", "", "");
			db.setArt("e3", 1, sID);
			Assert.True(db.checkParent("art", sID, "a4"));

			// Deleting a5 hangs its child, and the events that pointed at it, such as e1, on a4.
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
			// The values read as flags among siblings: the first root a1 gets 4 (down only), the
			// middle root a2 gets 6 (up and down), and a3, with no siblings, gets 0.
			Assert.Equal(4, db.checkCollectItemShiftEnabl("a1"));
			Assert.Equal(6, db.checkCollectItemShiftEnabl("a2"));
			Assert.Equal(0, db.checkCollectItemShiftEnabl("a3"));

			// 2 shifts up and 4 shifts down: the root order a1 a2 a4 becomes a1 a4 a2, then a4 a1
			// a2.
			db.shiftCollectItem("a4", 2);
			db.shiftCollectItem("a1", 4);
			string sOrder = "";
			foreach (XmlNode node in db.objBase.SelectNodes("//articles/art[not(@parid)]"))
			{
				sOrder += node.Attributes["id"].Value + " ";
			}
			Assert.Equal("a4 a1 a2 ", sOrder);

			// An empty collection lists nothing, so the shift menu has nothing to move.
			db.delCollectItem("pl1");
			CollectFrm frm = new CollectFrm();
			frm.objMyBase = db;
			frm.sCurItemLabl = "pl";
			frm.Show();
			try
			{
				Click(frm, "mnuColShiftUp_Click");
				Click(frm, "mnuColShiftDown_Click");
			}
			finally
			{
				frm.Close();
			}
		}
	}
}
