/*
 * Checks that the settings form loads, saves and cancels, and that reminders are mirrored into the
 * device calendar through OutlookPOOM. The calendar tests write reminders with setRemRec and
 * compare the whole calendar, read back by Calendar, against what the base should have put there:
 * subject, start date as yyMMdd, and category.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using AvtoService;
using OutlookPOOM;
using Xunit;
using static AvtoService.Tests.Helpers;

namespace AvtoService.Tests
{
	public class SettingsAndCalendarTests
	{
		[Fact]
		public void SettingsLoadAndSaveCarData()
		{
			XMLDataBase db = StartBase();
			SettingsFrm frm = new SettingsFrm();
			frm.objMyBase = db;
			frm.Show();
			Assert.Equal("Niva", Get<TextBox>(frm, "txtCarName").Text);
			Assert.Equal("A123", Get<TextBox>(frm, "txtGN").Text);
			// The base's buy date lies 100 days back. Closing the form saves the edits, with the
			// date stored as yyMMdd, while mnuCancel_Click leaves the base unchanged.
			Assert.Equal(DateTime.Today.AddDays(-100), Get<DateTimePicker>(frm, "dateTimePicker1").Value.Date);
			Get<TextBox>(frm, "txtCarName").Text = "Lada 2107";
			Get<TextBox>(frm, "txtFuelTank").Text = "39";
			Get<DateTimePicker>(frm, "dateTimePicker1").Value = new DateTime(2024, 3, 15);
			frm.Close();
			Assert.Equal("Lada 2107", db.getCarname());
			Assert.Equal(39, db.getFuelVolume());
			Assert.Equal("240315", db.getBuydate());

			frm = new SettingsFrm();
			frm.objMyBase = db;
			frm.Show();
			Get<TextBox>(frm, "txtCarName").Text = "Volga";
			Click(frm, "mnuCancel_Click");
			Assert.Equal("Lada 2107", db.getCarname());
		}

		/// <summary>
		/// Lists every appointment as its subject, start date and categories. Items are indexed
		/// from 1 to Count, Start is an OLE Automation date converted with FromOADate, and Logon
		/// and Logoff bracket each read.
		/// </summary>
		static List<string> Calendar()
		{
			ApplicationPO app = new ApplicationPO();
			app.Logon();
			ItemCollection items = app.GetDefaultFolder(9).Items;
			List<string> list = new List<string>();
			for (int i = 1; i <= items.Count; i++)
			{
				Appointment item = (Appointment)items.Item(i);
				list.Add(item.Subject + " " + DateTime.FromOADate(item.Start).ToString("yyMMdd") + " " + item.Categories);
			}
			app.Logoff();
			return list;
		}

		[Fact]
		public void ReminderIsMirroredInTheCalendar()
		{
			XMLDataBase db = StartBase();
			Assert.True(db.mfOutlookDLL);

			string sID = db.setRemRec("", "ТО", "", D(5), 0, 3000, "", 0, "", true);
			// A nonzero cost is added to the subject in parentheses with р, the category is
			// CarMan, and the rem node gets an enabled calendar child.
			Assert.Equal(new[] { "ТО (3000р) " + D(5) + " CarMan" }, Calendar());
			Assert.NotNull(db.objBase.SelectSingleNode("//rem[@id='" + sID + "']/calendar[@en='true']"));

			// Saving under the same ID moves the appointment instead of adding a second one; the
			// cost 3000.5 is kept as the whole number 3000, both in the subject and in iCoast.
			db.setRemRec(sID, "ТО", "", D(9), 0, 3000.5f, "", 0, "", true);
			Assert.Equal(new[] { "ТО (3000р) " + D(9) + " CarMan" }, Calendar());
			string sName = "", sDate = ""; int iOdom = 0, iCoast = 0, iAccum = 0; byte bCalc = 0, bState = 0;
			db.getRemRec(sID, ref sName, ref sDate, ref iOdom, ref bCalc, ref iCoast, ref iAccum, ref bState);
			Assert.Equal(3000, iCoast);

			// A zero cost leaves the subject bare, and delRemItem removes only its own
			// appointment.
			db.setRemRec("", "мойка", "", D(2), 0, 0, "", 0, "", true);
			db.delRemItem(sID);
			Assert.Equal(new[] { "мойка " + D(2) + " CarMan" }, Calendar());
		}

		[Fact]
		public void OdometerReminderFollowsItsForecastOnSave()
		{
			XMLDataBase db = StartBase();
			// RemItemFrm hands on the date forecast for the odometer.
			string sDate = DateTime.Parse(db.calcCurDate("14000")).ToString("yyMMdd");
			string sID = db.setRemRec("", "ремень", "", sDate, 14000, 0, "", 0, "", true);
			Assert.Equal(DateTime.Today.AddDays(100.0 * 4000 / 3000 - 100).ToString("yyMMdd"), sDate);
			Assert.Equal(new[] { "ремень " + sDate + " CarMan" }, Calendar());
			db.SaveBase();

			// A new reading changes the forecast, and the next save moves the appointment.
			bool fCalc = false;
			db = new XMLDataBase();
			db.Initial();
			// A reading of 13900 gives 100 × 4000 / 3900 ≈ 102.6 days, which is 2.6 from today;
			// SaveBase recomputes the date and moves the appointment.
			db.miCurrOdom = 13900;
			db.SaveBase();
			sDate = db.getRemDate(sID, ref fCalc);
			Assert.Equal(DateTime.Today.AddDays(100.0 * 4000 / 3900 - 100).ToString("yyMMdd"), sDate);
			Assert.Equal(new[] { "ремень " + sDate + " CarMan" }, Calendar());
		}
	}
}
