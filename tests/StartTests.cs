/*
 * Checks how Initial starts when the program folder has no base.xml. It restores the copy from My
 * Documents and reports this in a message box; with no copy, it builds a fresh base with default
 * articles. Any real copy, and whether the folder existed, are recorded first and put back in
 * finally.
 */
using System;
using System.IO;
using System.Windows.Forms;
using AvtoService;
using Xunit;
using static AvtoService.Tests.Helpers;

namespace AvtoService.Tests
{
	public class StartTests
	{
		/// <summary>
		/// The device's "\My Documents", "/My Documents" here under MONO_IOMAP.
		/// </summary>
		const string MyDocuments = "/My Documents";

		[Fact]
		public void StartRestoresTheBackupElseBuildsANewBase()
		{
			string sBackup = Path.Combine(MyDocuments, "base.xml");
			bool fHadDir = Directory.Exists(MyDocuments);
			string sKept = File.Exists(sBackup) ? File.ReadAllText(sBackup) : null;
			Directory.CreateDirectory(MyDocuments);
			try
			{
				File.WriteAllText(sBackup, BaseXml());
				File.Delete(Path.Combine(ProgramDir, "base.xml"));
				string sCaption = "";
				// Answers the message box with OK and records its caption.
				When(f => f.GetType().Name == "MessageBoxForm", f =>
				{
					sCaption = f.Text;
					f.DialogResult = DialogResult.OK;
				});
				XMLDataBase db = new XMLDataBase();
				db.Initial();
				Assert.Equal("Данные восстановлены", sCaption);
				Assert.Equal("Niva", db.getCarname());

				File.Delete(sBackup);
				db = new XMLDataBase();
				db.Initial();
				Assert.Equal("Бензин", db.getCollectItemName("a1"));
				Assert.Equal("шиномонтаж, балансировка", db.getCollectItemName("a4"));
				Assert.Equal("a2", db.objBase.SelectSingleNode("//art[@id='a4']/@parid").Value);
				// A new base keeps its copy directory as the device path with a backslash;
				// SaveBase then writes base.xml into the program folder.
				Assert.Equal("\\My Documents", db.getCopyBaseDir());
				db.SaveBase();
				Assert.True(File.Exists(Path.Combine(ProgramDir, "base.xml")));
			}
			finally
			{
				File.Delete(sBackup);
				if (sKept != null)
				{
					File.WriteAllText(sBackup, sKept);
				}
				else if (!fHadDir)
				{
					Directory.Delete(MyDocuments);
				}
			}
		}
	}
}
