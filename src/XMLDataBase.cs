using System;
using System.Xml;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;

using System.Collections;		// Коллекции
using System.ComponentModel;	// Атрибуты
using System.Reflection;		// Работа с данными через отражения

using System.Globalization;

namespace AvtoService
	{
	public class XMLDataBase
		{
		/// <summary>
		/// The whole database. Every accessor queries and edits this document directly, and only
		/// SaveBase writes it to disk, so any change is lost unless a save follows.
		/// </summary>
		public XmlDocument			objBase = new XmlDocument();
		/// <summary>
		/// Number format whose decimal separator Initial sets to "." at its end; getCostSum and
		/// getStatByPer parse with it, so a stored value such as "45.5" reads the same under any
		/// culture.
		/// </summary>
		public NumberFormatInfo		nf = new NumberFormatInfo();
		/// <summary>
		/// Cursor over the event being read or edited. setCurRec moves it by ID and sets it to null
		/// when no event matches, and each per-event get/set calls setCurRec first, so after a call
		/// it rests on the event last touched.
		/// </summary>
		public XmlNode				oxCurRec;		// Current node record
		/// <summary>
		/// Current odometer in km. 0 means not known yet: calcPrognosParams then estimates it, and
		/// setLastData skips writing lastdata.
		/// </summary>
		public int					miCurrOdom;
		/// <summary>
		/// Current fuel level in litres. 0 means not known: calcPrognosParams then estimates it and
		/// clamps a computed empty tank to 0.001 instead of 0, so the value does not look unknown
		/// again.
		/// </summary>
		public float				msnCurrFuel;
		/// <summary>
		/// Set by Initial when the calendar library file exists beside the executable; every
		/// calendar call in this class is skipped while it is false.
		/// </summary>
		public bool					mfOutlookDLL;
		/// <summary>
		/// Folder of the running executable, which base.xml is loaded from and saved to.
		/// </summary>
		private string				sDataBaseDir;
		/// <summary>
		/// Folder that receives the backup copy of base.xml. Initial treats an empty value as
		/// "nothing loaded yet" and moves on to its next stage.
		/// </summary>
		private string				sCopyBaseDir = "";

		/// <summary>
		/// Snapshot of mileage reminders that have calendar entries, one row per reminder: [i,0] is
		/// the reminder ID, [i,1] the calendar subject, [i,2] the forecast date as yyMMdd. An empty
		/// 0×0 array means there are none.
		/// </summary>
		private string[,]			listCalendarEv = new string[0,0];	// Содержит события из Ежедневника

		// Режимы convertDataVal
		public enum CONVERT_TYPE
			{
			DateFromBase = 0		// yyMMdd -> yyyy/MM/dd
			}
		
		/// <summary>
		/// Loads the database in three stages, and each stage runs only while sCopyBaseDir is still
		/// empty: the main file, then the copy in the documents folder with a warning box, then a
		/// new skeleton document. Load errors are swallowed, so the true result does not show which
		/// stage supplied the data.
		/// </summary>
		public bool Initial()
			{
			// Path of the first module of the executing assembly, cut down to its folder.
			sDataBaseDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName);
			
			XmlNode     objRecord;
			XmlNode     dummy;
			XmlAttribute attr;
			string		articleID = "";
			string		producerId = "";

			try
				{
				// Load replaces the whole document. A missing or malformed file throws; the empty
				// catch below catches it and sCopyBaseDir stays empty.
				objBase.Load(sDataBaseDir+"\\base.xml");
				if (objBase.SelectSingleNode("//settings/copybasedir") != null)
					{
					sCopyBaseDir = objBase.SelectSingleNode("//settings/copybasedir").InnerText;
					}
				// An empty or missing copybasedir setting falls back to the documents folder. If
				// no documents folder is found either, sCopyBaseDir stays empty, and the backup
				// load below runs even though this load succeeded.
				if (sCopyBaseDir.Length == 0)
					{
					sCopyBaseDir = getFolder_MyDocuments();
					}

				// Takes the calendar snapshot from the freshly loaded data, so the first SaveBase
				// can see which forecast dates changed during the session.
				readCalendarEvents();
				}
			catch {}
			if (sCopyBaseDir.Length == 0)
				{
				try
					{
					// No settings could be read at this point, so the backup is looked for in the
					// documents folder found now, not in a configured folder.
					objBase.Load(getFolder_MyDocuments()+"\\base.xml");
					if (objBase.SelectSingleNode("//settings/copybasedir") != null)
						{
						sCopyBaseDir = objBase.SelectSingleNode("//settings/copybasedir").InnerText;
						}
					// The warning appears only after the backup file has loaded without an
					// exception.
					MessageBox.Show("Восстановлена резервная копия базы", "Данные восстановлены", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);

					readCalendarEvents();
					}
				catch {}
				}
			// Third stage: an empty car, a seed article tree, two producers, empty place, reminder
			// and event lists, and default settings. ID_generation reads the partly built tree, so
			// each list is appended before its first ID is generated.
			if (sCopyBaseDir.Length == 0)
				{
				objRecord = objBase.CreateNode(XmlNodeType.Element, "base", "");
				attr = objBase.CreateAttribute("name");
				attr.Value = "main";
				objRecord.Attributes.Append(attr);
				objBase.AppendChild(objRecord);

				objRecord = objBase.CreateNode(XmlNodeType.Element, "car", "");
				attr = objBase.CreateAttribute("id");
				// No car element is in the tree yet, so ID_generation counts zero cars, stores no
				// maxid anywhere and returns c1.
				attr.Value = ID_generation("car");
				objRecord.Attributes.Append(attr);
				dummy = objBase.SelectSingleNode("//base");
				dummy.AppendChild(objRecord);

				objRecord = objBase.CreateNode(XmlNodeType.Element, "carname", "");
				dummy = objBase.SelectSingleNode("//car");
				dummy.AppendChild(objRecord);
				objRecord = objBase.CreateNode(XmlNodeType.Element, "fueltank", "");
				dummy = objBase.SelectSingleNode("//car");
				dummy.AppendChild(objRecord);

				objRecord = objBase.CreateNode(XmlNodeType.Element, "vin", "");
				dummy = objBase.SelectSingleNode("//car");
				dummy.AppendChild(objRecord);
				objRecord = objBase.CreateNode(XmlNodeType.Element, "licplate", "");
				dummy = objBase.SelectSingleNode("//car");
				dummy.AppendChild(objRecord);
				objRecord = objBase.CreateNode(XmlNodeType.Element, "otherinfo", "");
				dummy = objBase.SelectSingleNode("//car");
				dummy.AppendChild(objRecord);

				objRecord = objBase.CreateNode(XmlNodeType.Element, "odomstart", "");
				dummy = objBase.SelectSingleNode("//car");
				dummy.AppendChild(objRecord);
				objRecord = objBase.CreateNode(XmlNodeType.Element, "buydate", "");
				dummy = objBase.SelectSingleNode("//car");
				dummy.AppendChild(objRecord);

				// lastdata holds the last known date (yyMMdd), odometer and fuel. setLastData
				// refreshes it on each save, and the forecast and statistics methods fall back to
				// it.
				objRecord = objBase.CreateNode(XmlNodeType.Element, "lastdata", "");
				attr = objBase.CreateAttribute("date");
				attr.Value = DateTime.Today.ToString("yyMMdd");
				objRecord.Attributes.Append(attr);
				attr = objBase.CreateAttribute("odom");
				attr.Value = "0";
				objRecord.Attributes.Append(attr);
				attr = objBase.CreateAttribute("fuel");
				attr.Value = "0";
				objRecord.Attributes.Append(attr);
				dummy = objBase.SelectSingleNode("//car");
				dummy.AppendChild(objRecord);


				objRecord = objBase.CreateNode(XmlNodeType.Element, "articles", "");
				dummy = objBase.SelectSingleNode("//base");
				dummy.AppendChild(objRecord);

				objRecord = objBase.CreateNode(XmlNodeType.Element, "art", "");
				attr = objBase.CreateAttribute("id");
				// The articles list is still empty here, so this call already returns a1 and sets
				// maxid to 1. The fixed assignment below pins the fuel article to a1, the ID that
				// setRest, calcPrognosParams and getStatByPer test for.
				articleID = ID_generation("art");
				articleID = "a1";
				attr.Value = articleID;
				objRecord.Attributes.Append(attr);
				dummy = objBase.SelectSingleNode("//articles");
				dummy.AppendChild(objRecord);
				objRecord = objBase.CreateNode(XmlNodeType.Element, "nm", "");
				objRecord.InnerText = "Бензин";
				dummy = objBase.SelectSingleNode("//articles/art[@id='"+articleID+"']");
				dummy.AppendChild(objRecord);

				objRecord = objBase.CreateNode(XmlNodeType.Element, "art", "");
				attr = objBase.CreateAttribute("id");
				articleID = ID_generation("art");
				attr.Value = articleID;
				objRecord.Attributes.Append(attr);
				dummy = objBase.SelectSingleNode("//articles");
				dummy.AppendChild(objRecord);
				objRecord = objBase.CreateNode(XmlNodeType.Element, "nm", "");
				objRecord.InnerText = "РАБОТА";
				dummy = objBase.SelectSingleNode("//articles/art[@id='"+articleID+"']");
				dummy.AppendChild(objRecord);
				// This article becomes the parid of the next two; maxid is now 2, so they get a3
				// and a4, and a4 carries a default price of 600.
				producerId = articleID;

				objRecord = objBase.CreateNode(XmlNodeType.Element, "art", "");
				attr = objBase.CreateAttribute("id");
				articleID = ID_generation("art");
				attr.Value = articleID;
				objRecord.Attributes.Append(attr);
				attr = objBase.CreateAttribute("parid");
				attr.Value = producerId;
				objRecord.Attributes.Append(attr);
				dummy = objBase.SelectSingleNode("//articles");
				dummy.AppendChild(objRecord);
				objRecord = objBase.CreateNode(XmlNodeType.Element, "nm", "");
				objRecord.InnerText = "плановое ТО";
				dummy = objBase.SelectSingleNode("//articles/art[@id='"+articleID+"']");
				dummy.AppendChild(objRecord);

				objRecord = objBase.CreateNode(XmlNodeType.Element, "art", "");
				attr = objBase.CreateAttribute("id");
				articleID = ID_generation("art");
				attr.Value = articleID;
				objRecord.Attributes.Append(attr);
				attr = objBase.CreateAttribute("parid");
				attr.Value = producerId;
				objRecord.Attributes.Append(attr);
				attr = objBase.CreateAttribute("price");
				attr.Value = "600";
				objRecord.Attributes.Append(attr);
				dummy = objBase.SelectSingleNode("//articles");
				dummy.AppendChild(objRecord);
				objRecord = objBase.CreateNode(XmlNodeType.Element, "nm", "");
				objRecord.InnerText = "шиномонтаж, балансировка";
				dummy = objBase.SelectSingleNode("//articles/art[@id='"+articleID+"']");
				dummy.AppendChild(objRecord);

				objRecord = objBase.CreateNode(XmlNodeType.Element, "art", "");
				attr = objBase.CreateAttribute("id");
				articleID = ID_generation("art");
				attr.Value = articleID;
				objRecord.Attributes.Append(attr);
				dummy = objBase.SelectSingleNode("//articles");
				dummy.AppendChild(objRecord);
				objRecord = objBase.CreateNode(XmlNodeType.Element, "nm", "");
				objRecord.InnerText = "ЗАПЧАСТИ";
				dummy = objBase.SelectSingleNode("//articles/art[@id='"+articleID+"']");
				dummy.AppendChild(objRecord);
				// The parts group gets a5 and becomes the parent of a6 and a7, whose price
				// attributes getDefCostVal reads back as default costs.
				producerId = articleID;

				objRecord = objBase.CreateNode(XmlNodeType.Element, "art", "");
				attr = objBase.CreateAttribute("id");
				articleID = ID_generation("art");
				attr.Value = articleID;
				objRecord.Attributes.Append(attr);
				attr = objBase.CreateAttribute("parid");
				attr.Value = producerId;
				objRecord.Attributes.Append(attr);
				attr = objBase.CreateAttribute("price");
				attr.Value = "500";
				objRecord.Attributes.Append(attr);
				dummy = objBase.SelectSingleNode("//articles");
				dummy.AppendChild(objRecord);
				objRecord = objBase.CreateNode(XmlNodeType.Element, "nm", "");
				objRecord.InnerText = "масло мотор.";
				dummy = objBase.SelectSingleNode("//articles/art[@id='"+articleID+"']");
				dummy.AppendChild(objRecord);

				objRecord = objBase.CreateNode(XmlNodeType.Element, "art", "");
				attr = objBase.CreateAttribute("id");
				articleID = ID_generation("art");
				attr.Value = articleID;
				objRecord.Attributes.Append(attr);
				attr = objBase.CreateAttribute("parid");
				attr.Value = producerId;
				objRecord.Attributes.Append(attr);
				attr = objBase.CreateAttribute("price");
				attr.Value = "150";
				objRecord.Attributes.Append(attr);
				dummy = objBase.SelectSingleNode("//articles");
				dummy.AppendChild(objRecord);
				objRecord = objBase.CreateNode(XmlNodeType.Element, "nm", "");
				objRecord.InnerText = "фильтр масл.";
				dummy = objBase.SelectSingleNode("//articles/art[@id='"+articleID+"']");
				dummy.AppendChild(objRecord);


				objRecord = objBase.CreateNode(XmlNodeType.Element, "producers", "");
				dummy = objBase.SelectSingleNode("//base");
				dummy.AppendChild(objRecord);

				objRecord = objBase.CreateNode(XmlNodeType.Element, "prd", "");
				attr = objBase.CreateAttribute("id");
				// Producers have their own maxid counter on the producers element, so these two
				// become pr1 and pr2.
				producerId = ID_generation("prd");
				attr.Value = producerId;
				objRecord.Attributes.Append(attr);
				dummy = objBase.SelectSingleNode("//producers");
				dummy.AppendChild(objRecord);
				objRecord = objBase.CreateNode(XmlNodeType.Element, "nm", "");
				objRecord.InnerText = "LiquiMoli";
				dummy = objBase.SelectSingleNode("//producers/prd[@id='"+producerId+"']");
				dummy.AppendChild(objRecord);
				objRecord = objBase.CreateNode(XmlNodeType.Element, "prd", "");
				attr = objBase.CreateAttribute("id");
				producerId = ID_generation("prd");
				attr.Value = producerId;
				objRecord.Attributes.Append(attr);
				dummy = objBase.SelectSingleNode("//producers");
				dummy.AppendChild(objRecord);
				objRecord = objBase.CreateNode(XmlNodeType.Element, "nm", "");
				objRecord.InnerText = "Mann";
				dummy = objBase.SelectSingleNode("//producers/prd[@id='"+producerId+"']");
				dummy.AppendChild(objRecord);


				objRecord = objBase.CreateNode(XmlNodeType.Element, "places", "");
				dummy = objBase.SelectSingleNode("//base");
				dummy.AppendChild(objRecord);

				objRecord = objBase.CreateNode(XmlNodeType.Element, "reminder", "");
				dummy = objBase.SelectSingleNode("//base");
				dummy.AppendChild(objRecord);

				objRecord = objBase.CreateNode(XmlNodeType.Element, "main", "");
				dummy = objBase.SelectSingleNode("//base");
				dummy.AppendChild(objRecord);


				objRecord = objBase.CreateNode(XmlNodeType.Element, "settings", "");
				dummy = objBase.SelectSingleNode("//base");
				dummy.AppendChild(objRecord);

				// The next Initial reads this setting to find the backup folder, and
				// getCopyBaseDir and setCopyBaseDir work on it.
				objRecord = objBase.CreateNode(XmlNodeType.Element, "copybasedir", "");
				objRecord.InnerText = getFolder_MyDocuments();
				dummy = objBase.SelectSingleNode("//settings");
				dummy.AppendChild(objRecord);

				// dummy still points to settings from above, so prognosperiod and events become
				// siblings of copybasedir. prognosperiod is the forecast window in days that
				// calcPrognosParams reads.
				objRecord = objBase.CreateNode(XmlNodeType.Element, "prognosperiod", "");
				objRecord.InnerText = "30";
				dummy.AppendChild(objRecord);

				// date1, date2 and filtr hold a saved range and article filter that
				// getEventsData1, getEventsData2 and getEventsFiltr read back; statistic below has
				// the same layout for the getStat methods.
				objRecord = objBase.CreateNode(XmlNodeType.Element, "events", "");
				dummy.AppendChild(objRecord);
				objRecord = objBase.CreateNode(XmlNodeType.Element, "date1", "");
				objRecord.InnerText = DateTime.Today.ToString("yyMMdd");
				dummy = objBase.SelectSingleNode("//settings/events");
				dummy.AppendChild(objRecord);
				objRecord = objBase.CreateNode(XmlNodeType.Element, "date2", "");
				objRecord.InnerText = DateTime.Today.ToString("yyMMdd");
				dummy.AppendChild(objRecord);
				objRecord = objBase.CreateNode(XmlNodeType.Element, "filtr", "");
				dummy.AppendChild(objRecord);

				objRecord = objBase.CreateNode(XmlNodeType.Element, "statistic", "");
				dummy = objBase.SelectSingleNode("//settings");
				dummy.AppendChild(objRecord);
				objRecord = objBase.CreateNode(XmlNodeType.Element, "date1", "");
				objRecord.InnerText = DateTime.Today.ToString("yyMMdd");
				dummy = objBase.SelectSingleNode("//settings/statistic");
				dummy.AppendChild(objRecord);
				objRecord = objBase.CreateNode(XmlNodeType.Element, "date2", "");
				objRecord.InnerText = DateTime.Today.ToString("yyMMdd");
				dummy.AppendChild(objRecord);
				objRecord = objBase.CreateNode(XmlNodeType.Element, "filtr", "");
				dummy.AppendChild(objRecord);

				}

			// Runs on every path, including the fresh skeleton; the calendar helpers test this
			// flag before they create POOM.
			mfOutlookDLL = File.Exists(sDataBaseDir+"\\PocketOutlook.dll");

			nf.NumberDecimalSeparator = ".";

			return true;
			}
		/// <summary>
		/// Stamps lastdata from the current odometer and fuel, writes the main file (an error there
		/// reaches the caller), writes the backup copy with its errors ignored, and then syncs the
		/// calendar.
		/// </summary>
		public void SaveBase()
			{
			setLastData();
			objBase.Save(sDataBaseDir+"\\base.xml");
			if (sCopyBaseDir.Length > 0)
				{
				try
					{
					objBase.Save(sCopyBaseDir+"\\base.xml");
					}
				catch {}
				}

			// The calendar is synced after the file is written, from the snapshot taken at load or
			// at the last save.
			resaveCalendarEvents();
			}
		
		
		
		// CAR data functions ///////////////////////////////////
		public string getCarname()
			{
			// Returns "" when car or carname is missing, because InnerText on the null result
			// throws and the catch handles it.
			try
				{
				return objBase.SelectSingleNode("//car/carname").InnerText;
				}
			catch
				{
				return "";
				}
			}
		/// <summary>
		/// An empty value is rejected with false and does not clear the field. The result is also
		/// false when the element is missing. The other car setters below keep the same rule.
		/// </summary>
		public bool setCarname(string sInVal)
			{
			bool fRet = false;

			if (sInVal.Length > 0)
				{
				try
					{
					objBase.SelectSingleNode("//car/carname").InnerText = sInVal;
					fRet = true;
					}
				catch
					{
					fRet = false;
					}
				}
			return fRet;
			}


		public string getBuydate()
			{
			try
				{
				return objBase.SelectSingleNode("//car/buydate").InnerText;
				}
			catch
				{
				return "";
				}
			}
		public bool setBuydate(string sInVal)
			{
			bool fRet = false;

			if (sInVal.Length > 0)
				{
				try
					{
					objBase.SelectSingleNode("//car/buydate").InnerText = sInVal;
					fRet = true;
					}
				catch
					{
					fRet = false;
					}
				}
			return fRet;
			}


		/// <summary>
		/// Falls back to "45" litres only when the element is absent; an element that exists but is
		/// empty returns "".
		/// </summary>
		public string getFueltank()
			{
			try
				{
				return objBase.SelectSingleNode("//car/fueltank").InnerText;
				}
			catch
				{
				return "45";
				}
			}
		public bool setFueltank(string sInVal)
			{
			bool fRet = false;

			if (sInVal.Length > 0)
				{
				try
					{
					objBase.SelectSingleNode("//car/fueltank").InnerText = sInVal;
					fRet = true;
					}
				catch
					{
					fRet = false;
					}
				}
			return fRet;
			}


		public string getVIN()
			{
			try
				{
				return objBase.SelectSingleNode("//car/vin").InnerText;
				}
			catch
				{
				return "";
				}
			}
		public bool setVIN(string sInVal)
			{
			bool fRet = false;

			if (sInVal.Length > 0)
				{
				try
					{
					objBase.SelectSingleNode("//car/vin").InnerText = sInVal;
					fRet = true;
					}
				catch
					{
					fRet = false;
					}
				}
			return fRet;
			}


		public string getLicplate()
			{
			try
				{
				return objBase.SelectSingleNode("//car/licplate").InnerText;
				}
			catch
				{
				return "";
				}
			}
		public bool setLicplate(string sInVal)
			{
			bool fRet = false;

			if (sInVal.Length > 0)
				{
				try
					{
					objBase.SelectSingleNode("//car/licplate").InnerText = sInVal;
					fRet = true;
					}
				catch
					{
					fRet = false;
					}
				}
			return fRet;
			}


		public string getOtherInf()
			{
			try
				{
				return objBase.SelectSingleNode("//car/otherinfo").InnerText;
				}
			catch
				{
				return "";
				}
			}
		public bool setOtherInf(string sInVal)
			{
			bool fRet = false;

			if (sInVal.Length > 0)
				{
				try
					{
					objBase.SelectSingleNode("//car/otherinfo").InnerText = sInVal;
					fRet = true;
					}
				catch
					{
					fRet = false;
					}
				}
			return fRet;
			}

		/// <summary>
		/// An empty or missing odomstart reads as "0", so calcCurOdom, calcCurDate and
		/// getKMbyPeriod can convert the result to an int without a check.
		/// </summary>
		public string getOdomstart()
			{
			string sOdomstart = "";

			try
				{
				sOdomstart = objBase.SelectSingleNode("//car/odomstart").InnerText;
				}
			catch {}
			if (sOdomstart.Length == 0)
				{
				sOdomstart = "0";
				}

			return sOdomstart;
			}
		public bool setOdomstart(string sInVal)
			{
			bool fRet = false;

			if (sInVal.Length > 0)
				{
				try
					{
					objBase.SelectSingleNode("//car/odomstart").InnerText = sInVal;
					fRet = true;
					}
				catch
					{
					fRet = false;
					}
				}
			return fRet;
			}

		/// <summary>
		/// Tank size as an int. It is 45 when the element is missing, empty or not a whole number;
		/// "45.5", for example, makes XmlConvert.ToInt32 throw, so 45 is returned.
		/// </summary>
		public int getFuelVolume()
			{
			int iFuelVolume = 45;

			try
				{
				iFuelVolume = XmlConvert.ToInt32(objBase.SelectSingleNode("//car/fueltank").InnerText);
				}
			catch {}

			return iFuelVolume;
			}

		public DateTime getLastDate()
			{
			DateTime dtLastDate;
			
			dtLastDate = new DateTime();
			try
				{
				string sLastDate = objBase.SelectSingleNode("//car/lastdata").Attributes["date"].Value.ToString();
				dtLastDate = XmlConvert.ToDateTime(sLastDate, "yyMMdd");
				}
			catch {}

			return dtLastDate;
			}
		/// <summary>
		/// Changes only the date of lastdata and leaves odometer and fuel alone; calcPrognosParams
		/// calls it after its odometer prompt.
		/// </summary>
		public bool setLastDate()
			{
			bool fRet = false;

			try
				{
				string sCurrDate = DateTime.Today.ToString("yyMMdd");
				objBase.SelectSingleNode("//car/lastdata").Attributes["date"].Value = sCurrDate;
				fRet = true;
				}
			catch {}

			return fRet;
			}
		/// <summary>
		/// 0 when lastdata or its odom attribute is missing or not an integer, the same value that
		/// means "unknown" for miCurrOdom.
		/// </summary>
		public int getLastOdom()
			{
			int iLastOdom = 0;

			try
				{
				string sLastOdom = objBase.SelectSingleNode("//car/lastdata").Attributes["odom"].Value.ToString();
				iLastOdom = XmlConvert.ToInt32(sLastOdom);
				}
			catch {}

			return iLastOdom;
			}
		public float getLastFuel()
			{
			float snLastFuel = 0; 

			try
				{
				string sLastFuel = objBase.SelectSingleNode("//car/lastdata").Attributes["fuel"].Value.ToString();
				snLastFuel = XmlConvert.ToSingle(sLastFuel);
				}
			catch {}

			return snLastFuel;
			}
		/// <summary>
		/// Writes only when the odometer is known (miCurrOdom &gt; 0), and writes fuel only when it
		/// is above 0, so an unknown fuel level never overwrites the stored one. The result is true
		/// only if the date and odometer were written.
		/// </summary>
		public bool setLastData()
			{
			bool fRet = false;

			if (miCurrOdom > 0)
				{
				try
					{
					string sVal = DateTime.Today.ToString("yyMMdd");
					objBase.SelectSingleNode("//car/lastdata").Attributes["date"].Value = sVal;
					sVal = miCurrOdom.ToString();
					sVal = sVal.Replace(",", ".");
					objBase.SelectSingleNode("//car/lastdata").Attributes["odom"].Value = sVal;
					if (msnCurrFuel > 0)
						{
						// Under a culture with a comma separator, 12.5 prints as "12,5"; the
						// replace stores "12.5", which XmlConvert.ToSingle in getLastFuel can read
						// back.
						sVal = msnCurrFuel.ToString();
						sVal = sVal.Replace(",", ".");
						objBase.SelectSingleNode("//car/lastdata").Attributes["fuel"].Value = sVal;
						}
					fRet = true;
					}
				catch {}
				}
			return fRet;
			}


		// EVENT data function //////////////////////////////////
		public void setCurRec(string sID)
			{
			// Searches every event element in the document. SelectSingleNode returns null when
			// nothing matches, so oxCurRec becomes null; only a query error is caught, and in that
			// case the cursor keeps its previous event.
			string sPath = "//event[@id='"+sID+"']";
			try
				{
				oxCurRec = objBase.SelectSingleNode(sPath);
				}
			catch {}
			}

		/// <summary>
		/// Returns the stored date unchanged as yyMMdd, and "" for an empty ID, an unknown event or
		/// a missing attribute.
		/// </summary>
		public string getDate(string sID)
			{
			if (sID.Length == 0)
				{
				return "";
				}
			
			setCurRec(sID);
			if (oxCurRec == null)
				{
				return "";
				}
			
			try
				{
				return oxCurRec.Attributes["date"].Value.ToString();
				}
			catch {}

			return "";
			}
		/// <summary>
		/// A value that contains a slash is taken as year/month/day and converted by convertDataVal
		/// mode 2; any other value is stored as given. An empty result removes the date attribute.
		/// The result is false only for an empty ID or an unknown event.
		/// </summary>
		public bool setDate(string sID, string sInVal)	// Все даты в инфомации в виде yyMMdd
			{
			if (sID.Length == 0)
				{
				return false;
				}

			setCurRec(sID);
			if (oxCurRec == null)
				{
				return false;
				}
			
			string sVal;
			if (sInVal.IndexOf("/", 0) > -1)
				{
				sVal = convertDataVal(sInVal, 2);
				}
			else
				{
				sVal = sInVal;
				}
			if (sVal.Length > 0)
				{
				try
					{
					// For a missing attribute the indexer returns null, so this line throws and
					// the catch appends a new attribute.
					oxCurRec.Attributes["date"].Value = sVal;
					}
				catch
					{
					XmlAttribute attr = objBase.CreateAttribute("date");
					attr.Value = sVal;
					oxCurRec.Attributes.Append(attr);
					}
				}
			else
				{
				XmlAttribute attr = oxCurRec.Attributes["date"];
				if (attr != null)
					{
					oxCurRec.Attributes.Remove(attr);
					}
				}
			return true;
			}

		public string getOdom(string sID)
			{
			if (sID.Length == 0)
				{
				return "";
				}
			
			setCurRec(sID);
			if (oxCurRec == null)
				{
				return "";
				}

			try
				{
				return oxCurRec.Attributes["odom"].Value.ToString();
				}
			catch {}

			return "";
			}
		/// <summary>
		/// Same contract as setDate, without any conversion: an empty value removes odom, and
		/// anything else is stored as given.
		/// </summary>
		public bool setOdom(string sID, string sInVal)
			{
			if (sID.Length == 0)
				{
				return false;
				}
			
			setCurRec(sID);
			if (oxCurRec == null)
				{
				return false;
				}

			if (sInVal.Length > 0)
				{
				try
					{
					oxCurRec.Attributes["odom"].Value = sInVal;
					}
				catch
					{
					XmlAttribute attr = objBase.CreateAttribute("odom");
					attr.Value = sInVal;
					oxCurRec.Attributes.Append(attr);
					}
				}
			else
				{
				XmlAttribute attr = oxCurRec.Attributes["odom"];
				if (attr != null)
					{
					oxCurRec.Attributes.Remove(attr);
					}
				}
			return true;
			}

		/// <summary>
		/// When the event's art child has an id, valID receives it and the name comes from the
		/// article list (or "" if that article is gone). When it has no id, as with free text, the
		/// catch returns its inner text and valID keeps the caller's value. Returns "" when there
		/// is no art child.
		/// </summary>
		public string getArt(string sID, ref string valID)
			{
			if (sID.Length == 0)
				{
				return "";
				}
			
			setCurRec(sID);
			if (oxCurRec == null)
				{
				return "";
				}
			
			string sArt = "";
			try
				{
				valID = oxCurRec.SelectSingleNode("art").Attributes["id"].Value.ToString();
				sArt = getCollectItemName(valID);
				}
			catch
				{
				if (oxCurRec.SelectSingleNode("art") != null)
					{
					sArt = oxCurRec.SelectSingleNode("art").InnerText;
					}
				}
			return sArt;
			}
		public bool setArt(string sID, byte bMode, string sInVal)
			{
			/* Измененение элемента art события ID согласно заданному режиму:
				0 - Текст строки sVal пишется как значение внутреннего текста элемента. Атрибут id удаляется, если существовал.
				1 - Текст строки sVal пишется в качестве значения атрибута id. Внутренний текст элемента обнуляется.
			*/
			if (sID.Length == 0)
				{
				return false;
				}
			
			setCurRec(sID);
			if (oxCurRec == null)
				{
				return false;
				}

			// An empty value removes the art child. Otherwise the child is rebuilt, or appended
			// when missing, as the mode says.
			XmlNode objArt = oxCurRec.SelectSingleNode("art");

			if (sInVal.Length > 0)
				{
				XmlAttribute attr;
				if (objArt != null)
					{
					// The existing child is replaced by a freshly created element, so attr below
					// is always null and mode 1 always takes the create branch. Attributes of the
					// old child, such as rest written by setRest, are not carried over, so rest
					// has to be set after art.
					objArt = objBase.CreateNode(XmlNodeType.Element,"art", "");
					attr = objArt.Attributes["id"];
							switch(bMode)
								{
								case 0:
									{
										objArt.InnerText = sInVal;
										if (attr != null)
											{
											objArt.Attributes.Remove(attr);
											}
										break;
									}
								case 1:
									{
										objArt.InnerText = "";
										if (attr != null)
											{
											attr.Value = sInVal;
											}
										else
											{
											attr = objBase.CreateAttribute("id");
											attr.Value = sInVal;
											objArt.Attributes.Append(attr);
											}
										break;
									}
								}

						// With a bMode other than 0 or 1 the replacement is an empty art element.
						oxCurRec.ReplaceChild(objArt, oxCurRec.SelectSingleNode("art"));
						}
					else
						{
						objArt = objBase.CreateNode(XmlNodeType.Element, "art", "");
							switch(bMode)
								{
								case 0:
									{
									objArt.InnerText = sInVal;
									break;
									}
								case 1:
									{
									attr = objBase.CreateAttribute("id");
									attr.Value = sInVal;
									objArt.Attributes.Append(attr);
									break;
									}
								}
						oxCurRec.AppendChild(objArt);
						}

				}
			else if (objArt != null)
				{
				oxCurRec.RemoveChild(objArt);
				}

			return true;
			}

		/// <summary>
		/// Returns 0 for an empty ID or an unknown event, but -1 when there is no art child or no
		/// rest attribute, or when XmlConvert cannot parse the value.
		/// </summary>
		public float getRest(string sID)
			{
			if (sID.Length == 0)
				{
				return 0;
				}
			
			setCurRec(sID);
			if (oxCurRec == null)
				{
				return 0;
				}
			
			float snRest = -1;
			try
				{
				snRest = XmlConvert.ToSingle(oxCurRec.SelectSingleNode("art").Attributes["rest"].Value);
				}
			catch {}
			return snRest;
			}
		/// <summary>
		/// Accepted only on events whose article is a1, the fuel article that Initial creates. For
		/// any other article, or when the art child is missing, it returns false and changes
		/// nothing. An empty value removes rest.
		/// </summary>
		public bool setRest(string sID, string sInVal)
			{
			if (sID.Length == 0)
				{
				return false;
				}
			
			setCurRec(sID);
			if (oxCurRec == null)
				{
				return false;
				}

			XmlNode objArt = oxCurRec.SelectSingleNode("art");
			if (objArt == null)
				{
				return false;
				}

			string sArtID = objArt.Attributes["id"].Value.ToString();
			if (sArtID != "a1")
				{
				return false;
				}
			XmlAttribute attr = objArt.Attributes["rest"];

			if (sInVal.Length > 0)
				{
				if (attr != null)
					{
					attr.Value = sInVal;
					}
				else
					{
					attr = objBase.CreateAttribute("rest");
					attr.Value = sInVal;
					objArt.Attributes.Append(attr);
					}
				oxCurRec.ReplaceChild(objArt, oxCurRec.SelectSingleNode("art"));
				}
			else if (attr != null)
				{
				objArt.Attributes.Remove(attr);
				oxCurRec.ReplaceChild(objArt, oxCurRec.SelectSingleNode("art"));
				}
			return true;
			}
		

		/// <summary>
		/// Same lookup as getArt, for the producer child; the pr prefix of its id resolves it
		/// against the producers list.
		/// </summary>
		public string getProducer(string sID, ref string valID)
			{
			if (sID.Length == 0)
				{
				return "";
				}
			
			setCurRec(sID);
			if (oxCurRec == null)
				{
				return "";
				}
			
			string sPrd = "";
			try
				{
				valID = oxCurRec.SelectSingleNode("producer").Attributes["id"].Value.ToString();
				sPrd = getCollectItemName(valID);
				}
			catch
				{
				if (oxCurRec.SelectSingleNode("producer") != null)
					{
					sPrd = oxCurRec.SelectSingleNode("producer").InnerText;
					}
				}
			return sPrd;
			}
		/// <summary>
		/// Mirrors setArt for the producer child, including the rebuild that drops the old
		/// element's other attributes.
		/// </summary>
		public bool setProducer(string sID, byte bMode, string sInVal)
			{
			/* Измененение элемента producer события ID согласно заданному режиму:
				0 - Текст строки sVal пишется как значение внутреннего текста элемента. Атрибут id удаляется, если существовал.
				1 - Текст строки sVal пишется в качестве значения атрибута id. Внутренний текст элемента обнуляется.
			*/
			if (sID.Length == 0)
				{
				return false;
				}
			
			setCurRec(sID);
			if (oxCurRec == null)
				{
				return false;
				}

			XmlNode objPrd = oxCurRec.SelectSingleNode("producer");

			if (sInVal.Length > 0)
				{
				XmlAttribute attr;
				if (objPrd != null)
					{
					objPrd = objBase.CreateNode(XmlNodeType.Element,"producer", "");
					attr = objPrd.Attributes["id"];
							switch(bMode)
								{
								case 0:
									{
										objPrd.InnerText = sInVal;
										if (attr != null)
											{
											objPrd.Attributes.Remove(attr);
											}
										break;
									}
								case 1:
									{
										objPrd.InnerText = "";
										if (attr != null)
											{
											attr.Value = sInVal;
											}
										else
											{
											attr = objBase.CreateAttribute("id");
											attr.Value = sInVal;
											objPrd.Attributes.Append(attr);
											}
										break;
									}
								}
						oxCurRec.ReplaceChild(objPrd, oxCurRec.SelectSingleNode("producer"));
						}
					else
						{
						objPrd = objBase.CreateNode(XmlNodeType.Element, "producer", "");
							switch(bMode)
								{
								case 0:
									{
									objPrd.InnerText = sInVal;
									break;
									}
								case 1:
									{
									attr = objBase.CreateAttribute("id");
									attr.Value = sInVal;
									objPrd.Attributes.Append(attr);
									break;
									}
								}
						oxCurRec.AppendChild(objPrd);
						}

				}
			else if (objPrd != null)
				{
				oxCurRec.RemoveChild(objPrd);
				}

			return true;
			}

		/// <summary>
		/// Same lookup as getArt, for the place child; the pl prefix resolves it against the places
		/// list.
		/// </summary>
		public string getPlace(string sID, ref string valID)
			{
			if (sID.Length == 0)
				{
				return "";
				}
			
			setCurRec(sID);
			if (oxCurRec == null)
				{
				return "";
				}
			
			string sPlc = "";
			try
				{
				valID = oxCurRec.SelectSingleNode("place").Attributes["id"].Value.ToString();
				sPlc = getCollectItemName(valID);
				}
			catch
				{
				if (oxCurRec.SelectSingleNode("place") != null)
					{
					sPlc = oxCurRec.SelectSingleNode("place").InnerText;
					}
				}
			return sPlc;
			}
		/// <summary>
		/// Mirrors setArt for the place child, with the same two modes and the same removal on
		/// empty input.
		/// </summary>
		public bool setPlace(string sID, byte bMode, string sInVal)
			{
			/* Измененение элемента place события ID согласно заданному режиму:
				0 - Текст строки sVal пишется как значение внутреннего текста элемента. Атрибут id удаляется, если существовал.
				1 - Текст строки sVal пишется в качестве значения атрибута id. Внутренний текст элемента обнуляется.
			*/
			if (sID.Length == 0)
				{
				return false;
				}
			
			setCurRec(sID);
			if (oxCurRec == null)
				{
				return false;
				}

			XmlNode objPlc = oxCurRec.SelectSingleNode("place");

			if (sInVal.Length > 0)
				{
				XmlAttribute attr;
				if (objPlc != null)
					{
					objPlc = objBase.CreateNode(XmlNodeType.Element,"place", "");
					attr = objPlc.Attributes["id"];
							switch(bMode)
								{
								case 0:
									{
										objPlc.InnerText = sInVal;
										if (attr != null)
											{
											objPlc.Attributes.Remove(attr);
											}
										break;
									}
								case 1:
									{
										objPlc.InnerText = "";
										if (attr != null)
											{
											attr.Value = sInVal;
											}
										else
											{
											attr = objBase.CreateAttribute("id");
											attr.Value = sInVal;
											objPlc.Attributes.Append(attr);
											}
										break;
									}
								}
						oxCurRec.ReplaceChild(objPlc, oxCurRec.SelectSingleNode("place"));
						}
					else
						{
						objPlc = objBase.CreateNode(XmlNodeType.Element, "place", "");
							switch(bMode)
								{
								case 0:
									{
									objPlc.InnerText = sInVal;
									break;
									}
								case 1:
									{
									attr = objBase.CreateAttribute("id");
									attr.Value = sInVal;
									objPlc.Attributes.Append(attr);
									break;
									}
								}
						oxCurRec.AppendChild(objPlc);
						}

				}
			else if (objPlc != null)
				{
				oxCurRec.RemoveChild(objPlc);
				}

			return true;
			}

		public string getComment(string sID)
			{
			if (sID.Length == 0)
				{
				return "";
				}
			
			setCurRec(sID);
			if (oxCurRec == null)
				{
				return "";
				}
			
			string sComment;
			try
				{
				sComment = oxCurRec.SelectSingleNode("comment").InnerText;
				}
			catch {sComment = "";}
			return sComment;
			}
		/// <summary>
		/// An empty value removes the comment child. Otherwise its text is replaced, or a new child
		/// is appended when none exists.
		/// </summary>
		public bool setComment(string sID, string sInVal)
			{
			if (sID.Length == 0)
				{
				return false;
				}
			
			setCurRec(sID);
			if (oxCurRec == null)
				{
				return false;
				}

			if (sInVal.Length > 0)
				{
				try
					{
					oxCurRec.SelectSingleNode("comment").InnerText = sInVal;
					}
				catch
					{
					XmlNode objComment = objBase.CreateNode(XmlNodeType.Element, "comment", "");
					objComment.InnerText = sInVal;
					oxCurRec.AppendChild(objComment);
					}
				}
			else
				{
				XmlNode objComment = oxCurRec.SelectSingleNode("comment");
				if (objComment != null)
					{
					oxCurRec.RemoveChild(objComment);
					}
				}
			return true;
			}

		/// <summary>
		/// Reads an article's default price and normalizes it through trimSingleVal: "600" stays
		/// "600" and "149.999" becomes "150". Returns "" when the article or its price is missing
		/// or not a number.
		/// </summary>
		public string getDefCostVal(string sID)
			{
			string sPath = "//articles/art[@id='"+sID+"']";
			try
				{
				sPath = objBase.SelectSingleNode(sPath).Attributes["price"].Value.ToString();
				float snRes = XmlConvert.ToSingle(sPath);
				sPath = trimSingleVal(snRes);
				}
			catch
				{
				sPath = "";
				}
			return sPath;
			}
		/// <summary>
		/// Stores the value without normalizing it. A missing price attribute is appended; an
		/// unknown article gives false on that path. An empty value removes price and returns true
		/// even when the article does not exist.
		/// </summary>
		public bool setDefCostVal(string sID, string sInVal)
			{
			if (sID.Length == 0)
				{
				return false;
				}

			string sPath = "//articles/art[@id='"+sID+"']";
			XmlNode objArt = objBase.SelectSingleNode(sPath);
			if (sInVal.Length > 0)
				{
				try
					{
					objBase.SelectSingleNode(sPath).Attributes["price"].Value = sInVal;
					}
				catch
					{
					if (objArt == null)
						{
						return false;
						}
						XmlAttribute attr = objBase.CreateAttribute("price");
						attr.Value = sInVal;
						objBase.SelectSingleNode(sPath).Attributes.Append(attr);
					}
				}
			else if (objArt != null)
				{
				XmlAttribute attr = objArt.Attributes["price"];
				if (attr != null)
					{
					objBase.SelectSingleNode(sPath).Attributes.Remove(attr);
					}
				}
			return true;
			}

		public string getCostVal(string sID)
			{
			if (sID.Length == 0)
				{
				return "";
				}
			
			setCurRec(sID);
			if (oxCurRec == null)
				{
				return "";
				}
			
			string sVal;
			try
				{
				sVal = oxCurRec.SelectSingleNode("cost").Attributes["val"].Value.ToString();
				float snRes = XmlConvert.ToSingle(sVal);
				sVal = trimSingleVal(snRes);
				}
			catch
				{
				sVal = "";
				}
			return sVal;
			}
		/// <summary>
		/// When val is missing, the catch creates the cost child if needed and appends val to it.
		/// An empty value removes only val and leaves the cost child and its num.
		/// </summary>
		public bool setCostVal(string sID, string sInVal)
			{
			if (sID.Length == 0)
				{
				return false;
				}
			
			setCurRec(sID);
			if (oxCurRec == null)
				{
				return false;
				}

			if (sInVal.Length > 0)
				{
				try
					{
					oxCurRec.SelectSingleNode("cost").Attributes["val"].Value = sInVal;
					}
				catch
					{
					XmlNode objCost = oxCurRec.SelectSingleNode("cost");
					if (objCost == null)
						{
						objCost = objBase.CreateNode(XmlNodeType.Element, "cost", "");
						oxCurRec.AppendChild(objCost);
						}
					try
						{
						XmlAttribute attr = objBase.CreateAttribute("val");
						attr.Value = sInVal;
						objCost.Attributes.Append(attr);
						}
					catch {}
					}
				}
			else
				{
				XmlNode objCost = oxCurRec.SelectSingleNode("cost");
				if (objCost != null)
					{
					XmlAttribute attr = objCost.Attributes["val"];
					if (attr != null)
						{
						oxCurRec.SelectSingleNode("cost").Attributes.Remove(oxCurRec.SelectSingleNode("cost").Attributes["val"]);
						}
					}
				}
			return true;
			}

		public string getCostNum(string sID)
			{
			if (sID.Length == 0)
				{
				return "";
				}
			
			setCurRec(sID);
			if (oxCurRec == null)
				{
				return "";
				}
			
			string sNum;
			try
				{
				sNum = oxCurRec.SelectSingleNode("cost").Attributes["num"].Value.ToString();
				float snRes = XmlConvert.ToSingle(sNum);
				sNum = trimSingleVal(snRes);
				}
			catch
				{
				sNum = "";
				}
			return sNum;
			}
		/// <summary>
		/// Mirrors setCostVal for the num attribute of the same cost child.
		/// </summary>
		public bool setCostNum(string sID, string sInVal)
			{
			if (sID.Length == 0)
				{
				return false;
				}
			
			setCurRec(sID);
			if (oxCurRec == null)
				{
				return false;
				}

			if (sInVal.Length > 0)
				{
				try
					{
					oxCurRec.SelectSingleNode("cost").Attributes["num"].Value = sInVal;
					}
				catch
					{
					XmlNode objCost = oxCurRec.SelectSingleNode("cost");
					if (objCost == null)
						{
						objCost = objBase.CreateNode(XmlNodeType.Element, "cost", "");
						oxCurRec.AppendChild(objCost);
						}
					try
						{
						XmlAttribute attr = objBase.CreateAttribute("num");
						attr.Value = sInVal;
						objCost.Attributes.Append(attr);
						}
					catch {}
					}
				}
			else
				{
				XmlNode objCost = oxCurRec.SelectSingleNode("cost");
				if (objCost != null)
					{
					XmlAttribute attr = objCost.Attributes["num"];
					if (attr != null)
						{
						oxCurRec.SelectSingleNode("cost").Attributes.Remove(oxCurRec.SelectSingleNode("cost").Attributes["num"]);
						}
					}
				}
			return true;
			}

		/// <summary>
		/// Whole-currency total of one event: val alone, or val times num when num parses and val
		/// is above 1. Both are parsed with nf, so "." is the decimal separator whatever the
		/// culture.
		/// </summary>
		public string getCostSum(string sID)
			{
			if (sID.Length == 0)
				{
				return "";
				}
			
			setCurRec(sID);
			if (oxCurRec == null)
				{
				return "";
				}

			string sSum = "";
			int iSum = 0;
			float snSum;
			
			try
				{
				sSum = oxCurRec.SelectSingleNode("cost").Attributes["val"].Value.ToString();
				snSum = float.Parse(sSum, nf);
				try
					{
					sSum = oxCurRec.SelectSingleNode("cost").Attributes["num"].Value.ToString();
					float snNum = float.Parse(sSum, nf);
					// With val 45.5 and num 40 the total is 1820. With val 0.8 and num 40 the
					// multiplication is skipped, and 0.8 rounds to 1.
					if (snSum > 1)
						{
						snSum *= snNum;
						}
					}
				catch {}
				// Convert.ToInt32 rounds half to even, so 1820.5 becomes 1820; a price under 0.5
				// gives "0". Without a cost the result is empty.
				iSum = Convert.ToInt32(snSum);
				sSum = iSum.ToString();
				}
			catch {}
			
			return sSum;
			}


		/// <summary>
		/// Returns the next sequential ID for a list. The counter is a maxid attribute on the list
		/// element and only grows, so IDs of deleted items are not given out again. Without maxid,
		/// the count of existing items seeds it: 3 articles and no maxid give maxid 4 and "a4".
		/// Only the six names in the switch get a list and a prefix.
		/// </summary>
		public string ID_generation(string sElemName)
			{
			string sPath = "//"+sElemName;

			string baseName = "";

			switch (sElemName)
				{
				case "car":
					{
					sPath = "//car";
					baseName = "car";
					break;
					}
				case "art":
					{
					sPath = "//articles/art";
					baseName = "articles";
					break;
					}
				case "plc":
					{
					sPath = "//places/plc";
					baseName = "places";
					break;
					}
				case "prd":
					{
					sPath = "//producers/prd";
					baseName = "producers";
					break;
					}
				case "rem":
					{
					sPath = "//reminder/rem";
					baseName = "reminder";
					break;
					}
				case "event":
					{
					sPath = "//main/event";
					baseName = "main";
					break;
					}
				}

			// Looked up apart from objID, so that a maxid can be added to a list element that
			// exists but has none yet.
			XmlNode parObj = objBase.SelectSingleNode("//"+baseName);
			int	iID = 0;
			XmlAttribute objID = null;
			try
				{
				objID = objBase.SelectSingleNode("//"+baseName).Attributes["maxid"];
				}
			catch {}			
			if (objID != null)
				{
				iID = XmlConvert.ToInt32(objID.Value.ToString());
				}
			else
				{
				XmlNodeList selectedNodes;
				selectedNodes = objBase.SelectNodes(sPath);
				iID = selectedNodes.Count;
				}
			iID++;
			if (objID != null)
				{
				objID.Value = iID.ToString();
				}
			else
				{
				// When the list element does not exist, as for the first car in Initial, nothing
				// is stored, and the next call counts the items again.
				if (parObj != null)
					{
					objID = objBase.CreateAttribute("maxid");
					objID.Value = iID.ToString();
					parObj.Attributes.Append(objID);
					}
				}

			// These prefixes are what getCollectItemName and the other collection methods dispatch
			// on: "a" for articles, "pl" for places, "pr" for producers.
			string sID = iID.ToString();
			switch (sElemName)
				{
				case "car":
					{
					sID = "c"+sID;
					break;
					}
				case "art":
					{
					sID = "a"+sID;
					break;
					}
				case "plc":
					{
					sID = "pl"+sID;
					break;
					}
				case "prd":
					{
					sID = "pr"+sID;
					break;
					}
				case "event":
					{
					sID = "e"+sID;
					break;
					}
				case "rem":
					{
					sID = "r"+sID;
					break;
					}
				}

			return sID;
			}

		/// <summary>
		/// Creates an event dated today and stamped with miCurrOdom, appends it at the end of main,
		/// leaves oxCurRec on it and returns its ID. The end of the list is not its sorted place;
		/// positionRec moves it there.
		/// </summary>
		public string createNewRec()
			{
			oxCurRec = objBase.CreateNode(XmlNodeType.Element, "event", "");
			XmlAttribute attr;
			attr = objBase.CreateAttribute("date");
			// Month and day have no leading zero here (month 3 is "3"), and convertDataVal mode 2
			// pads them to two digits while cutting the year to its last two.
			string sDateData = DateTime.Today.Year.ToString()+"/"+DateTime.Today.Month.ToString()+"/"+DateTime.Today.Day.ToString();
			sDateData = convertDataVal(sDateData, 2);
			attr.Value = sDateData;
			oxCurRec.Attributes.Append(attr);

			attr = objBase.CreateAttribute("odom");
			sDateData = miCurrOdom.ToString();
			attr.Value = sDateData;
			oxCurRec.Attributes.Append(attr);

			attr = objBase.CreateAttribute("id");
			attr.Value = ID_generation("event");
			sDateData = attr.Value;
			oxCurRec.Attributes.Append(attr);
			
			XmlNode parObj = objBase.SelectSingleNode("//main");
			parObj.AppendChild(oxCurRec);
			return sDateData;
			}

		/// <summary>
		/// Moves the event into newest-first order by placing it before the first other event whose
		/// odometer and date are both not greater than its own. If no event qualifies, the node
		/// stays where it is. An empty sID means the current record, so oxCurRec must be set before
		/// the call.
		/// </summary>
		public void positionRec(string sID)
			{
			if (sID.Length == 0)
				{
				sID = oxCurRec.Attributes["id"].Value.ToString();
				}
			if (sID.Length > 0 && oxCurRec.Attributes["id"].Value.ToString() != sID)
				{
				setCurRec(sID);
				}
			
			XmlNode parObj = objBase.SelectSingleNode("//main");

			string sOdom = oxCurRec.Attributes["odom"].Value.ToString();
			if (sOdom.Length == 0)
				{
				sOdom = "0";
				}
			string sDate = oxCurRec.Attributes["date"].Value.ToString();
			if (sDate.Length == 0)
				{
				sDate = DateTime.Today.ToString("yyMMdd");
				}

			// Both values enter the query as bare numbers, so dates compare as yyMMdd integers.
			// The empty cases above are replaced first so that the expression stays valid.
			string sPath = "//event[@id!='"+sID+"' and (number(@odom) <= "+sOdom+") and (number(@date) <= "+sDate+")]";
			XmlNode pos_node = objBase.SelectSingleNode(sPath);
			if (pos_node != null)
				{
				// InsertBefore first takes a node that is already in the tree out of its old
				// position, so this moves the event and does not copy it.
				parObj.InsertBefore(oxCurRec, pos_node);
				}
			}

		/// <summary>
		/// Removes only events under main; returns false when no such ID exists. Reminders and
		/// collection items are never matched here.
		/// </summary>
		public bool deleteRec(string sID)
			{
			string sPath = "//main/event[@id='"+sID+"']";
			XmlNode curRec;
			curRec = objBase.SelectSingleNode(sPath);
			if (curRec == null)
				{
				return false;
				}
			curRec.ParentNode.RemoveChild(curRec);
			return true;
			}


		
		// Events ///////////////////////////////////////////////
		public string getEventsData1()   // Return EventsData1
			{
			string sData1 = "";
			try
				{
				// When the events date1 setting is missing, the catch falls back to the car's buy
				// date.
				sData1 = objBase.SelectSingleNode("//settings/events/date1").InnerText;
				}
			catch
				{
				sData1 = objBase.SelectSingleNode("//car/buydate").InnerText;
				}
			return sData1;
			}
		public bool setEventsData1(string sInVal)
			{
			bool fRet = false;

			if (sInVal.Length > 0)
				{
				try
					{
					objBase.SelectSingleNode("//settings/events/date1").InnerText = sInVal;
					fRet = true;
					}
				catch
					{
					fRet = false;
					}
				}
			return fRet;
			}

		public string getEventsData2()		// Return EventsData2
			{
			string sData2 = "";
			try
				{
				// Falls back to today's date, also as yyMMdd, when the setting is missing.
				sData2 = objBase.SelectSingleNode("//settings/events/date2").InnerText;
				}
			catch
				{
				sData2 = DateTime.Today.ToString("yyMMdd");
				}
			return sData2;
			}
		public bool setEventsData2(string sInVal)
			{
			bool fRet = false;

			if (sInVal.Length > 0)
				{
				try
					{
					objBase.SelectSingleNode("//settings/events/date2").InnerText = sInVal;
					fRet = true;
					}
				catch
					{
					fRet = false;
					}
				}
			return fRet;
			}

		public string getEventsFiltr()		// Return Events Filtr
			{
			string sFiltr = "";
			try
				{
				sFiltr = objBase.SelectSingleNode("//settings/events/filtr").InnerText;
				}
			catch
				{
				sFiltr = "";
				}
			return sFiltr;
			}
		/// <summary>
		/// An empty value clears the filter element with RemoveAll and returns true even when the
		/// element is missing. A non-empty value needs the element and returns false without it.
		/// </summary>
		public bool setEventsFiltr(string sInVal)
			{
			bool fRet = false;

			if (sInVal.Length > 0)
				{
				XmlNode objEvents = objBase.SelectSingleNode("//settings/events/filtr");
				if (objEvents != null)
					{
					objEvents.InnerText = sInVal;
					fRet = true;
					}
				}
			else
				{
				XmlNode objEvents = objBase.SelectSingleNode("//settings/events/filtr");
				if (objEvents != null)
					{
					objEvents.RemoveAll();
					}
				fRet = true;
				}
			return fRet;
			}
		
		
		// Reminder
		public string getRemName(string sID)
			{
			if (sID.Length == 0)
				{
				return "";
				}

			// The name is resolved like getArt: an id on the name child is looked up in the
			// collections, otherwise the child's text is used; "" when there is no name.
			XmlNode objRem = objBase.SelectSingleNode("//reminder/rem[@id='"+sID+"']");
			if (objRem == null)
				{
				return "";
				}

			string sText = "";
			try
				{
				string sArtID = objRem.SelectSingleNode("name").Attributes["id"].Value.ToString();
				sText = getCollectItemName(sArtID);
				}
			catch
				{
				if (objRem.SelectSingleNode("name") != null)
					{
					sText = objRem.SelectSingleNode("name").InnerText;
					}
				}
			return sText;
			}

		/// <summary>
		/// Returns the stored date (yyMMdd) when there is one. Otherwise it forecasts a date from
		/// the odom target with calcCurDate, converts it to yyMMdd and sets fProgn. With neither
		/// attribute the result is "" and fProgn is false.
		/// </summary>
		public string getRemDate(string sID, ref bool fProgn)
			{
			fProgn = false;
			if (sID.Length == 0)
				{
				return "";
				}

			XmlNode objRem = objBase.SelectSingleNode("//reminder/rem[@id='"+sID+"']");
			if (objRem == null)
				{
				return "";
				}

			string sDate = "";
			try
				{
				sDate = objRem.Attributes["date"].Value.ToString();
				}
			catch
				{
				if (objRem.Attributes["odom"] != null)
					{
					sDate = objRem.Attributes["odom"].Value.ToString();
					sDate = calcCurDate(sDate);
					// calcCurDate returns DateTime.ToString output in the current culture;
					// DateTime.Parse reads it back here before it is cut down to yyMMdd.
					if (sDate.Length > 6)
						{
						sDate = DateTime.Parse(sDate).ToString("yyMMdd");
						}
					fProgn = true;
					}
				}

			return sDate;
			}

		/// <summary>
		/// Cost cut down to an int, so "599.9" gives 599; 0 when the reminder or its cost is
		/// missing or unparsable.
		/// </summary>
		public int getRemCoast(string sID)
			{
			if (sID.Length == 0)
				{
				return 0;
				}

			XmlNode objRem = objBase.SelectSingleNode("//reminder/rem[@id='"+sID+"']");
			if (objRem == null)
				{
				return 0;
				}

			string	sData = "";
			int		iCoast = 0;

			try
				{
				sData = objRem.SelectSingleNode("cost").Attributes["val"].Value.ToString();
				iCoast = (int)XmlConvert.ToSingle(sData);
				}
			catch {}

			return iCoast;
			}

		/// <summary>
		/// Builds one reminder's display values. bCalc shows what is stored: 1 for a date (the
		/// odometer is then forecast), 2 for an odometer target (the date is then forecast). sDate
		/// comes back as dd.MM.yy. Ref values that get nothing assigned keep the caller's values.
		/// </summary>
		public bool getRemRec(string sID, ref string sName, ref string sDate, ref int iOdom, ref byte bCalc, ref int iCoast, ref int iAccum, ref byte bState)
			{
			if (sID.Length == 0)
				{
				return false;
				}

			XmlNode objRem = objBase.SelectSingleNode("//reminder/rem[@id='"+sID+"']");
			if (objRem == null)
				{
				return false;
				}
			
			string sData = "";

			// Get remind name ///////////////////////////////////////////////
			try
				{
				sData = objRem.SelectSingleNode("name").Attributes["id"].Value.ToString();
				sName = getCollectItemName(sData);
				}
			catch
				{
				if (objRem.SelectSingleNode("name") != null)
					{
					sName = objRem.SelectSingleNode("name").InnerText;
					}
				}

			// Get remind date ///////////////////////////////////////////////
			try
				{
				sDate = objRem.Attributes["date"].Value.ToString();
				// Turns yyMMdd into yyyy/MM/dd, the form that calcCurOdom and Convert.ToDateTime
				// below parse; two-digit years below 80 are taken as 20xx.
				sDate = convertDataVal(sDate, (int)CONVERT_TYPE.DateFromBase);
				iOdom = calcCurOdom(sDate);
				bCalc = 1;
				}
			catch
				{
				if (objRem.Attributes["odom"] != null)
					{
					sData = objRem.Attributes["odom"].Value.ToString();
					iOdom = int.Parse(sData);
					sDate = calcCurDate(sData);
					bCalc = 2;
					}
				}
			DateTime dCurrDate = DateTime.Today;
			if (sDate.Length > 0)
				{
				// sDate now holds either the yyyy/MM/dd form or calcCurDate's culture string; both
				// parse here, and dCurrDate becomes the reminder day used for the accumulation and
				// the state below.
				dCurrDate = Convert.ToDateTime(sDate);
				sDate = dCurrDate.ToString("dd.MM.yy");
				}

			try
				{
				sData = objRem.SelectSingleNode("cost").Attributes["val"].Value.ToString();
				iCoast = (int)XmlConvert.ToSingle(sData);
				}
			catch {}

			// iAccum is the share of the cost that has built up since the last repeat, and it is
			// set only when a repeat and a positive cost exist.
			if (objRem.SelectSingleNode("repeat") != null)
				{
				if (iCoast > 0)
					{
					sData = objRem.SelectSingleNode("repeat").Attributes["num"].Value.ToString();
					int iRepeat = int.Parse(sData);
					sData = objRem.SelectSingleNode("repeat").Attributes["val"].Value.ToString();
					int iPass = 0;
					double snPass = 0;
					// For a mileage repeat, the distance still to go is measured from the current
					// odometer: repeat 10000 km, cost 5000, target 58000, current 55000 leave 3000
					// km, 3000/10000 × 5000 = 1500, so iAccum = 3500.
					if (sData == "km")
						{
						iPass = iOdom - miCurrOdom;
						snPass = iPass;
						snPass /= iRepeat;
						snPass *= iCoast;
						snPass = iCoast - snPass;
						}
					else
						{
						// Time repeats are turned into days with fixed month and year lengths: 6
						// months is 180 days, and 45 days left at a cost of 1200 give 1200 −
						// 45/180 × 1200 = 900. An unknown unit leaves the number as days.
						switch (sData)
							{
							case "day":
								break;
							case "week":
								{
								iRepeat *= 7;
								break;
								}
							case "month":
								{
								iRepeat *= 30;
								break;
								}
							case "year":
								{
								iRepeat *= 365;
								break;
								}
							}
						// Parses back the dd.MM.yy string formed above, so the days left count
						// from today to the reminder day.
						dCurrDate = XmlConvert.ToDateTime(sDate, "dd.MM.yy");
						TimeSpan nD = dCurrDate - DateTime.Today;
						iPass = nD.Days;
						snPass = iPass;
						snPass /= iRepeat;
						snPass *= iCoast;
						snPass = iCoast - snPass;
						}
					iAccum = Convert.ToInt32(snPass);
					}				
				}

			// Get remind state ///////////////////////////////////////////////
			TimeSpan tsElapsed = dCurrDate - DateTime.Today; // Days elapsed or remaining
			// Whole days from today to the reminder day: 1 to 7 gives 3, 0 gives 2, negative gives
			// 1, more than 7 gives 0. A reminder with neither date nor odometer counts as today
			// and gets 2.
			if (tsElapsed.Days > 0 && tsElapsed.Days < 8)	// Неделя до напоминания
				{
				bState = 3;
				}
			else if (tsElapsed.Days == 0)	// Меньше суток - напоминание
				{
				bState = 2;
				}
			else if (tsElapsed.Days <= 0)	// Просрочено
				{
				bState = 1;
				}
			else
				{
				bState = 0;
				}

			return true;
			}

		public bool getRemRecI(string sID, ref string sRemName, ref string sArtID, ref string sRemDate, ref int iRemOdom, ref float snCoast, ref string sComment, ref int iRepNum, ref string sRepVal, ref bool fCalendar)
			{
			sRemName = "";
			sRemDate = "";
			sRepVal = "";
			sComment = "";
			iRemOdom = 0;
			snCoast = 0;
			iRepNum = 0;
			if (sID.Length == 0)
				{
				return false;
				}

			string sPath = "//reminder/rem[@id='"+sID+"']";
			XmlNode objRem = objBase.SelectSingleNode(sPath);
			if (objRem == null)
				{
				return false;
				}

			try
				{
				sArtID = objRem.SelectSingleNode("name").Attributes["id"].Value.ToString();
				sRemName = getCollectItemName(sArtID);
				}
			catch
				{
				if (objRem.SelectSingleNode("name") != null)
					{
					sRemName = objRem.SelectSingleNode("name").InnerText;
					}
				}
			try
				{
				sRemDate = objRem.Attributes["date"].Value.ToString();
				}
			catch
				{
				if (objRem.Attributes["odom"] != null)
					{
					iRemOdom = XmlConvert.ToInt32(objRem.Attributes["odom"].Value);
					}
				}
			if (objRem.SelectSingleNode("cost") != null)
				{
				try
					{
					snCoast = XmlConvert.ToSingle(objRem.SelectSingleNode("cost").Attributes["val"].Value);
					}
				catch
					{
					snCoast = 0;
					}
				}
			if (objRem.SelectSingleNode("comment") != null)
				{
				sComment = objRem.SelectSingleNode("comment").InnerText;
				}
			if (objRem.SelectSingleNode("repeat") != null)
				{
				try
					{
					sRepVal = objRem.SelectSingleNode("repeat").Attributes["val"].Value.ToString();
					iRepNum = XmlConvert.ToInt32(objRem.SelectSingleNode("repeat").Attributes["num"].Value);
					}
				catch {}
				}

			fCalendar = false;
			if (objRem.SelectSingleNode("calendar") != null && objRem.SelectSingleNode("calendar").Attributes.GetNamedItem("en").InnerText == "true")
				{
				fCalendar = true;
				}

			return true;
			}

		/// <summary>
		/// Creates the reminder when sID matches none (a new ID is generated and returned),
		/// otherwise updates it; then writes the repeat, name, cost, comment and calendar children,
		/// and an empty or zero input removes the matching child. A reminder keeps either odom or
		/// date, not both, and iRemOdom &gt; 0 wins.
		/// </summary>
		public string setRemRec(string sID, string sRemName, string sArtID, string sRemDate, int iRemOdom, float snCoast, string sComment, int iRepNum, string sRepVal, bool fCalendar)
			{
			string sVal = "";

			XmlNode objRem;
			XmlNode objNode;
			XmlAttribute attr;

			string sEventOldSubj = "";
			string sEventOldDate = "";
			bool   fOldCalndr = false;

			string sPath = "//reminder/rem[@id='"+sID+"']";
			objRem = objBase.SelectSingleNode(sPath);
			if (objRem == null)
				{
				objRem = objBase.CreateNode(XmlNodeType.Element, "rem", "");

				attr = objBase.CreateAttribute("id");
				sID = ID_generation("rem");
				attr.Value = sID;
				objRem.Attributes.Append(attr);

				if (iRemOdom > 0)
					{
					sPath = "odom";
					sVal = iRemOdom.ToString();
					}
				else
					{
					sPath = "date";
					sVal = sRemDate;
					}
				attr = objBase.CreateAttribute(sPath);
				attr.Value = sVal;
				objRem.Attributes.Append(attr);

				objNode = objBase.SelectSingleNode("//reminder");
				if (objNode != null)
					{
					objNode.AppendChild(objRem);
					}
				}
			else
				{
				// Old calendar event
				sEventOldSubj = getRemName(sID);
				// Old subject and date are read before any attribute changes, because the existing
				// calendar item is found by them; fOldCalndr records whether the old date was a
				// forecast.
				int iOldCoast = getRemCoast(sID);
				sEventOldDate = getRemDate(sID, ref fOldCalndr);
				sEventOldSubj = getCalendarSubject(sEventOldSubj, iOldCoast);
				attr = objRem.Attributes["date"];

				XmlAttribute odAttr = objRem.Attributes["odom"];
				if (iRemOdom > 0)
					{
					if (odAttr != null)
						{
						odAttr.Value = iRemOdom.ToString();
						}
					else
						{
						odAttr = objBase.CreateAttribute("odom");
						odAttr.Value = iRemOdom.ToString();
						objRem.Attributes.Append(odAttr);
						}
					if (attr != null)
						{
						objRem.Attributes.Remove(attr);
						}
					}
				else
					{
					if (attr != null)
						{
						attr.Value = sRemDate;
						}
					else
						{
						attr = objBase.CreateAttribute("date");	// Generate and create new
						attr.Value = sRemDate;
						objRem.Attributes.Append(attr);
						}
					if (odAttr != null)
						{
						objRem.Attributes.Remove(odAttr);
						}
					}
				}

			// Store repeate tag
			if (sRepVal.Length > 0)
				{
				// An existing repeat child is updated in place. When it is missing, the indexer
				// call throws and the catch builds a new child.
				try
					{
					objRem.SelectSingleNode("repeat").Attributes["num"].Value = iRepNum.ToString();
					objRem.SelectSingleNode("repeat").Attributes["val"].Value = sRepVal;
					}
				catch
					{
					objNode = objBase.CreateNode(XmlNodeType.Element, "repeat", "");

					attr = objBase.CreateAttribute("num");
					attr.Value = iRepNum.ToString();
					objNode.Attributes.Append(attr);
					attr = objBase.CreateAttribute("val");
					attr.Value = sRepVal;
					objNode.Attributes.Append(attr);
					objRem.AppendChild(objNode);
					}
				}
			else
				{
				try
					{
					// SelectSingleNode gives null for a missing child and RemoveChild then throws,
					// so the empty catch makes removal of an absent child a no-op; the other
					// removals below rely on the same pattern.
					objRem.RemoveChild(objRem.SelectSingleNode("repeat"));
					}
				catch {}
				}

			// Store name tag
			if (sRemName.Length > 0 || sArtID.Length > 0)
				{
				try
					{
					// An article ID wins over text: with sArtID the text is cleared and id is set,
					// and with text only, an old id is removed so getRemName reads the text.
					attr = objRem.SelectSingleNode("name").Attributes["id"];
					if (sArtID.Length > 0)
						{
						objRem.SelectSingleNode("name").InnerText = "";
						if (attr != null)
							{
							attr.Value = sArtID;
							}
						else
							{
							attr = objBase.CreateAttribute("id");
							attr.Value = sArtID;
							objRem.SelectSingleNode("name").Attributes.Append(attr);
							}
						}
					else
						{
						objRem.SelectSingleNode("name").InnerText = sRemName;
						if (attr != null)
							{
							objRem.SelectSingleNode("name").Attributes.Remove(attr);
							}
						}
					}
				catch
					{
					objNode = objBase.CreateNode(XmlNodeType.Element, "name", "");
					if (sArtID.Length > 0)
						{
						attr = objBase.CreateAttribute("id");
						attr.Value = sArtID;
						objNode.Attributes.Append(attr);
						}
					else
						{
						objNode.InnerText = sRemName;
						}
					objRem.AppendChild(objNode);
					}
				}
			else
				{
				try
					{
					objRem.RemoveChild(objRem.SelectSingleNode("name"));
					}
				catch {}
				}

			// Store cost tag
			if (snCoast > 0)
				{
				// Stored through trimSingleVal, so 1500.456 is written as "1500.46".
				sPath = trimSingleVal(snCoast);
				try
					{
					objRem.SelectSingleNode("cost").Attributes["val"].Value = sPath;
					}
				catch
					{
					objNode = objBase.CreateNode(XmlNodeType.Element, "cost", "");
					attr = objBase.CreateAttribute("val");
					attr.Value = sPath;
					objNode.Attributes.Append(attr);
					objRem.AppendChild(objNode);
					}
				}
			else
				{
				try
					{
					objRem.RemoveChild(objRem.SelectSingleNode("cost"));
					}
				catch {}
				}

			// Store comment tag
			if (sComment.Length > 0)
				{
				try
					{
					objRem.SelectSingleNode("comment").InnerText = sComment;
					}
				catch
					{
					objNode = objBase.CreateNode(XmlNodeType.Element, "comment", "");
					objNode.InnerText = sComment;
					objRem.AppendChild(objNode);
					}
				}
			else
				{
				try
					{
					objRem.RemoveChild(objRem.SelectSingleNode("comment"));
					}
				catch {}
				}

			bool fResaveCalendar = false;
			
			// Store calendar tag
			if (fCalendar)
				{
				sPath = "true";
				sVal = getCalendarSubject(sRemName, (int)snCoast);
				try
					{
					// An existing calendar child means the reminder already has an item. It is
					// edited only when subject or date changed, and a failed edit falls back to
					// adding a new item; if both fail, the calendar child is removed.
					objRem.SelectSingleNode("calendar").Attributes.GetNamedItem("en").Value = sPath;
					// Calendar resave
					if (sEventOldSubj != sVal || sEventOldDate != sRemDate)
						{
						fResaveCalendar = editCalendarItem(sEventOldSubj, sEventOldDate, sVal, sRemDate);
						if (!fResaveCalendar)
							{
							fResaveCalendar = addCalendarItem(sVal, sRemDate);
							}
						// An old forecast date means the reminder is in the snapshot; re-reading
						// it now keeps the next SaveBase from editing the item again with outdated
						// values.
						if (fOldCalndr)
							{
							readCalendarEvents();
							}
						if (!fResaveCalendar)
							{
							objRem.RemoveChild(objRem.SelectSingleNode("calendar"));
							}
						}
					}
				catch
					{
					// With no calendar child, or no en attribute, the code lands here: a new item
					// is added, and the child is written only when the add succeeded.
					if (sVal.Length > 0 || sRemDate.Length > 0)
						{
						if (addCalendarItem(sVal, sRemDate))
							{
							objNode = objBase.CreateNode(XmlNodeType.Element, "calendar", "");
							attr = objBase.CreateAttribute("en");
							attr.Value = sPath;
							objNode.Attributes.Append(attr);
							objRem.AppendChild(objNode);
							}
						if (fOldCalndr)
							{
							readCalendarEvents();
							}
						}
					}
				}
			else
				{
				try
					{
					// Without fCalendar the child is removed. When there was none, RemoveChild
					// throws and the delete below is skipped, so items are deleted only for
					// reminders that had a calendar child.
					objRem.RemoveChild(objRem.SelectSingleNode("calendar"));
					if (sEventOldSubj.Length > 0 || sEventOldDate.Length > 0)
						{
						delCalendarItem(sEventOldSubj, sEventOldDate);
						if (fOldCalndr)
							{
							readCalendarEvents();
							}
						}
					}
				catch {}
				}

			return sID;
			}

		/// <summary>
		/// Reads subject and date before removing the node, because those helpers look the reminder
		/// up by ID. A forecast date is dropped so that the delete matches by subject alone, and
		/// the snapshot is re-read so the next save finds no row for the removed reminder.
		/// </summary>
		public bool delRemItem(string sID)
			{
			string sPath = "//reminder/rem[@id='"+sID+"']";
			
			XmlNode objRem = objBase.SelectSingleNode(sPath);
			if (objRem != null)
				{
				// Calendar delete
				string sSubject = getRemName(sID);
				int iCoast = getRemCoast(sID);
				sSubject = getCalendarSubject(sSubject, iCoast);
				bool fOldCalndr = false;
				string sDate = getRemDate(sID, ref fOldCalndr);
				if (fOldCalndr)
					{
					sDate = "";
					}

				objRem.ParentNode.RemoveChild(objRem);

				if (sSubject.Length > 0 || sDate.Length > 0)
					{
					delCalendarItem(sSubject, sDate);
					if (fOldCalndr)
						{
						readCalendarEvents();
						}
					}

				return true;
				}
			return false;
			}


		// Прогнозы //////////////////////////////////////////

		// Прогноз для нулевого значения одометра
		public int calcCurOdom(string sInDate)
			{
			// Forecasts the odometer on a date that Convert.ToDateTime reads (yyyy/MM/dd from
			// getRemRec) by a straight line through two anchors, the event nearest after the date
			// and the one before it. Anchors 60 days apart at 10000 and 13000 km give 50 km a day,
			// and a target 31 days after the earlier one gives 11550.
			int iBefOdom = -1;
			int iAftOdom = -1;
			int iResOdom;
			
			DateTime dBefDate = DateTime.Today;
			DateTime dAftDate = DateTime.Today;
			DateTime dResDate = Convert.ToDateTime(sInDate);
			
			string sDate = dResDate.ToString("yyMMdd");
			// Events are newest first, so the last event dated on or after the target is the
			// earliest such event; the before anchor is then the newest event older than it.
			XmlNode curRec = objBase.SelectSingleNode("//event[number(@date) >= "+sDate+"][last()]");
			if (curRec != null && curRec.Attributes["date"] != null && curRec.Attributes["odom"] != null)
				{
				iAftOdom = Convert.ToInt32(curRec.Attributes["odom"].Value);
				sDate = curRec.Attributes["date"].Value.ToString();
				if (sDate.Length > 0)
					{
					dAftDate = XmlConvert.ToDateTime(sDate, "yyMMdd");
					}
				curRec = objBase.SelectSingleNode("//event[number(@date) < "+sDate+"]");
				if (curRec != null)
					{
					iBefOdom = Convert.ToInt32(curRec.Attributes["odom"].Value);
					sDate = curRec.Attributes["date"].Value.ToString();
					if (sDate.Length > 0)
						{
						dBefDate = XmlConvert.ToDateTime(sDate, "yyMMdd");
						}
					}
				}
			// With no before anchor, the purchase point (odomstart and buydate) is used when both
			// elements exist, otherwise the oldest event; an empty buy date leaves the anchor date
			// at today.
			if (iBefOdom < 0)
				{
				sDate = "";
				if (objBase.SelectSingleNode("//odomstart") != null && objBase.SelectSingleNode("//buydate") != null)
					{
					iBefOdom = Convert.ToInt32(getOdomstart());
					sDate = objBase.SelectSingleNode("//buydate").InnerText;
					}
				else
					{
					curRec = objBase.SelectSingleNode("//event[last()]");
					if (curRec != null)
						{
						iBefOdom = Convert.ToInt32(curRec.Attributes["odom"].Value);
						sDate = curRec.Attributes["date"].Value.ToString();
						}
					}
				dBefDate = DateTime.Today;
				if (sDate.Length > 0)
					{
					dBefDate = XmlConvert.ToDateTime(sDate, "yyMMdd");
					}
				}

			// With no after anchor, lastdata is used, and when that is empty or at 0 km, the
			// newest event.
			if (iAftOdom < 0)
				{
				sDate = "";
				curRec = objBase.SelectSingleNode("//lastdata");
				if (curRec != null && curRec.Attributes["date"] != null && curRec.Attributes["odom"] != null)
					{
					iAftOdom = Convert.ToInt32(curRec.Attributes["odom"].Value);
					sDate = curRec.Attributes["date"].Value.ToString();
					}
				if (sDate.Length == 0 || iAftOdom == 0)
					{
					sDate = "";
					iAftOdom = 0;
					curRec = objBase.SelectSingleNode("//event[1]");
					if (curRec != null && curRec.Attributes["date"] != null && curRec.Attributes["odom"] != null)
						{
						iAftOdom = Convert.ToInt32(curRec.Attributes["odom"].Value);
						sDate = curRec.Attributes["date"].Value.ToString();
						}
					}
				dAftDate = DateTime.Today;
				if (sDate.Length > 0)
					{
					dAftDate = XmlConvert.ToDateTime(sDate, "yyMMdd");
					}
				}

			// Rate in km per day; it stays at 60 when both anchor dates are today or the after
			// anchor reads 0.
			float snKilomMoonth = 60;
			if (dBefDate != DateTime.Today || dAftDate != DateTime.Today)
				{
				if (iAftOdom > 0)
					{
					TimeSpan nD = dAftDate - dBefDate;
					snKilomMoonth = iAftOdom - iBefOdom;
					snKilomMoonth /= nD.Days;
					}
				}
			
			// The result stays 0 when both the before anchor and the target are today, or when the
			// rate is not positive.
			iResOdom = 0;
			if (dBefDate != DateTime.Today || dResDate != DateTime.Today)
				{
				if (snKilomMoonth > 0)
					{
					TimeSpan nD = dResDate - dBefDate;
					iResOdom = Convert.ToInt32(nD.Days * snKilomMoonth + iBefOdom);
					}
				}

			return iResOdom;
			}

		/// <summary>
		/// Inverse of calcCurOdom: the date on which the odometer should reach sInOdom, returned as
		/// DateTime.ToString in the current culture. A before anchor at 10000 km and 50 km a day
		/// put 12500 km 50 days after that anchor. Today is returned when the target is not beyond
		/// the before anchor.
		/// </summary>
		public string calcCurDate(string sInOdom)
			{
			int iBefOdom = -1;
			int iAftOdom = -1;
			
			DateTime dBefDate = DateTime.Today;
			DateTime dAftDate = DateTime.Today;

			string sDate = "";
			DateTime dResDate = DateTime.Today;
			
			// sInOdom goes into the query unquoted, so it must be a plain integer; [last()] picks
			// the event with the lowest odometer that is still at or past the target.
			XmlNode curRec = objBase.SelectSingleNode("//event[number(@odom) >= "+sInOdom+"][last()]");
			if (curRec != null && curRec.Attributes["date"] != null && curRec.Attributes["odom"] != null)
				{
				iAftOdom = Convert.ToInt32(curRec.Attributes["odom"].Value);
				sDate = curRec.Attributes["date"].Value.ToString();
				if (sDate.Length > 0)
					{
					dAftDate = XmlConvert.ToDateTime(sDate, "yyMMdd");
					}
				curRec = objBase.SelectSingleNode("//event[number(@odom) < "+iAftOdom.ToString()+"]");
				if (curRec != null)
					{
					iBefOdom = Convert.ToInt32(curRec.Attributes["odom"].Value);
					sDate = curRec.Attributes["date"].Value.ToString();
					if (sDate.Length > 0)
						{
						dBefDate = XmlConvert.ToDateTime(sDate, "yyMMdd");
						}
					}
				}
			if (iBefOdom < 0)
				{
				sDate = "";
				if (objBase.SelectSingleNode("//odomstart") != null && objBase.SelectSingleNode("//buydate") != null)
					{
					iBefOdom = Convert.ToInt32(getOdomstart());
					sDate = objBase.SelectSingleNode("//buydate").InnerText;
					}
				else
					{
					curRec = objBase.SelectSingleNode("//event[last()]");
					if (curRec != null)
						{
						iBefOdom = Convert.ToInt32(curRec.Attributes["odom"].Value);
						sDate = curRec.Attributes["date"].Value.ToString();
						}
					}
				dBefDate = DateTime.Today;
				if (sDate.Length > 0)
					{
					dBefDate = XmlConvert.ToDateTime(sDate, "yyMMdd");
					}
				}

			// With no after anchor, the known current odometer dated today is tried first, then
			// lastdata, then the newest event.
			if (iAftOdom < 0)
				{
				sDate = "";
				if (miCurrOdom > 0)
					{
					iAftOdom = miCurrOdom;
					sDate = DateTime.Today.ToString("yyMMdd");
					}
				if (sDate.Length == 0 || iAftOdom == 0)
					{
					curRec = objBase.SelectSingleNode("//lastdata");
					if (curRec != null && curRec.Attributes["date"] != null && curRec.Attributes["odom"] != null)
						{
						iAftOdom = Convert.ToInt32(curRec.Attributes["odom"].Value);
						sDate = curRec.Attributes["date"].Value.ToString();
						}
					}
				if (sDate.Length == 0 || iAftOdom == 0)
					{
					sDate = "";
					iAftOdom = 0;
					curRec = objBase.SelectSingleNode("//event[1]");
					if (curRec != null && curRec.Attributes["date"] != null && curRec.Attributes["odom"] != null)
						{
						iAftOdom = Convert.ToInt32(curRec.Attributes["odom"].Value);
						sDate = curRec.Attributes["date"].Value.ToString();
						}
					}
				dAftDate = DateTime.Today;
				if (sDate.Length > 0)
					{
					dAftDate = XmlConvert.ToDateTime(sDate, "yyMMdd");
					}
				}

			float snKilomMoonth = 60;
			if (dBefDate != DateTime.Today || dAftDate != DateTime.Today)
				{
				if (iAftOdom > 0)
					{
					TimeSpan nD = dAftDate - dBefDate;
					snKilomMoonth = iAftOdom - iBefOdom;
					snKilomMoonth /= nD.Days;
					}
				}

			// Days ahead are km still to go divided by km per day, added to the before anchor's
			// date; AddDays keeps the fraction, so the result can carry a time of day.
			int iDayToremind = Convert.ToInt32(sInOdom) - iBefOdom;
			if (iDayToremind > 0 && snKilomMoonth > 0)
				{
				snKilomMoonth = iDayToremind / snKilomMoonth;
				dResDate = dBefDate.AddDays(snKilomMoonth);
				}

			return dResDate.ToString();
			}

		/// <summary>
		/// Sets iKmDay (km per day) and snLitrKm (litres per km) from refuel events (article a1)
		/// inside prognosperiod days up to the latest refuel, with defaults 60 and 0.08 when data
		/// are short, and fills miCurrOdom and msnCurrFuel when they are 0. It can show a Yes/No
		/// box proposing an estimated odometer. On the main path a ref keeps its incoming value
		/// when no positive distance or fuel results.
		/// </summary>
		public void calcPrognosParams(ref int iKmDay, ref float snLitrKm)
			{
			TimeSpan nD;

			int iTotalKm = 0;
			
			DateTime dLastActivDate = DateTime.Today;
			// Events are newest first, so this is the latest refuel; when there is none, the
			// window ends today.
			XmlNode curRec = objBase.SelectSingleNode("//main/event[art[@id='a1']]");
			string sVal = "";
			if (curRec != null)
				{
				sVal = curRec.Attributes["date"].Value.ToString();
				dLastActivDate = XmlConvert.ToDateTime(sVal, "yyMMdd");
				}

			int iShiftDays = -30;
			try
				{
				iShiftDays = XmlConvert.ToInt32(objBase.SelectSingleNode("//settings/prognosperiod").InnerText);
				iShiftDays *= -1;
				}
			catch {}

			// A period of 30 takes refuels dated from 30 days before the latest refuel up to it,
			// both ends included through the number(@date) comparisons.
			DateTime dMinActivDate = dLastActivDate.AddDays(iShiftDays);			// -30 последних дня с учетом заправки
			DateTime dLastOdomDate = getLastDate();
			int iLastOdom = getLastOdom();
			float snLastFuel = getLastFuel();
			
			string sPath = "//main/event[art[@id='a1'] and ";
			sPath += "((number(@date)>=";
			sPath += dMinActivDate.ToString("yyMMdd");
			sPath += ") and (number(@date)<=";
			sPath += dLastActivDate.ToString("yyMMdd");
			sPath += "))]";
			XmlNodeList activNodes = objBase.SelectNodes(sPath);
			if (activNodes == null)
				{
				iKmDay = 60;
				snLitrKm = 0.08f;

				return;
				}
			
			int iCntrow = activNodes.Count;
			// No refuel in the window: defaults apply, and an unknown fuel level is estimated from
			// lastdata at 0.08 l/km, so 30 l stored and 200 km driven since give 30 − 16 = 14 l,
			// kept between 0.001 and the tank size. If the odometer has not passed lastdata's, it
			// is set to lastdata's.
			if (iCntrow == 0)
				{
				iKmDay = 60;
				snLitrKm = 0.08f;

				if (msnCurrFuel == 0)
					{
					msnCurrFuel = snLastFuel;
					if (miCurrOdom > iLastOdom)
						{
						iTotalKm = miCurrOdom - iLastOdom;
						msnCurrFuel = iTotalKm * snLitrKm;		// Истратить топливо на пройденный путь
						msnCurrFuel = snLastFuel - msnCurrFuel;
						if (msnCurrFuel < 0)
							{
							// 0.001 and not 0, because this class treats a fuel level of 0 as
							// unknown.
							msnCurrFuel = 0.001f;
							}

						iCntrow = getFuelVolume();
						if (msnCurrFuel > iCntrow)
							{
							msnCurrFuel = iCntrow;
							}
						}
					else
						{
						miCurrOdom = iLastOdom;
						}
					}
				return;
				}
			else if (iCntrow == 1)
				{
				sPath = "//main/event[art[@id='a1'] and (number(@date)<"+dLastActivDate.ToString("yyMMdd")+")]";
				curRec = objBase.SelectSingleNode(sPath);
				if (curRec != null)
					{
					sPath = "//main/event[art[@id='a1'] and ";
					sPath += "((number(@date)>=";
					sPath += curRec.Attributes["date"].Value.ToString();
					sPath += ") and (number(@date)<=";
					sPath += dLastActivDate.ToString("yyMMdd");
					sPath += "))]";
					activNodes = objBase.SelectNodes(sPath);
					iCntrow = activNodes.Count;
					}
				else
					{
					iKmDay = 60;
					snLitrKm = 0.08f;

					miCurrOdom = iLastOdom;
					msnCurrFuel = snLastFuel;

					return;
					}
				}
			
			// Остальные случаи
			sVal = activNodes[iCntrow-1].Attributes["date"].Value.ToString();
			// Index 0 is the newest refuel and iCntrow-1 the oldest. Distance runs from the oldest
			// refuel to lastdata when that is on or after the newest refuel, else to the newest
			// refuel, or to a known current odometer; a lastdata reading dated today also becomes
			// the current odometer.
			dMinActivDate = XmlConvert.ToDateTime(sVal, "yyMMdd");
			sVal = activNodes[0].Attributes["date"].Value.ToString();
			dLastActivDate = XmlConvert.ToDateTime(sVal, "yyMMdd");
			if (miCurrOdom == 0)
				{
				if (dLastOdomDate >= dLastActivDate && iLastOdom > 0)
					{
					iTotalKm = iLastOdom;
					
					if (dLastOdomDate == DateTime.Today)
						{
						miCurrOdom = iTotalKm;
						}

					nD = dLastOdomDate - dMinActivDate;
					}
				else
					{
					sVal = activNodes[0].Attributes["odom"].Value.ToString();
					iTotalKm = int.Parse(sVal);
					nD = dLastActivDate - dMinActivDate;
					}
				}
			else
				{
				iTotalKm = miCurrOdom;
				nD = DateTime.Today - dMinActivDate;
				}
			sVal = activNodes[iCntrow-1].Attributes["odom"].Value.ToString();
			iTotalKm -= int.Parse(sVal);
			
			// Days count both ends: 1650 km over 32 days gives 1650 / 33 = 50 km a day with
			// integer division.
			if (iTotalKm > 0)
				{
				iKmDay = iTotalKm/(nD.Days+1);
				}

			XmlAttribute patt;
			float snCurFuel;
			int ii;
			float snRest;

			// Estimate = days since the reference reading × iKmDay + that reading: 3 days at 50 km
			// from 49650 give 49800. The prompt appears unless lastdata is dated today; No keeps
			// lastdata's odometer, and either way lastdata's date moves to today.
			if (miCurrOdom == 0)
				{
				if (dLastOdomDate >= dLastActivDate && iLastOdom > 0)
					{
					iTotalKm = iLastOdom;
					nD = DateTime.Today - dLastOdomDate;
					}
				else
					{
					sVal = activNodes[0].Attributes["odom"].Value.ToString();
					iTotalKm = int.Parse(sVal);
					nD = DateTime.Today - dLastActivDate;
					}
				miCurrOdom = nD.Days*iKmDay + iTotalKm;
				if (DateTime.Today != dLastOdomDate)
					{
					string wMsg;
					wMsg = "Расчетное: ";
					wMsg += miCurrOdom.ToString();
					wMsg += " км\n(на ";
					wMsg += dLastOdomDate.ToString("dd.MM.yy");
					wMsg += ": ";
					wMsg += iLastOdom.ToString();
					wMsg += " км)";
					if (MessageBox.Show(wMsg, "Обновить Одометр?", MessageBoxButtons.YesNo, 
									MessageBoxIcon.Question, 
									MessageBoxDefaultButton.Button1) == DialogResult.No)
						{
						miCurrOdom = iLastOdom;
						}
					setLastDate();
					}
				}

			// Литры и Километры
			snCurFuel = 0;
			// Fuel burned = rest before the oldest refuel + each refuel's volume up to the end
			// point − fuel left at the end point. Oldest rest 5 l with 40 l added at 48000 km and
			// newest rest 8 l at 48800 km give 5 + 40 − 8 = 37 l over 800 km, about 0.046 l/km.
			if (msnCurrFuel == 0)
				{
				if (snLastFuel > 0 && dLastOdomDate >= dLastActivDate)
					{
					snCurFuel -= snLastFuel;
					patt = activNodes[0].SelectSingleNode("cost").Attributes["num"];
					if (patt != null)
						{
						snCurFuel += XmlConvert.ToSingle(patt.Value);
						}
					iTotalKm = iLastOdom;
					}
				else
					{
					patt = activNodes[0].SelectSingleNode("art").Attributes["rest"];
					if (patt != null)
						{
						snCurFuel -= XmlConvert.ToSingle(patt.Value);
						}
					iTotalKm = XmlConvert.ToInt32(activNodes[0].Attributes["odom"].Value);
					}
				}
			else
				{
				snCurFuel -= msnCurrFuel;
				patt = activNodes[0].SelectSingleNode("cost").Attributes["num"];
				if (patt != null)
					{
					snCurFuel += XmlConvert.ToSingle(patt.Value);
					}
				iTotalKm = miCurrOdom;
				}
			for (ii = 1; ii < iCntrow; ii++)
				{
				patt = activNodes[ii].SelectSingleNode("cost").Attributes["num"];
				if (patt != null)
					{
					snCurFuel += XmlConvert.ToSingle(patt.Value);
					}
				}
			patt = activNodes[iCntrow-1].SelectSingleNode("art").Attributes["rest"];
			if (patt != null)
				{
				snCurFuel += XmlConvert.ToSingle(patt.Value);
				}
			iTotalKm -= XmlConvert.ToInt32(activNodes[iCntrow-1].Attributes["odom"].Value);
			if (snCurFuel > 0 && iTotalKm > 0)
				{
				snLitrKm = snCurFuel/iTotalKm;
				}

			// Unknown fuel level: start from lastdata's fuel when that is on or after the newest
			// refuel, else from the newest refuel's volume plus rest, minus km since × snLitrKm.
			// 43 l at 48800 km and an odometer of 49200 give 43 − 400 × 0.046 ≈ 24.5 l, then the
			// same clamp as above.
			if (msnCurrFuel == 0)
				{
				snRest = 0;
				if (snLastFuel > 0 && dLastOdomDate >= dLastActivDate)
					{
					snRest = snLastFuel;
					iTotalKm = miCurrOdom - iLastOdom;
					}
				else
					{
					patt = activNodes[0].SelectSingleNode("cost").Attributes["num"];
					snRest = XmlConvert.ToSingle(patt.Value);
					patt = activNodes[0].SelectSingleNode("art").Attributes["rest"];
					if (patt != null)
						{
						snRest += XmlConvert.ToSingle(patt.Value);
						}
					iTotalKm = miCurrOdom - XmlConvert.ToInt32(activNodes[0].Attributes["odom"].Value);
					}
				msnCurrFuel = iTotalKm * snLitrKm;	// Истратить топливо на пройденный путь
				msnCurrFuel = snRest - msnCurrFuel;
				if (msnCurrFuel < 0)
					{
					msnCurrFuel = 0.001f;
					}
				ii = getFuelVolume();
				if (msnCurrFuel > ii)
					{
					msnCurrFuel = ii;
					}
				}

			}

		/// <summary>
		/// True when sParId is sCurrID itself or any ancestor along the parid links, so a3 with
		/// parid a2 gives true for a2. Unknown collection names fall back to articles, and an item
		/// without parid ends the walk with false.
		/// </summary>
		public bool checkParent(string sCollect, string sCurrID, string sParId)
			{
			if (sCurrID == sParId)
				{
				return true;
				}
			
			string sPath = "";
			switch (sCollect)
				{
				case "prd":
					{
					sPath = "//producers/prd";
					break;
					}
				case "plc":
					{
					sPath = "//places/plc";
					break;
					}
				case "art":
				default:
					{
					sPath = "//articles/art";
					break;
					}
				}
			sPath += "[@id='"+sCurrID+"']";

			XmlNode curNode;
			curNode = objBase.SelectSingleNode(sPath);
			if (curNode == null)
				{
				return false;
				}
			
			XmlAttribute attr = curNode.Attributes["parid"];
			if (attr == null)
				{
				return false;
				}

			string sNewID = attr.Value.ToString();

			bool fRet = false;
			if (sNewID == sParId)
				{
				fRet = true;
				}
			else
				{
				fRet = checkParent(sCollect, sNewID, sParId);
				}

			return fRet;
			}
		
		public bool getChildID(string sParIDlst, ref string sIDlst)
			{
			string sPath = "//articles/art["+sParIDlst+"]";
			XmlNodeList selectedNodes;
			selectedNodes = objBase.SelectNodes(sPath);
			sParIDlst = "";
			foreach (XmlNode curNode in selectedNodes)
				{
				string sID = "'"+curNode.Attributes["id"].Value.ToString()+"'";
				
				// The quotes stop "'a3'" from matching inside "'a31'". An item already listed is
				// neither added nor descended into again, and that is what ends the recursion.
				if (sIDlst.IndexOf(sID) == -1)
					{
					if (sParIDlst.Length > 0)
						{
						sParIDlst += " or ";
						}
					sParIDlst += "@parid="+sID;
					}
				
				if (sIDlst.IndexOf(sID) == -1)
					{
					if (sIDlst.Length > 0)
						{
						sIDlst += " or ";
						}
					sIDlst += "@id="+sID;
					}
				}
			if (sParIDlst.Length > 0)
				{
				getChildID(sParIDlst, ref sIDlst);
				}

			return true;
			}

		/// <summary>
		/// Rounds to two decimals through double and forces "." as the separator: 45.567 gives
		/// "45.57", 600 gives "600", and a comma culture's "45,57" becomes "45.57".
		/// </summary>
		public string trimSingleVal(float snInVal)
			{
			double sn = snInVal;
			sn = Math.Round(sn, 2);
			string sOut = sn.ToString();
			sOut = sOut.Replace(",", ".");
			return sOut;
			}

		/// <summary>
		/// Mode 0 turns yyMMdd into yyyy/MM/dd, reading a two-digit year below 80 as 20xx (15
		/// becomes 2015, 85 becomes 1985); mode 1 turns yyMMdd into dd.MM.yy; mode 2 turns
		/// year/month/day into yyMMdd. Other modes return "", and modes 0 and 1 expect at least six
		/// characters.
		/// </summary>
		public string convertDataVal(string sInVal, byte bMode)
			{
			if (sInVal.Length == 0)
				{
				return "";
				}

			string sRetVal = "";
			string sDateVal;
			int iRes1, iRes2;

			switch (bMode)
				{
				case 0:	// yyMMdd -> yyyy/MM/dd
					{
					sDateVal = sInVal.Substring(0, 2);
					iRes1 = Convert.ToInt32(sDateVal);
					if (iRes1 < 80)
						{
						iRes1 += 2000;
						}
					else
						{
						iRes1 += 1900;
						}
				
					sRetVal = Convert.ToString(iRes1);
					sDateVal = sInVal.Substring(2, 2);
					sRetVal = sRetVal+"/"+sDateVal;
					sDateVal = sInVal.Substring(4, 2);
					sRetVal = sRetVal+"/"+sDateVal;

					break;
					}
				case 1:	// yyMMdd -> dd.MM.yy
					{
					sDateVal = sInVal.Substring(4, 2);
					sRetVal = sDateVal;
					sDateVal = sInVal.Substring(2, 2);
					sRetVal = sRetVal+"."+sDateVal;
					sDateVal = sInVal.Substring(0, 2);
					sRetVal = sRetVal+"."+sDateVal;
					break;
					}
				// Mode 2 needs two slashes. Each part is cut by slash positions, so a four-digit
				// year keeps its last two digits and month "3" becomes "03".
				case 2:	// yyyy/MM/dd -> yyMMdd
					{
					iRes1 = sInVal.IndexOf("/", 0);
					sDateVal = sInVal.Substring(0, iRes1);
					if (sDateVal.Length > 2)
						{
						sDateVal = sDateVal.Substring(sDateVal.Length-2, 2);
						}
					sRetVal = sDateVal;

					iRes1++;
					iRes2 = sInVal.IndexOf("/", iRes1);
					sDateVal = sInVal.Substring(iRes1, iRes2-iRes1);
					if (sDateVal.Length < 2)
						{
						sDateVal = "0"+sDateVal;
						}
					sRetVal += sDateVal;

					iRes2++;
					sDateVal = sInVal.Substring(iRes2, sInVal.Length-iRes2);
					if (sDateVal.Length < 2)
						{
						sDateVal = "0"+sDateVal;
						}
					sRetVal += sDateVal;
					break;
					}
				}
			
			return sRetVal;
			}

		// Функции работы в выпадающими списками на формах (контроллы выбора артиклей, производителей и мест)

		public string getCollectItemName(string sID)
			{
			// Picks the list from the ID prefix; "a" is tested first, and "pl" and "pr" tell
			// places from producers. Returns the nm text, or "" for an unknown prefix or a missing
			// item.
			string sPath = "";
			
			if (sID.StartsWith("a"))
				{
				sPath = "//articles/art";
				}
			else if (sID.StartsWith("pl"))
				{
				sPath = "//places/plc";
				}
			else if (sID.StartsWith("pr"))
				{
				sPath = "//producers/prd";
				}
			else
				{
				return "";
				}
			
			sPath += "[@id='"+sID+"']/nm";

			XmlNode curNode = objBase.SelectSingleNode(sPath);
			if (curNode == null)
				{
				return "";
				}
			return curNode.InnerText;
			}

		/// <summary>
		/// Fills each ref only when that child exists, so a missing address, phone or comment
		/// leaves the caller's value in place. Returns false for an unknown prefix or item.
		/// </summary>
		public bool getCollectItem(string sID, ref string sName, ref string sAddr, ref string sTel, ref string sComment)
			{
			string sPath = "";
			
			if (sID.StartsWith("a"))
				{
				sPath = "//articles/art";
				}
			else if (sID.StartsWith("pl"))
				{
				sPath = "//places/plc";
				}
			else if (sID.StartsWith("pr"))
				{
				sPath = "//producers/prd";
				}
			else
				{
				return false;
				}
			
			sPath += "[@id='"+sID+"']";

			XmlNode curNode = objBase.SelectSingleNode(sPath);
			if (curNode == null)
				{
				return false;
				}

			try
				{
				sName = curNode.SelectSingleNode("nm").InnerText;
				}
			catch {}
			try
				{
				sAddr = curNode.SelectSingleNode("ad").InnerText;
				}
			catch {}
			try
				{
				sTel = curNode.SelectSingleNode("ph").InnerText;
				}
			catch {}
			try
				{
				sComment = curNode.SelectSingleNode("cm").InnerText;
				}
			catch {}

			return true;
			}

		/// <summary>
		/// The parent ID picks the list by its prefix. A bare "a", "pl" or "pr" adds a top-level
		/// item, and any other ID becomes the parid. Returns the new ID, or "" when the list
		/// element is missing, in which case maxid has still advanced.
		/// </summary>
		public string addNewCollectItem(string sParentID, string sName, string sAddr, string sTel, string sComment)
			{
			// Функция вернет ID нового объекта, добавленного в коллекцию.
			
			string sPath = "";
			string par_path = "";
			string sElemName = "";
			
			if (sParentID.StartsWith("a"))
				{
				sElemName = "art";
				par_path = "//articles";
				}
			else if (sParentID.StartsWith("pl"))
				{
				sElemName = "plc";
				par_path = "//places";
				}
			else if (sParentID.StartsWith("pr"))
				{
				sElemName = "prd";
				par_path = "//producers";
				}

			XmlNode newItem;
			XmlAttribute attr;
			XmlNode dummy;
			newItem = objBase.CreateNode(XmlNodeType.Element, sElemName, "");
			attr = objBase.CreateAttribute("id");
			sPath = ID_generation(sElemName);
			attr.Value = sPath;
			newItem.Attributes.Append(attr);
			if (sParentID != "a" && sParentID != "pl" && sParentID != "pr")
				{
				attr = objBase.CreateAttribute("parid");
				attr.Value = sParentID;
				newItem.Attributes.Append(attr);
				}

			XmlNode objNode;
			objNode = objBase.CreateNode(XmlNodeType.Element, "nm", "");
			objNode.InnerText = sName;
			newItem.AppendChild(objNode);

			// Empty address, phone or comment produce no child, which is why getCollectItem leaves
			// those refs alone.
			if (sAddr.Length > 0)
				{
				objNode = objBase.CreateNode(XmlNodeType.Element, "ad", "");
				objNode.InnerText = sAddr;
				newItem.AppendChild(objNode);
				}

			if (sTel.Length > 0)
				{
				objNode = objBase.CreateNode(XmlNodeType.Element, "ph", "");
				objNode.InnerText = sTel;
				newItem.AppendChild(objNode);
				}

			if (sComment.Length > 0)
				{
				objNode = objBase.CreateNode(XmlNodeType.Element, "cm", "");
				objNode.InnerText = sComment;
				newItem.AppendChild(objNode);
				}


			dummy = objBase.SelectSingleNode(par_path);
			if (dummy != null)
				{
				dummy.AppendChild(newItem);
				return sPath;
				}
			return "";
			}

		/// <summary>
		/// Every field follows one rule: a non-empty value sets it or creates it, and an empty one
		/// removes it, nm and parid included. An empty sParID therefore moves the item to the top
		/// level.
		/// </summary>
		public bool editCollectItem(string sID, string sParID, string sName, string sAddr, string sTel, string sComment)
			{
			string sPath = "";
			
			if (sID.StartsWith("a"))
				{
				sPath = "//articles/art";
				}
			else if (sID.StartsWith("pl"))
				{
				sPath = "//places/plc";
				}
			else if (sID.StartsWith("pr"))
				{
				sPath = "//producers/prd";
				}
			else
				{
				return false;
				}

			sPath += "[@id='"+sID+"']";
			
			XmlNode curNode = objBase.SelectSingleNode(sPath);
			if (curNode == null)
				{
				return false;
				}

			XmlAttribute attr;
			attr = curNode.Attributes["parid"];
			if (attr != null)
				{
				if (sParID.Length > 0)
					{
					attr.Value = sParID;
					}
				else
					{
					curNode.Attributes.Remove(attr);
					}
				}
			else if (sParID.Length > 0)
				{
				attr = objBase.CreateAttribute("parid");
				attr.Value = sParID;
				curNode.Attributes.Append(attr);
				}
			
			XmlNode objNode = curNode.SelectSingleNode("nm");
			if (sName.Length > 0)
				{
				if (objNode != null)
					{
					objNode.InnerText = sName;
					}
				else
					{
					objNode = objBase.CreateNode(XmlNodeType.Element, "nm", "");
					objNode.InnerText = sName;
					curNode.AppendChild(objNode);
					}
				}
			else if (objNode != null)
				{
				curNode.RemoveChild(objNode);
				}

			objNode = curNode.SelectSingleNode("ad");
			if (sAddr.Length > 0)
				{
				if (objNode != null)
					{
					objNode.InnerText = sAddr;
					}
				else
					{
					objNode = objBase.CreateNode(XmlNodeType.Element, "ad", "");
					objNode.InnerText = sAddr;
					curNode.AppendChild(objNode);
					}
				}
			else if (objNode != null)
				{
				curNode.RemoveChild(objNode);
				}

			objNode = curNode.SelectSingleNode("ph");
			if (sTel.Length > 0)
				{
				if (objNode != null)
					{
					objNode.InnerText = sTel;
					}
				else
					{
					objNode = objBase.CreateNode(XmlNodeType.Element, "ph", "");
					objNode.InnerText = sTel;
					curNode.AppendChild(objNode);
					}
				}
			else if (objNode != null)
				{
				curNode.RemoveChild(objNode);
				}

			objNode = curNode.SelectSingleNode("cm");
			if (sComment.Length > 0)
				{
				if (objNode != null)
					{
					objNode.InnerText = sComment;
					}
				else
					{
					objNode = objBase.CreateNode(XmlNodeType.Element, "cm", "");
					objNode.InnerText = sComment;
					curNode.AppendChild(objNode);
					}
				}
			else if (objNode != null)
				{
				curNode.RemoveChild(objNode);
				}

			return true;
			}

		/// <summary>
		/// Removes an item after passing its links to its parent: child items take the deleted
		/// item's parid, and events naming it in art, place or producer point to the parent
		/// instead, so deleting a3 under a2 makes its events refer to a2. With no parent, both lose
		/// their id, and such events fall back to inner text.
		/// </summary>
		public bool delCollectItem(string sID)
			{
			string sPath = "";
			string sInEvPath = "";
			
			if (sID.StartsWith("a"))
				{
				sPath = "//articles/art";
				sInEvPath = "//main/event/art";
				}
			else if (sID.StartsWith("pl"))
				{
				sPath = "//places/plc";
				sInEvPath = "//main/event/place";
				}
			else if (sID.StartsWith("pr"))
				{
				sPath = "//producers/prd";
				sInEvPath = "//main/event/producer";
				}
			else
				{
				return false;
				}

			string sCurPath = sPath+"[@id='"+sID+"']";
			
			XmlNode curNode = objBase.SelectSingleNode(sCurPath);
			if (curNode == null)
				{
				return false;
				}

			string sParID;
			if (curNode.Attributes["parid"] != null)
				{
				sParID = curNode.Attributes["parid"].Value.ToString();
				}
			else
				{
				sParID = "";
				}

			// Дочерние элементы переходят к родителю удаляемого
			sPath += "[@parid='"+sID+"']";

			XmlNodeList selectedNodes;
			selectedNodes = objBase.SelectNodes(sPath);
			XmlAttribute attr;

			foreach (XmlNode listNode in selectedNodes)
				{
				attr = listNode.Attributes["parid"];
				if (sParID.Length > 0)
					{
					attr.Value = sParID;
					}
				else
					{
					listNode.Attributes.Remove(attr);
					}
				}

			sInEvPath += "[@id='"+sID+"']";

			selectedNodes = objBase.SelectNodes(sInEvPath);

			foreach (XmlNode listNode in selectedNodes)
				{
				attr = listNode.Attributes["id"];
				if (sParID.Length > 0)
					{
					attr.Value = sParID;
					}
				else
					{
					listNode.Attributes.Remove(attr);
					}
				}

			// Removed last, after the parid has been read and every reference has been moved.
			curNode.ParentNode.RemoveChild(curNode);

			return true;
			}


		// Сдвиг элемента коллекции в списке

		public byte checkCollectItemShiftEnabl(string sID)
			{
			// Bit flags for moving an item among its siblings (same parid, or none at top level)
			// in document order: 2 if it can move up, 4 if down, 6 for both. Of two siblings the
			// first gets 4 and the second 2; with fewer than two siblings the result is 0.
			byte     bRet = 0;

			string sPath = "";
			
			if (sID.StartsWith("a"))
				{
				sPath = "//articles/art";
				}
			else if (sID.StartsWith("pl"))
				{
				sPath = "//places/plc";
				}
			else if (sID.StartsWith("pr"))
				{
				sPath = "//producers/prd";
				}
			else
				{
				return 0;
				}

			string sPathInit = sPath;

			sPath += "[@id='"+sID+"']";
			
			XmlNode curNode = objBase.SelectSingleNode(sPath);
			if (curNode == null)
				{
				return 0;
				}

			XmlAttribute attr = curNode.Attributes["parid"];
			if (attr != null)
				{
				sPath = sPathInit+"[@parid='"+attr.Value.ToString()+"']";
				}
			else
				{
				// Top-level items have an empty or missing parid, so both cases count as the same
				// level.
				sPath = sPathInit+"[@parid='' or not(@parid)]";
				}

			XmlNodeList selectedNodes;
			selectedNodes = objBase.SelectNodes(sPath);
			if (selectedNodes == null)
				{
				return 0;
				}
			if (selectedNodes.Count < 2)
				{
				return 0;
				}
			Int32 ii = 0;
			for (ii = 0; ii <= (selectedNodes.Count-1); ii++)
				{
				if (selectedNodes.Item(ii).Attributes["id"].Value.ToString() == sID)
					{
					break;
					}
				}
			if (ii > 0)
				{
				bRet += 2;
				}
			if (ii < (selectedNodes.Count-1))
				{
				bRet += 4;
				}

			return bRet;
			}

		/// <summary>
		/// 2 moves the item before its previous sibling and 4 after its next one. Siblings need not
		/// be next to each other in the list, so the item jumps over items of other parents between
		/// them. Call it only for a direction that checkCollectItemShiftEnabl allows; other bShift
		/// values change nothing and still return true.
		/// </summary>
		public bool shiftCollectItem(string sID, byte bShift)
			{
			string sPath = "";
			
			if (sID.StartsWith("a"))
				{
				sPath = "//articles/art";
				}
			else if (sID.StartsWith("pl"))
				{
				sPath = "//places/plc";
				}
			else if (sID.StartsWith("pr"))
				{
				sPath = "//producers/prd";
				}
			else
				{
				return false;
				}

			string sPathInit = sPath;

			sPath += "[@id='"+sID+"']";
			
			XmlNode curNode = objBase.SelectSingleNode(sPath);
			if (curNode == null)
				{
				return false;
				}

			XmlAttribute attr = curNode.Attributes["parid"];
			if (attr != null)
				{
				sPath = sPathInit+"[@parid='"+attr.Value.ToString()+"']";
				}
			else
				{
				sPath = sPathInit+"[@parid='' or not(@parid)]";
				}

			XmlNodeList selectedNodes;
			selectedNodes = objBase.SelectNodes(sPath);
			if (selectedNodes == null)
				{
				return false;
				}
			if (selectedNodes.Count < 2)
				{
				return false;
				}
			Int32 ii = 0;
			for (ii = 0; ii <= (selectedNodes.Count-1); ii++)
				{
				if (selectedNodes.Item(ii).Attributes["id"].Value.ToString() == sID)
					{
					break;
					}
				}


			XmlNode parentNode = curNode.ParentNode;
			XmlNode posNode;
			switch (bShift)
				{
				case 2:
					{
					posNode = selectedNodes.Item(ii-1);
					// The node is taken out first, so the insert places it relative to posNode and
					// does not duplicate it.
					curNode = parentNode.RemoveChild(curNode);
					parentNode.InsertBefore(curNode, posNode);
					break;
					}
				case 4:
					{
					posNode = selectedNodes.Item(ii+1);
					curNode = parentNode.RemoveChild(curNode);
					parentNode.InsertAfter(curNode, posNode);
					break;
					}
				}

			return true;
			}


		// Статистика ////////////////////////////////////////

		public bool getStatByPer(string sStartDate, string sEndDate, string sFiltrID, ref int iKM, ref int iRub, ref float snNum, ref float snLKM)
			{
			// Sums events between two yyMMdd dates, optionally limited to an article and all its
			// descendants. iRub adds each getCostSum and snNum each cost/@num, and for a1, snLKM
			// becomes litres per 100 km. iRub and snNum are added to the caller's values, so they
			// must start at 0; iKM is finally replaced by getKMbyPeriod.
			string sPath = "//main/event[";
			string sValue = "";

			if (sStartDate.Length > 0)
				{
				sPath += "(number(@date) >= "+sStartDate+")";
				}
			if (sEndDate.Length > 0)
				{
				sPath += " and (number(@date) <= "+sEndDate+")";
				}
			
			// An empty filter or the bare "a" means all articles. Otherwise getChildID widens
			// "@id='x'" to the item plus its descendants for the art predicate.
			if (sFiltrID != "" && sFiltrID != "a")
				{
				sValue = "@id='"+sFiltrID+"'";
				string sParVal = "@parid='"+sFiltrID+"'";
				getChildID(sParVal, ref sValue);
				
				if (sValue.Length > 0)
					{
					sPath += " and (art["+sValue+"])";
					}
				}

			sPath += "]";

			int iOldKM = 0;

			int iRow = 1;
			XmlNodeList selectedNodes;
			selectedNodes = objBase.SelectNodes(sPath);
			string sEventID;
			foreach (XmlNode curNode in selectedNodes)
				{
				sEventID = curNode.Attributes["id"].Value.ToString();

				// Newest first: the first row holds the newest odometer and the last row the
				// oldest, and their difference is the distance snLKM divides by.
				if (iRow == 1) //Самый начальный
					{
					getDate(sEventID);
					sValue = getOdom(sEventID);
					if (sValue.Length > 0)
						{
						iKM = int.Parse(sValue);
						}
					}
				else if (iRow == selectedNodes.Count) //Самый последний
					{
					getDate(sEventID);
					sValue = getOdom(sEventID);
					if (sValue.Length > 0)
						{
						iOldKM = int.Parse(sValue);
						}
					}

				sValue = getCostSum(sEventID);
				if (sValue.Length > 0)
					{
					iRub += int.Parse(sValue);
					}

				try
					{
					sValue = curNode.SelectSingleNode("cost").Attributes["num"].Value.ToString();
					snNum += float.Parse(sValue, nf);
					}
				catch {}
				
				iRow++;
				}

			if (iKM > iOldKM)
				{
				iKM -= iOldKM;
				}

			// Litres between oldest and newest refuel = all volumes − newest refuel's volume and
			// rest + oldest refuel's rest. 75 l in two refuels, newest 35 l with rest 8, oldest
			// rest 5, over 800 km give (75 − 35 − 8 + 5) / 800 × 100 = 4.625.
			if (sFiltrID == "a1")
				{
				snLKM = snNum;

				XmlNode objN;
				objN = selectedNodes[0];
				try
					{
					sValue = objN.SelectSingleNode("cost").Attributes["num"].Value.ToString();
					snLKM -= float.Parse(sValue, nf);
					sValue = objN.SelectSingleNode("art").Attributes["rest"].Value.ToString();
					snLKM -= float.Parse(sValue, nf);
					}
				catch {}
				
				objN = selectedNodes[selectedNodes.Count-1];
				try
					{
					sValue = objN.SelectSingleNode("art").Attributes["rest"].Value.ToString();
					snLKM += float.Parse(sValue, nf);
					}
				catch {}

				if (snLKM > 0 && iKM > 0)
					{
					snLKM = snLKM/iKM*100;
					}
				else
					{
					snLKM = 0;
					}
				}

			// The odometer difference of the selected events is replaced by the distance for the
			// whole period, with its ends interpolated.
			iKM = getKMbyPeriod(sStartDate, sEndDate);

			return true;
			}

		/// <summary>
		/// Km driven between two yyMMdd dates. An end uses an exact reading when there is one:
		/// odomstart for a start on or before the buy date, lastdata for an end of today or later.
		/// Otherwise the nearest event inside the period is stretched to the bound by days toward
		/// the neighbouring event. 0 when no event lies inside.
		/// </summary>
		public int getKMbyPeriod(string sStart, string sEnd)
			{
			// An end date later than today is cut back to today.
			if (XmlConvert.ToDateTime(sEnd, "yyMMdd") > DateTime.Today)
				{
				sEnd = DateTime.Today.ToString("yyMMdd");
				}

			string buyDate = "";
			int iOdomStart = 0;
			int iOdomEnd = 0;
			try
				{
				buyDate = objBase.SelectSingleNode("//car/buydate").InnerText;
				}
			catch {}
			if (buyDate.Length > 0)
				{
				if (XmlConvert.ToDateTime(sStart, "yyMMdd") <= XmlConvert.ToDateTime(buyDate, "yyMMdd"))
					{
					sStart = buyDate;
					iOdomStart = int.Parse(getOdomstart());
					}
				}

			if (XmlConvert.ToDateTime(sEnd, "yyMMdd") >= DateTime.Today)
				{
				sEnd = DateTime.Today.ToString("yyMMdd");
				iOdomEnd = getLastOdom();
				}

			string sPath = "";
			string sDateStart = sStart;
			string sDateEnd = sEnd;
			string sVal = "";

			if (iOdomEnd == 0)
				{
				sPath = "//main/event";
				if (sEnd.Length > 0)
					{
					sPath += "[number(@date) <= "+sEnd+"]";
					}

				// Newest first, so the first event not after the end is the latest one inside the
				// period.
				XmlNode curNode = objBase.SelectSingleNode(sPath);
				if (curNode == null)
					{
					return 0;
					}

				sDateEnd = curNode.Attributes["date"].Value.ToString();
				sVal = curNode.Attributes["odom"].Value.ToString();
				iOdomEnd = int.Parse(sVal);
				}
			if (iOdomStart == 0)
				{
				sPath = "//main/event";
				if (sStart.Length > 0)
					{
					sPath += "[number(@date) >= "+sStart+"][last()]";
					}

				// [last()] among events not before the start is the earliest one inside the
				// period.
				XmlNode curNode = objBase.SelectSingleNode(sPath);
				if (curNode == null)
					{
					return 0;
					}

				sDateStart = curNode.Attributes["date"].Value.ToString();
				sVal = curNode.Attributes["odom"].Value.ToString();
				iOdomStart = int.Parse(sVal);
				}
			
			// KM elapsed for period
			int iRemK = 0;
			// The end is stretched when the inner event is not on the end date. Inner event at
			// 50000 km, next event 21 days later at 51000 km, end 11 days after the inner event:
			// 1000 / 22 × 12 ≈ 545, so the end reading is 50545. Without a later event, today and
			// miCurrOdom act as the neighbour.
			if (sDateEnd != sEnd)
				{
				sPath = "//main/event";
				if (sEnd.Length > 0)
					{
					sPath += "[number(@date) > "+sEnd+"][last()]";
					}

				XmlNode curNode = objBase.SelectSingleNode(sPath);
				if (curNode != null)
					{
					sVal = curNode.Attributes["date"].Value.ToString();
					sPath = curNode.Attributes["odom"].Value.ToString();
					if (sPath.Length > 0)
						{
						iRemK = int.Parse(sPath);
						}
					}
				else
					{
					sVal = DateTime.Today.ToString("yyMMdd");
					iRemK = miCurrOdom;
					}
				// A neighbour dated no later than the inner event gives the end reading directly.
				if (int.Parse(sVal) <= int.Parse(sDateEnd))
					{
					iOdomEnd = iRemK;
					}
				else
					{
					iRemK -= iOdomEnd;
					TimeSpan nD = XmlConvert.ToDateTime(sVal, "yyMMdd") - XmlConvert.ToDateTime(sDateEnd, "yyMMdd");
					float snTemp = iRemK;
					snTemp /= nD.Days+1;
					nD = XmlConvert.ToDateTime(sEnd, "yyMMdd") - XmlConvert.ToDateTime(sDateEnd, "yyMMdd");
					snTemp *= nD.Days+1;
					iOdomEnd += Convert.ToInt32(snTemp);
					}
				}
			// Mirrors the end case. The neighbour is the newest event before the start, or the
			// purchase point when none exists, and the start reading is moved back by the share of
			// days.
			if (sDateStart != sStart)
				{
				sPath = "//main/event";
				if (sEnd.Length > 0)
					{
					sPath += "[number(@date) < "+sStart+"]";
					}

				XmlNode curNode = objBase.SelectSingleNode(sPath);
				if (curNode != null)
					{
					sVal = curNode.Attributes["date"].Value.ToString();
					sPath = curNode.Attributes["odom"].Value.ToString();
					if (sPath.Length > 0)
						{
						iRemK = int.Parse(sPath);
						}
					}
				else
					{
					// Момент покупки
					sVal = objBase.SelectSingleNode("//car/buydate").InnerText;
					sPath = objBase.SelectSingleNode("//car/odomstart").InnerText;
					if (sPath.Length > 0)
						{
						iRemK = int.Parse(sPath);
						}
					}
				// Without a buy date there is no earlier point, and the period starts at its first event.
				if (sVal.Length > 0 && int.Parse(sVal) >= int.Parse(sDateStart))
					{
					iOdomStart = iRemK;
					}
				else if (sVal.Length > 0)
					{
					iRemK = iOdomStart - iRemK;
					TimeSpan nD = XmlConvert.ToDateTime(sDateStart, "yyMMdd") - XmlConvert.ToDateTime(sVal, "yyMMdd");
					float snTemp = iRemK;
					snTemp /= nD.Days+1;
					nD = XmlConvert.ToDateTime(sDateStart, "yyMMdd") - XmlConvert.ToDateTime(sStart, "yyMMdd");
					snTemp *= nD.Days+1;
					iOdomStart -= Convert.ToInt32(snTemp);
					}
				}

			// Total KM elapsed for period
			iRemK = iOdomEnd - iOdomStart;

			return iRemK;
			}

		public bool checkArtNum(string sArtID)
			{
			bool fRet = false;

			if (sArtID != "a")
				{
				string sPath = "//articles/art[@parid='"+sArtID+"']";
				XmlNode objChild = objBase.SelectSingleNode(sPath);
				if (objChild == null)
					{
					sPath = "//main/event[art/@id='"+sArtID+"' and string(cost/@num)]";
					objChild = objBase.SelectSingleNode(sPath);
					if (objChild != null)
						{
						fRet = true;
						}
					}
				}
			
			return fRet;
			}

		public string getStatData1()	// Return StatisticData1
			{
			string sData1 = "";
			try
				{
				// When the statistic date1 setting is missing, the catch falls back to the car's
				// buy date.
				sData1 = objBase.SelectSingleNode("//settings/statistic/date1").InnerText;
				}
			catch
				{
				sData1 = objBase.SelectSingleNode("//car/buydate").InnerText;
				}
			return sData1;
			}
		public bool setStatData1(string sInVal)
			{
			bool fRet = false;

			if (sInVal.Length > 0)
				{
				try
					{
					objBase.SelectSingleNode("//settings/statistic/date1").InnerText = sInVal;
					fRet = true;
					}
				catch
					{
					fRet = false;
					}
				}
			return fRet;
			}

		public string getStatData2()		// Return StatisticData2
			{
			string sData2 = "";
			try
				{
				// Falls back to today's date as yyMMdd when the setting is missing.
				sData2 = objBase.SelectSingleNode("//settings/statistic/date2").InnerText;
				}
			catch
				{
				sData2 = DateTime.Today.ToString("yyMMdd");
				}
			return sData2;
			}
		public bool setStatData2(string sInVal)
			{
			bool fRet = false;

			if (sInVal.Length > 0)
				{
				try
					{
					objBase.SelectSingleNode("//settings/statistic/date2").InnerText = sInVal;
					fRet = true;
					}
				catch
					{
					fRet = false;
					}
				}
			return fRet;
			}

		public string getStatFiltr()		// Return Statistic Filtr
			{
			string sFiltr = "";
			try
				{
				sFiltr = objBase.SelectSingleNode("//settings/statistic/filtr").InnerText;
				}
			catch
				{
				sFiltr = "";
				}
			return sFiltr;
			}
		/// <summary>
		/// Same rule as setEventsFiltr: an empty value clears the element and returns true, and a
		/// non-empty value needs the element.
		/// </summary>
		public bool setStatFiltr(string sInVal)
			{
			bool fRet = false;

			if (sInVal.Length > 0)
				{
				XmlNode objStatistic = objBase.SelectSingleNode("//settings/statistic/filtr");
				if (objStatistic != null)
					{
					objStatistic.InnerText = sInVal;
					fRet = true;
					}
				}
			else
				{
				XmlNode objStatistic = objBase.SelectSingleNode("//settings/statistic/filtr");
				if (objStatistic != null)
					{
					objStatistic.RemoveAll();
					}
				fRet = true;
				}
			return fRet;
			}
		
		/// <summary>
		/// Reads the stored setting, not sCopyBaseDir. An empty setting comes back as "", and a
		/// missing one falls back to the documents folder.
		/// </summary>
		public string getCopyBaseDir()
			{
			string sVal = "";
			try
				{
				sVal = objBase.SelectSingleNode("//settings/copybasedir").InnerText;
				}
			catch
				{
				sVal = getFolder_MyDocuments();
				}

			return sVal;
			}
		
		/// <summary>
		/// Looks the documents folder up in the registry, trying a second key when the first is
		/// absent, and returns it if the folder exists. Otherwise it tries a fixed Russian-named
		/// folder at the root and returns "" when neither exists.
		/// </summary>
		private string getFolder_MyDocuments()
			{
			string sDname = "\\My Documents";

			try
				{
				// Registry.GetValue returns null for a missing key and the given default for a
				// missing value, so null here means the key itself was absent.
				sDname = (string)Registry.GetValue("HKEY_LOCAL_MACHINE\\System\\Explorer\\Shell Folders", "My Documents", sDname);
				}
			catch {}

			if (sDname == null)
				{
				try
					{
					sDname = (string)Registry.GetValue("HKEY_LOCAL_MACHINE\\Explorer\\Shell Folders", "My Documents", sDname);
					}
				catch
					{
					if (sDname == null)
						{
						sDname = "\\My Documents";
						}
					}
				}
			if (Directory.Exists(sDname))
				{
				return sDname;
				}
			sDname = "\\Мои Документы";

			if (Directory.Exists(sDname))
				{
				return sDname;
				}
			
			return "";
			}
		/// <summary>
		/// Updates the setting and sCopyBaseDir together, so the next SaveBase writes its copy
		/// there; empty input is rejected with false.
		/// </summary>
		public bool setCopyBaseDir(string sInVal)
			{
			bool fRet = false;

			if (sInVal.Length > 0)
				{
				try
					{
					objBase.SelectSingleNode("//settings/copybasedir").InnerText = sInVal;
					sCopyBaseDir = sInVal;
					fRet = true;
					}
				catch
					{
					fRet = false;
					}
				}
			return fRet;
			}

		public string getPrognosPeriod()
			{
			string sVal = "";
			try
				{
				// Falls back to "30" days when the setting is missing, the same default that
				// calcPrognosParams uses.
				sVal = objBase.SelectSingleNode("//settings/prognosperiod").InnerText;
				}
			catch
				{
				sVal = "30";
				}

			return sVal;
			}
		public bool setPrognosPeriod(string sInVal)
			{
			bool fRet = false;

			if (sInVal.Length > 0)
				{
				try
					{
					objBase.SelectSingleNode("//settings/prognosperiod").InnerText = sInVal;
					fRet = true;
					}
				catch
					{
					fRet = false;
					}
				}
			return fRet;
			}

		private void readCalendarEvents()
			{
			string sPath = "//reminder/rem[@odom and calendar/@en='true']";
			XmlNodeList selectedNodes = objBase.SelectNodes(sPath);

			if (selectedNodes.Count > 0)
				{
				listCalendarEv = new string[selectedNodes.Count, 3];
				int ii = 0;
				string sRemID;
				string sName;
				int iCost;
				bool fCalculated;
				string sDate;
				DateTime dDateTime;
				foreach (XmlNode objNode in selectedNodes)
					{
					sRemID = objNode.Attributes["id"].Value.ToString();
					sName = getRemName(sRemID);
					iCost = getRemCoast(sRemID);
					sName = getCalendarSubject(sName, iCost);
					fCalculated = false;
					sDate = getRemDate(sRemID, ref fCalculated);
					// The forecast string is parsed back to yyMMdd so that it compares with the
					// dates getRemDate returns at save time.
					if (fCalculated && sDate.Length > 6)
						{
						dDateTime = DateTime.Parse(sDate);
						sDate = dDateTime.ToString("yyMMdd");
						}
					listCalendarEv[ii,0] = sRemID;
					listCalendarEv[ii,1] = sName;
					listCalendarEv[ii,2] = sDate;
					ii++;
					}
				}
			else
				{
				listCalendarEv = new string[0,0];
				}
			}
		/// <summary>
		/// For each snapshot row, recomputes subject and forecast date and edits the calendar item
		/// when either changed and the new date is valid yyMMdd. The old date is passed empty, so
		/// the item is matched by the old subject. Nothing runs without a snapshot or without the
		/// library file.
		/// </summary>
		private void resaveCalendarEvents()
			{
			if (listCalendarEv.Length > 0)
				{
				if (mfOutlookDLL)
					{
					POOM poomOL = new POOM();
					for (int ii = 0; ii < listCalendarEv.GetLength(0); ii++)
						{
						string sRemID = listCalendarEv[ii,0];
						string sOldName = listCalendarEv[ii,1];
						string sOldDate = listCalendarEv[ii,2];
						string sNewName = getRemName(sRemID);
						int iCost = getRemCoast(sRemID);
						sNewName = getCalendarSubject(sNewName, iCost);
						bool fCalculated = false;
						string sNewDate = getRemDate(sRemID, ref fCalculated);
						if (fCalculated && sNewDate.Length > 6)
							{
							DateTime dDateTime = DateTime.Parse(sNewDate);
							sNewDate = dDateTime.ToString("yyMMdd");
							}
						try
							{
							DateTime.ParseExact(sNewDate, "yyMMdd", null);
							if (sOldName != sNewName || sOldDate != sNewDate)
								{
								poomOL.editAppointmentItem(sOldName, "", sNewName, sNewDate);
								}
							}
						catch {}
						}
					poomOL.logOff();
					// The snapshot now holds what the calendar holds, for the next save.
					readCalendarEvents();
					}
				}
			}
		/// <summary>
		/// Looks a reminder ID up in the snapshot and returns its stored subject and date; false
		/// when it is not there, and the refs keep their values.
		/// </summary>
		private bool getCalendarEvents(string sID, ref string sSubject, ref string sDate)
			{
			if (listCalendarEv.Length > 0)
				{
				for (int ii = 0; ii < listCalendarEv.GetLength(0); ii++)
					{
					if (sID == listCalendarEv[ii,0])
						{
						sSubject = listCalendarEv[ii,1];
						sDate = listCalendarEv[ii,2];
						return true;
						}
					}
				}

			return false;
			}
		/// <summary>
		/// Needs a subject and a date in yyMMdd form; ParseExact throws on any other format and the
		/// result is false, as it is without the library file. One POOM instance is opened and
		/// logged off per call.
		/// </summary>
		private bool addCalendarItem(string sSubject, string sDate)
			{
			bool fRet = false;
			
			if (sSubject.Length == 0 || sDate.Length == 0)
				{
				return fRet;
				}

			try
				{
				DateTime.ParseExact(sDate, "yyMMdd", null);
				if (mfOutlookDLL)
					{
					POOM poomOL = new POOM();
					fRet = poomOL.newAppointmentItem(sSubject, sDate);
					poomOL.logOff();
					}
				}
			catch
				{
				return fRet;
				}

			return fRet;
			}
		/// <summary>
		/// Both dates must parse as yyMMdd, otherwise nothing is sent and the result is false.
		/// </summary>
		private bool editCalendarItem(string sOldSubject, string sOldDate, string sNewSubject, string sNewDate)
			{
			bool fRet = false;

			try
				{
				DateTime.ParseExact(sOldDate, "yyMMdd", null);
				DateTime.ParseExact(sNewDate, "yyMMdd", null);
				if (mfOutlookDLL)
					{
					POOM poomOL = new POOM();
					fRet = poomOL.editAppointmentItem(sOldSubject, sOldDate, sNewSubject, sNewDate);
					poomOL.logOff();
					}
				}
			catch
				{
				return fRet;
				}

			return fRet;
			}
		/// <summary>
		/// Needs at least one of subject and date. An empty date skips the format check, so a
		/// delete can match by subject alone, as delRemItem does for forecast reminders.
		/// </summary>
		private bool delCalendarItem(string sSubject, string sDate)
			{
			bool fRet = false;
			
			if (sSubject.Length == 0 && sDate.Length == 0)
				{
				return fRet;
				}

			try
				{
				if (sDate.Length > 0)
					{
					DateTime.ParseExact(sDate, "yyMMdd", null);
					}
				if (mfOutlookDLL)
					{
					POOM poomOL = new POOM();
					fRet = poomOL.delAppointmentItem(sSubject, sDate);
					poomOL.logOff();
					}
				}
			catch
				{
				return fRet;
				}

			return fRet;
			}

	
		/// <summary>
		/// Joins name and cost: a name with cost 500 gives the name, a space and "(500р)"; an empty
		/// name gives just "(500р)"; a cost of 0 gives just the name.
		/// </summary>
		private string getCalendarSubject(string sRemName, int iRemCost)
			{
			string sOut = "";
			if (sRemName.Length > 0)
				{
				sOut = sRemName;
				}
			if (sRemName.Length > 0 && iRemCost > 0)
				{
				sOut += " ";
				}
			if (iRemCost > 0)
				{
				sOut = sOut+"("+iRemCost.ToString()+"р)";
				}
			return sOut;
			}
		
		
		public string getFirstDayInCurMonth()
			{
			// Today's year and month in yyMM followed by "01", the first day in the same yyMMdd
			// form as the stored dates.
			string data1 = DateTime.Today.ToString("yyMM")+"01";
			return data1;
			}

		public string getLastDayInCurMonth()
			{
			int iYear, iMonth, iDays;
			string data2;

			iYear = DateTime.Today.Year;
			iMonth = DateTime.Today.Month;
			iDays = DateTime.DaysInMonth(iYear, iMonth);
			// A month always has 28 to 31 days, two digits, so appending the count gives a valid
			// yyMMdd for the last day.
			data2 = DateTime.Today.ToString("yyMM")+iDays.ToString();
			return data2;
			}


		}
	}
