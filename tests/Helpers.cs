using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using AvtoService;
using Xunit;

// The forms share one X display and the tests share base.xml beside the program.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AvtoService.Tests
{
	static class Helpers
	{
		/// <summary>
		/// The folder of AvtoService.exe, where XMLDataBase keeps base.xml.
		/// </summary>
		public static readonly string ProgramDir = Path.GetDirectoryName(typeof(XMLDataBase).Assembly.Location);
		public static readonly string CopyDir = Path.Combine(Path.GetTempPath(), "avtoservice-tests-copy");

		public static string D(double days)
		{
			return DateTime.Today.AddDays(days).ToString("yyMMdd");
		}

		/// <summary>
		/// A base with lastdata of today, so the start asks nothing: two refuels, a service under
		/// РАБОТА, oil under ЗАПЧАСТИ, and reminders overdue, today, in 3 days, in 30 days and by
		/// odometer.
		/// </summary>
		public static string BaseXml()
		{
			return "<base name='main'><car id='c1'><carname>Niva</carname><fueltank>50</fueltank><vin>VIN1</vin>"
				+ "<licplate>A123</licplate><otherinfo>info</otherinfo><odomstart>10000</odomstart><buydate>" + D(-100) + "</buydate>"
				+ "<lastdata date='" + D(0) + "' odom='13000' fuel='20' /></car>"
				+ "<articles maxid='5'><art id='a1'><nm>Бензин</nm></art><art id='a2'><nm>РАБОТА</nm></art>"
				+ "<art id='a3' parid='a2' price='2000'><nm>плановое ТО</nm></art><art id='a4'><nm>ЗАПЧАСТИ</nm></art>"
				+ "<art id='a5' parid='a4'><nm>масло</nm></art></articles>"
				+ "<producers maxid='1'><prd id='pr1'><nm>Mann</nm></prd></producers>"
				+ "<places maxid='1'><plc id='pl1'><nm>СТО</nm></plc></places>"
				+ "<reminder maxid='5'><rem id='r1' date='" + D(-1) + "'><name>мойка</name></rem>"
				+ "<rem id='r2' date='" + D(0) + "'><name>страховка</name></rem>"
				+ "<rem id='r3' date='" + D(3) + "'><name id='a3' /><cost val='3000' /><repeat num='6' val='month' /></rem>"
				+ "<rem id='r4' date='" + D(30) + "'><name>шины</name></rem>"
				+ "<rem id='r5' odom='14000'><name id='a5' /></rem></reminder>"
				+ "<main maxid='4'>"
				+ "<event date='" + D(-10) + "' odom='12500' id='e4'><art id='a1' rest='10' /><cost val='50' num='40' /></event>"
				+ "<event date='" + D(-20) + "' odom='12000' id='e3'><art id='a3' /><cost val='2000' /></event>"
				+ "<event date='" + D(-30) + "' odom='11500' id='e2'><art id='a1' rest='5' /><cost val='50' num='30' /></event>"
				+ "<event date='" + D(-60) + "' odom='11000' id='e1'><art id='a5' /><cost val='500' num='2' /></event>"
				+ "</main><settings><copybasedir>" + CopyDir + "</copybasedir><prognosperiod>30</prognosperiod>"
				+ "<events><date1>" + D(-40) + "</date1><date2>" + D(0) + "</date2><filtr /></events>"
				+ "<statistic><date1>" + D(-40) + "</date1><date2>" + D(0) + "</date2><filtr>a1</filtr></statistic>"
				+ "</settings></base>";
		}

		/// <summary>
		/// Writes the prepared base.xml beside the program and empties the calendar and the copy
		/// folder.
		/// </summary>
		public static void PrepareBase()
		{
			File.WriteAllText(Path.Combine(ProgramDir, "base.xml"), BaseXml());
			File.Delete(Path.Combine(ProgramDir, "calendar.xml"));
			if (Directory.Exists(CopyDir))
			{
				Directory.Delete(CopyDir, true);
			}
			Directory.CreateDirectory(CopyDir);
		}

		/// <summary>
		/// XMLDataBase started on the prepared base, as the main window starts it.
		/// </summary>
		public static XMLDataBase StartBase()
		{
			PrepareBase();
			XMLDataBase db = new XMLDataBase();
			db.Initial();
			int iKmDay = 0;
			float snLitrKm = 0;
			db.calcPrognosParams(ref iKmDay, ref snLitrKm);
			return db;
		}

		public static T Get<T>(object obj, string name)
		{
			return (T)obj.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(obj);
		}

		public static object Call(object obj, string name, params object[] args)
		{
			return obj.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(obj, args);
		}

		/// <summary>
		/// Invokes a private event handler such as a menu item's Click.
		/// </summary>
		public static void Click(object form, string handler)
		{
			Call(form, handler, null, EventArgs.Empty);
		}

		/// <summary>
		/// Runs act on the first shown form that match accepts, from a timer that ticks inside the
		/// modal loop of the dialog; after 10 s whatever form is on top is closed, so a test fails
		/// instead of hanging.
		/// </summary>
		public static void When(Func<Form, bool> match, Action<Form> act)
		{
			Timer timer = new Timer();
			timer.Interval = 100;
			int iTicks = 0;
			timer.Tick += delegate
			{
				foreach (Form f in Application.OpenForms)
				{
					if (f.Visible && match(f))
					{
						timer.Stop();
						timer.Dispose();
						act(f);
						return;
					}
				}
				if (++iTicks > 100 && Application.OpenForms.Count > 0)
				{
					timer.Stop();
					Application.OpenForms[Application.OpenForms.Count - 1].Close();
				}
			};
			timer.Start();
		}

		public static void When<T>(Action<T> act) where T : Form
		{
			When(f => f is T, f => act((T)f));
		}

		/// <summary>
		/// Answers the next message box.
		/// </summary>
		public static void AnswerMessageBox(DialogResult answer)
		{
			When(f => f.GetType().Name == "MessageBoxForm", f => f.DialogResult = answer);
		}

		/// <summary>
		/// In the next collection picker selects the item sID and closes the picker, which hands
		/// the selection back.
		/// </summary>
		public static void PickInCollect(string sID)
		{
			When<CollectFrm>(frm =>
			{
				TreeView tree = Get<TreeView>(frm, "treeView1");
				tree.SelectedNode = Find(tree.Nodes, sID);
				frm.Close();
			});
		}

		public static TreeNode Find(TreeNodeCollection nodes, string sID)
		{
			foreach (TreeNode node in nodes)
			{
				if (node.Tag.ToString() == sID)
				{
					return node;
				}
				TreeNode found = Find(node.Nodes, sID);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}
	}
}
