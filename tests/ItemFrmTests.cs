/*
 * Drives the event form ItemFrm and the keypad form bigkeys against a base from StartBase by
 * setting control text and calling handlers by name, then reads the XML the base holds. Open hands
 * the form its base and an event id before Show: an empty id starts a new event, an existing id
 * loads that event. Closing the form is what commits, so the checks after Close read the base's
 * nodes, the id given back and the current odometer. The keypad tests cover typing, backspace over
 * a selection, moving between fields, and OK copying values back while Cancel drops them.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using AvtoService;
using Xunit;
using static AvtoService.Tests.Helpers;

namespace AvtoService.Tests
{
	public class ItemFrmTests
	{
		/// <summary>
		/// Both fields are set before Show, because the tests expect the form to show either a new
		/// event, with txtKM prefilled with the current reading 13000, or the loaded fields of e2.
		/// </summary>
		static ItemFrm Open(XMLDataBase db, string sID)
		{
			ItemFrm frm = new ItemFrm();
			frm.objMyBase = db;
			frm.sCurItemLabl = sID;
			frm.Show();
			return frm;
		}

		/// <summary>
		/// Setting Text directly raises no key events, so only what the form reads at Close or on a
		/// button is tested.
		/// </summary>
		static void Type(ItemFrm frm, string sField, string sText)
		{
			Get<TextBox>(frm, sField).Text = sText;
		}

		[Fact]
		public void NewEventLandsWithAllFieldsInDateOrder()
		{
			XMLDataBase db = StartBase();
			ItemFrm frm = Open(db, "");
			Assert.Equal("13000", Get<TextBox>(frm, "txtKM").Text);

			// Fifteen days back places the event between the refuel of 10 days ago and the service
			// of 20 days ago, and 12200 is below the current 13000, which the end of the test
			// checks is kept.
			Get<DateTimePicker>(frm, "dateItem").Value = DateTime.Today.AddDays(-15);
			Type(frm, "txtKM", "12200");
			// The pick is set before the click because the asserts that follow expect the button
			// to have taken article a3 with its name and default cost.
			PickInCollect("a3");
			Click(frm, "butArt_Click");
			Assert.Equal("плановое ТО", Get<TextBox>(frm, "txtName").Text);
			Assert.Equal("2000", Get<TextBox>(frm, "txtCost").Text);
			// Typed with a comma, stored as 2100.5 with a dot, and the same value becomes a3's
			// default cost.
			Type(frm, "txtCost", "2100,5");
			Type(frm, "txtNum", "1");
			PickInCollect("pr1");
			Click(frm, "butProducer_Click");
			PickInCollect("pl1");
			Click(frm, "butPlace_Click");
			Type(frm, "txtComment", "каждые 15000");
			frm.Close();

			Assert.False(frm.cancelRez);
			// The base starts with four events, so the new one gets e5 and the form hands that id
			// back.
			Assert.Equal("e5", frm.sCurItemLabl);
			XmlNode ev = db.objBase.SelectSingleNode("//event[@id='e5']");
			Assert.Equal("<event date=\"" + D(-15) + "\" odom=\"12200\" id=\"e5\"><art id=\"a3\" /><cost val=\"2100.5\" num=\"1\" />"
				+ "<producer id=\"pr1\" /><place id=\"pl1\" /><comment>каждые 15000</comment></event>", ev.OuterXml);
			// Newest first: between the refuel of 10 days ago and the service of 20 days ago.
			Assert.Equal("e3", ev.NextSibling.Attributes["id"].Value);
			Assert.Equal("e4", ev.PreviousSibling.Attributes["id"].Value);
			Assert.Equal("2100.5", db.getDefCostVal("a3"));
			// A reading of 12200 is lower than 13000, so the current odometer is unchanged.
			Assert.Equal(13000, db.miCurrOdom);
		}

		[Fact]
		public void EditEventLoadsAndSavesIt()
		{
			XMLDataBase db = StartBase();
			ItemFrm frm = Open(db, "e2");
			Assert.Equal("11500", Get<TextBox>(frm, "txtKM").Text);
			Assert.Equal("Бензин", Get<TextBox>(frm, "txtName").Text);
			Assert.Equal("50", Get<TextBox>(frm, "txtCost").Text);
			Assert.Equal("30", Get<TextBox>(frm, "txtNum").Text);
			Assert.Equal("5", Get<TextBox>(frm, "txtRest").Text);
			// The fuel-left box is enabled because e2's article is a1, the fuel article, whose art
			// node carries rest.
			Assert.True(Get<TextBox>(frm, "txtRest").Enabled);

			Type(frm, "txtRest", "7");
			Type(frm, "txtNum", "32");
			frm.Close();

			Assert.Equal("7", db.objBase.SelectSingleNode("//event[@id='e2']/art[@id='a1']/@rest").Value);
			Assert.Equal("32", db.getCostNum("e2"));
			// Saving an edit rewrites e2 in place, so the base still holds four events.
			Assert.Equal(4, db.objBase.SelectNodes("//main/event").Count);

			// Отмена keeps the event as it was.
			frm = Open(db, "e2");
			Type(frm, "txtNum", "99");
			Click(frm, "mnuCancel_Click");
			Assert.Equal("32", db.getCostNum("e2"));
		}

		[Fact]
		public void FuelLeftIsKeptOnlyForTheFuelArticle()
		{
			XMLDataBase db = StartBase();
			ItemFrm frm = Open(db, "");
			Type(frm, "txtKM", "13100");
			Type(frm, "txtName", "мойка");
			Type(frm, "txtRest", "3");
			frm.Close();
			XmlNode ev = db.objBase.SelectSingleNode("//event[@id='e5']/art");
			// A name typed without a picked article becomes the art text, and the 3 typed as fuel
			// left is dropped.
			Assert.Equal("<art>мойка</art>", ev.OuterXml);
			// A reading above the current one becomes the current reading.
			Assert.Equal(13100, db.miCurrOdom);

			frm = Open(db, "");
			PickInCollect("a1");
			Click(frm, "butArt_Click");
			Assert.True(Get<TextBox>(frm, "txtRest").Enabled);
			Type(frm, "txtRest", "4");
			frm.Close();
			// The second new event of the test gets e6, and rest is kept because the article is
			// a1.
			Assert.Equal("<art id=\"a1\" rest=\"4\" />", db.objBase.SelectSingleNode("//event[@id='e6']/art").OuterXml);
		}

		[Fact]
		public void BadNumberKeepsTheFormOpen()
		{
			XMLDataBase db = StartBase();
			ItemFrm frm = Open(db, "");
			Type(frm, "txtCost", "12р");
			// The OK answer is queued before Close, and the form is expected to stay visible with
			// no event added.
			AnswerMessageBox(DialogResult.OK);
			frm.Close();
			Assert.True(frm.Visible);
			Assert.Equal(4, db.objBase.SelectNodes("//main/event").Count);

			Type(frm, "txtCost", "12");
			// The cost is now valid but a fractional odometer reading is expected to be refused in
			// the same way.
			Type(frm, "txtKM", "13000.5");
			AnswerMessageBox(DialogResult.OK);
			frm.Close();
			Assert.True(frm.Visible);

			Type(frm, "txtKM", "13001");
			frm.Close();
			Assert.False(frm.Visible);
			Assert.Equal("12", db.getCostVal("e5"));
		}

		[Fact]
		public void KeysTypeAndBackspaceASelection()
		{
			bigkeys keys = new bigkeys();
			keys.gsFieldsNames = new[] { "txtKM" };
			keys.gsFieldsLabels = new[] { "Км" };
			keys.gsFieldsVals = new[] { "12345" };
			keys.gbFieldsType = new byte[] { 0 };
			keys.Show();
			try
			{
				TextBox txt = Get<TextBox>(keys, "txtEditFld");
				// Of "12345" this selects "234"; backspace removes the selection leaving "15", and
				// "9" goes in at the caret, giving "195". The next backspace removes the 9 and "7"
				// gives "175".
				txt.Select(1, 3);
				Call(keys, "processPushButton", "<-");
				Call(keys, "processPushButton", "9");
				Assert.Equal("195", txt.Text);
				Call(keys, "processPushButton", "<-");
				Call(keys, "processPushButton", "7");
				Assert.Equal("175", txt.Text);

				// A tap on "7" types it and redraws the whole pad, so the pressed key's highlight goes.
				Panel pad = Get<Panel>(keys, "mPanel");
				MouseEventArgs tap = new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0);
				// The handler is hooked only after MouseDown, so the captured rectangle is the
				// redraw from MouseUp; the tap at (5, 5) is expected to hit "7", inserted at the
				// caret after the first 7, giving "1775".
				Call(keys, "mPanel_MouseDown", pad, tap);
				Rectangle redrawn = Rectangle.Empty;
				pad.Invalidated += (s, e) => redrawn = e.InvalidRect;
				Call(keys, "mPanel_MouseUp", pad, tap);
				Assert.Equal("1775", txt.Text);
				Assert.Equal(pad.ClientRectangle, redrawn);
			}
			finally
			{
				keys.Close();
			}
		}

		[Fact]
		public void KeysOkBringsValuesBackCancelDropsThem()
		{
			XMLDataBase db = StartBase();
			ItemFrm frm = Open(db, "");
			Get<TextBox>(frm, "txtComment").Focus();
			string sLabel = "";
			When<bigkeys>(keys =>
			{
				// The keypad is expected to open on the focused field, so its title is the
				// comment's label.
				sLabel = keys.Text;
				Call(keys, "processPushButton", "Sp");
				Call(keys, "processPushButton", "а");
				// Up goes to the field before: fuel left, typed with digits and a dot.
				Call(keys, "changeCurField", false);
				Call(keys, "processPushButton", "1");
				Call(keys, "processPushButton", ".");
				Call(keys, "processPushButton", "5");
				Click(keys, "mnuOk_Click");
			});
			Click(frm, "mnuKeys_Click");
			Assert.Equal("коммент", sLabel);
			Assert.Equal(" а", Get<TextBox>(frm, "txtComment").Text);
			Assert.Equal("1.5", Get<TextBox>(frm, "txtRest").Text);
			// txtKM was not touched in the keypad, so it keeps 13000.
			Assert.Equal("13000", Get<TextBox>(frm, "txtKM").Text);

			When<bigkeys>(keys =>
			{
				Call(keys, "processPushButton", "9");
				// Cancel discards the typed 9, so the comment keeps " а".
				Click(keys, "mnuCancel_Click");
			});
			Click(frm, "mnuKeys_Click");
			Assert.Equal(" а", Get<TextBox>(frm, "txtComment").Text);
			// The form is closed with Cancel so this test writes no event.
			Click(frm, "mnuCancel_Click");
		}
	}
}
