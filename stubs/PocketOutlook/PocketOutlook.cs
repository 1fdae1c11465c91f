// Stand-in for the Pocket Outlook (POOM) calendar of a Windows Mobile device, which can't be had
// off the device. It holds only the members that AvtoService's POOM class calls and keeps the
// calendar's appointments in calendar.xml beside this dll, so that what one session saves the
// next one finds, edits or deletes.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Xml;

namespace OutlookPOOM
{
    public class ApplicationPO
    {
        private Folder calendar;

        public void Logon()
        {
            calendar = new Folder(new ItemCollection(Path.Combine(
                Path.GetDirectoryName(typeof(ApplicationPO).Assembly.Location), "calendar.xml")));
        }

        public void Logoff()
        {
            calendar = null;
        }

        /// <summary>
        /// Only the calendar folder (9) is kept; any other id is refused.
        /// </summary>
        public Folder GetDefaultFolder(int folderId)
        {
            if (calendar == null)
            {
                throw new InvalidOperationException("Not logged on");
            }
            if (folderId != 9)
            {
                throw new ArgumentException("Only the calendar folder is available", "folderId");
            }
            return calendar;
        }
    }

    public class Folder
    {
        private ItemCollection items;

        internal Folder(ItemCollection items)
        {
            this.items = items;
        }

        public ItemCollection Items
        {
            get { return items; }
        }
    }

    public class ItemCollection
    {
        private string fileName;
        private ArrayList saved = new ArrayList();

        /// <summary>
        /// Unlike the device's calendar, which keeps appointments in its own store, this stub
        /// rebuilds the list from calendar.xml at every Logon and rewrites the whole file on every
        /// Save or Delete, so a missing file gives an empty calendar and an appointment without one
        /// of the numeric attributes makes Logon throw on the parse.
        /// </summary>
        internal ItemCollection(string fileName)
        {
            this.fileName = fileName;
            if (!File.Exists(fileName))
            {
                return;
            }
            XmlDocument doc = new XmlDocument();
            doc.Load(fileName);
            foreach (XmlElement node in doc.DocumentElement.ChildNodes)
            {
                Appointment item = new Appointment(this);
                item.Subject = node.GetAttribute("subject");
                item.Start = double.Parse(node.GetAttribute("start"), CultureInfo.InvariantCulture);
                item.AllDayEvent = node.GetAttribute("allday") == "true";
                item.ReminderSet = node.GetAttribute("reminder") == "true";
                item.Categories = node.GetAttribute("categories");
                item.BusyStatus = long.Parse(node.GetAttribute("busy"), CultureInfo.InvariantCulture);
                item.Sensitivity = long.Parse(node.GetAttribute("sensitivity"), CultureInfo.InvariantCulture);
                saved.Add(item);
            }
        }

        /// <summary>
        /// A new appointment joins the collection when it is saved.
        /// </summary>
        public object Add()
        {
            return new Appointment(this);
        }

        public int Count
        {
            get { return saved.Count; }
        }

        /// <summary>
        /// Counted from 1, as in the device's collections.
        /// </summary>
        public object Item(int index)
        {
            return saved[index - 1];
        }

        internal void Save(Appointment item)
        {
            if (!saved.Contains(item))
            {
                saved.Add(item);
            }
            Write();
        }

        internal void Delete(Appointment item)
        {
            saved.Remove(item);
            Write();
        }

        private void Write()
        {
            XmlDocument doc = new XmlDocument();
            doc.AppendChild(doc.CreateElement("calendar"));
            foreach (Appointment item in saved)
            {
                XmlElement node = doc.CreateElement("appointment");
                node.SetAttribute("subject", item.Subject);
                node.SetAttribute("start", item.Start.ToString("R", CultureInfo.InvariantCulture));
                node.SetAttribute("allday", item.AllDayEvent ? "true" : "false");
                node.SetAttribute("reminder", item.ReminderSet ? "true" : "false");
                node.SetAttribute("categories", item.Categories);
                node.SetAttribute("busy", item.BusyStatus.ToString(CultureInfo.InvariantCulture));
                node.SetAttribute("sensitivity", item.Sensitivity.ToString(CultureInfo.InvariantCulture));
                doc.DocumentElement.AppendChild(node);
            }
            doc.Save(fileName);
        }
    }

    public class Appointment
    {
        private ItemCollection owner;

        public string Subject = "";
        /// <summary>
        /// OLE automation date.
        /// </summary>
        public double Start;
        public bool AllDayEvent;
        public bool ReminderSet;
        public string Categories = "";
        public long BusyStatus;
        public long Sensitivity;

        internal Appointment(ItemCollection owner)
        {
            this.owner = owner;
        }

        public void Save()
        {
            owner.Save(this);
        }

        public void Delete()
        {
            owner.Delete(this);
        }
    }
}
