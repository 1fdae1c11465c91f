/*
 * Runs the main window MainFrm on a base written by PrepareBase and checks the journal list, its
 * filter, the period statistics, the reminder list, deletion after a confirmation and saving on
 * exit. Column reads one column of a ListView from top to bottom for comparison with expected
 * arrays. Each form is closed in finally so a failed assert leaves no window open, and one test
 * calls getStatByPer directly on a base from StartBase.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Xml;
using AvtoService;
using Xunit;
using static AvtoService.Tests.Helpers;

namespace AvtoService.Tests
{
	public class MainFrmTests
	{
		/// <summary>
		/// The base files are prepared before the form is built, since the label and lists are
		/// checked right after Show.
		/// </summary>
		static MainFrm Start()
		{
			PrepareBase();
			MainFrm frm = new MainFrm();
			frm.Show();
			return frm;
		}

		/// <summary>
		/// SubItems[0] is the item's own text, the date, so column 1 is the odometer, 2 the name
		/// and 3 the cost.
		/// </summary>
		static string[] Column(ListView list, int iCol)
		{
			string[] vals = new string[list.Items.Count];
			for (int i = 0; i < vals.Length; i++)
			{
				vals[i] = list.Items[i].SubItems[iCol].Text;
			}
			return vals;
		}

		[Fact]
		public void StartShowsJournalFilterAndStatistics()
		{
			MainFrm frm = Start();
			try
			{
				Assert.Contains("Одометр: 13000 км, топливо: 20 л", Get<Label>(frm, "lblInfo").Text);

				ListView lvEvents = Get<ListView>(frm, "lvEvents");
				Assert.Equal(new[] { "12500", "12000", "11500" }, Column(lvEvents, 1));
				Assert.Equal(new[] { "Бензин", "плановое ТО", "Бензин" }, Column(lvEvents, 2));
				Assert.Equal(new[] { "2000", "2000", "1500" }, Column(lvEvents, 3));
				Assert.Equal(DateTime.Today.AddDays(-10).ToString("dd.MM.yy"), lvEvents.Items[0].Text);

				// The filter РАБОТА keeps the service under it, and is kept in the base.
				PickInCollect("a2");
				Click(frm, "butEvFiltr_Click");
				Assert.Equal(new[] { "плановое ТО" }, Column(lvEvents, 2));
				// The chosen filter id is stored in the base as well as shown on the button.
				Assert.Equal("a2", frm.objMyBase.getEventsFiltr());
				Assert.Equal("РАБОТА", Get<Button>(frm, "butEvFiltr").Text);

				// The statistics of the prepared period for the fuel article a1.
				Assert.Equal("Пробег: 1677 км", Get<Label>(frm, "lblStKm").Text);
				Assert.Equal("Затраты: 3500 р", Get<Label>(frm, "lblStRub").Text);
				Assert.Equal("Количество: 70", Get<Label>(frm, "lblStNum").Text);
				Assert.Equal("Расход: 2.5 л/100км", Get<Label>(frm, "lblStLKm").Text);
			}
			finally
			{
				frm.Close();
			}
		}

		[Fact]
		public void StatisticsWithoutBuyDateCountFromTheFirstEvent()
		{
			XMLDataBase db = StartBase();
			db.objBase.SelectSingleNode("//car/buydate").InnerText = "";
			db.objBase.SelectSingleNode("//car/lastdata/@odom").Value = "0";
			int iKM = 0, iRub = 0;
			float snNum = 0, snLKM = 0;
			db.getStatByPer(D(-70), D(0), "a", ref iKM, ref iRub, ref snNum, ref snLKM);
			// From the first event (11000 km) to today's reading (13000 km).
			Assert.Equal(2000, iKM);
			Assert.Equal(6500, iRub);

			// A price that rounds to 0 adds 0, not its quantity.
			db.objBase.SelectSingleNode("//event[@id='e3']/cost/@val").Value = "0.4";
			((XmlElement)db.objBase.SelectSingleNode("//event[@id='e3']/cost")).SetAttribute("num", "2");
			// iRub goes back to 0 so 4500 is the second call's total alone: 6500 less e3's 2000,
			// plus 0 from the price 0.4 that rounds to 0, rather than its quantity of 2.
			iRub = 0;
			db.getStatByPer(D(-70), D(0), "a", ref iKM, ref iRub, ref snNum, ref snLKM);
			Assert.Equal(4500, iRub);
		}

		[Fact]
		public void RemindersShowTheirState()
		{
			MainFrm frm = Start();
			try
			{
				ListView lvRem = Get<ListView>(frm, "lvRem");
				Assert.Equal(new[] { "мойка", "страховка", "плановое ТО", "шины", "масло" }, Column(lvRem, 0));
				Assert.Equal(Color.Red, lvRem.Items[0].ForeColor);
				Assert.Equal(Color.Green, lvRem.Items[1].ForeColor);
				Assert.Equal(Color.Blue, lvRem.Items[2].ForeColor);
				Assert.Equal(lvRem.ForeColor, lvRem.Items[3].ForeColor);
				// By odometer: 14000 km at 30 km a day from the purchase (10000 km, 100 days ago).
				Assert.Equal(DateTime.Today.AddDays(100.0 * 4000 / 3000 - 100).ToString("dd.MM.yy"), lvRem.Items[4].SubItems[1].Text);
				Assert.Equal("14000", lvRem.Items[4].SubItems[2].Text);
			}
			finally
			{
				frm.Close();
			}
		}

		[Fact]
		public void DeleteEventAndReminderAfterYes()
		{
			MainFrm frm = Start();
			try
			{
				ListView lvEvents = Get<ListView>(frm, "lvEvents");
				// The second row is e3, the service at 12000 km; the first deletion is answered No
				// and must leave all three rows.
				lvEvents.Items[1].Selected = true;
				AnswerMessageBox(DialogResult.No);
				Click(frm, "mnuDel_Click");
				Assert.Equal(3, lvEvents.Items.Count);

				AnswerMessageBox(DialogResult.Yes);
				Click(frm, "mnuDel_Click");
				Assert.Equal(new[] { "12500", "11500" }, Column(lvEvents, 1));
				Assert.Null(frm.objMyBase.objBase.SelectSingleNode("//event[@id='e3']"));

				TabControl tabs = Get<TabControl>(frm, "tabMain");
				// With the reminders tab selected, the same menu item is expected to delete the
				// selected reminder, the first row r1.
				tabs.SelectedIndex = 1;
				ListView lvRem = Get<ListView>(frm, "lvRem");
				lvRem.Items[0].Selected = true;
				AnswerMessageBox(DialogResult.Yes);
				Click(frm, "mnuDel_Click");
				Assert.Equal(4, lvRem.Items.Count);
				Assert.Null(frm.objMyBase.objBase.SelectSingleNode("//rem[@id='r1']"));
			}
			finally
			{
				frm.Close();
			}
		}

		[Fact]
		public void ExitSavesBaseAndBackupCopy()
		{
			MainFrm frm = Start();
			frm.objMyBase.setCarname("Lada");
			// Exit closes the form itself, so no finally is needed, and both the program's base
			// and the copy in CopyDir must hold the new car name and reading.
			Click(frm, "mnuExit_Click");

			foreach (string sFile in new[] { Path.Combine(ProgramDir, "base.xml"), Path.Combine(CopyDir, "base.xml") })
			{
				XmlDocument doc = new XmlDocument();
				doc.Load(sFile);
				Assert.Equal("Lada", doc.SelectSingleNode("//car/carname").InnerText);
				Assert.Equal("13000", doc.SelectSingleNode("//car/lastdata/@odom").Value);
			}
		}
	}
}
