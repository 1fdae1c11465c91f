using System;
using System.Windows.Forms;
using OutlookPOOM;


namespace AvtoService
{
    // Manage Outlook appointments on mobile devices.
    public class POOM
    {
        /// <summary>
        /// Folder ids passed to GetDefaultFolder; only the calendar id is used here.
        /// </summary>
        private const int folderContactsConst = 10;         // Gets the contacts folder.
        private const int folderCalendarConst = 9;          // Gets the calendar folder.
        private const long busyStatusFree = 0;
        private const long busyStatusBusy = 2;
        private const long sensitivityNormal = 0;
        private const long sensitivityPrivate = 2;


        /// <summary>
        /// Null when the constructor failed, so the add, edit and delete methods would then throw
        /// or return false.
        /// </summary>
        public ItemCollection poicAppointmentCollection;    // An item collection object that manages appointments.

        ApplicationPO app = null;
        Appointment newAppointment;                        // The most recently created appointment.


        public POOM()
        {
            try
            {
                //Create the application object.
                app = new ApplicationPO();
                // Log on using the default Inbox.
                app.Logon();
                // Get Calendar folder items.
                poicAppointmentCollection = app.GetDefaultFolder(folderCalendarConst).Items;
            }
            catch (Exception E)
            {
                // On failure the object is left half built; app is null when creating it failed.
                MessageBox.Show(E.ToString());
                if (app != null)
                {
                    app.Logoff();
                }
                return;
            }
        }

        /// <summary>
        /// Runs on the finalizer thread; any error from Logoff is swallowed because nothing can
        /// handle it there.
        /// </summary>
        ~POOM()
        {
            try
            {
                // Log off and release the Outlook objects.
                app.Logoff();
            }
            catch 
            {
            }
        }


        /// <summary>
        /// sDate must be in yyMMdd form; a bad date makes ParseExact throw and the method returns
        /// false without saving.
        /// </summary>
        public bool newAppointmentItem(string sSubject, string sDate)
        {
            try
            {
                // Create a new appointment.
                newAppointment = (Appointment)poicAppointmentCollection.Add();
                newAppointment.Subject = sSubject;

                // Start is the given day at midnight.
                newAppointment.Start = System.DateTime.ParseExact(sDate, "yyMMdd", null).ToOADate();  
                // All-day and free so the entry marks the day without blocking time; the category
                // tags it for the lookups below.
                newAppointment.AllDayEvent = true;
                newAppointment.ReminderSet = false;
                newAppointment.Categories = "CarMan";

                newAppointment.BusyStatus = busyStatusFree;
                newAppointment.Sensitivity = sensitivityNormal;

                newAppointment.Save();
                return true;
            }
            catch 
            {
                return false;
            }
        }

        /// <summary>
        /// Matches the first CarMan entry with the old subject; an empty sLastDate matches on
        /// subject alone, so with duplicates the first in collection order wins.
        /// </summary>
        public bool editAppointmentItem(string sLastSubject, string sLastDate, string sNewSubject, string sNewDate)
        {
            Appointment vAppointment = null;
            bool vfFind = false;

            // Loop through all items in the appointment collection.
            for (int i = 0; i < poicAppointmentCollection.Count; i++)
            {
                // Get an appointment
                vAppointment = (Appointment)poicAppointmentCollection.Item(i + 1);

                // Test for the specified appointment.
                if (vAppointment.Categories == "CarMan" && vAppointment.Subject == sLastSubject)
                {
                    if (sLastDate.Length > 0)
                    {
                        DateTime lastStartDate = DateTime.FromOADate(vAppointment.Start);
                        // Compared as yyMMdd text, so the time of day on the entry is ignored.
                        if (lastStartDate.ToString("yyMMdd") == sLastDate)
                        {
                            vfFind = true;
                            break;
                        }
                    }
                    else
                    {
                        vfFind = true;
                        break;
                    }
                }
            }

            if (vfFind)
            {
                // Edit the specified appointment.
                vAppointment.Subject = sNewSubject;
                // Not inside a try, so a malformed sNewDate throws to the caller after a match is
                // found.
                vAppointment.Start = System.DateTime.ParseExact(sNewDate, "yyMMdd", null).ToOADate();

                // Save changes in the collection.
                vAppointment.Save();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same matching rule as editAppointmentItem: category, subject and, when sDate is not
        /// empty, the yyMMdd start day.
        /// </summary>
        public bool delAppointmentItem(string sSubject, string sDate)
        {
            Appointment gAppointment = null;            // A generic appointment.
            bool vfFind = false;

            // Loop through all items in the appointment collection.
            for (int i = 0; i < poicAppointmentCollection.Count; i++)
            {
                // Get an appointment
                gAppointment = (Appointment)poicAppointmentCollection.Item(i + 1);

                // Test for the specified appointment.
                if (gAppointment.Categories == "CarMan" && gAppointment.Subject == sSubject)
                {
                    if (sDate.Length > 0)
                    {
                        DateTime lastStartDate = DateTime.FromOADate(gAppointment.Start);
                        if (lastStartDate.ToString("yyMMdd") == sDate)
                        {
                            vfFind = true;
                            break;
                        }
                    }
                    else
                    {
                        vfFind = true;
                        break;
                    }
                }
            }

            if (vfFind)
            {
                // Delete it.
                gAppointment.Delete();
                return true;
            }

            return false;
        }


        /// <summary>
        /// Safe to call more than once; errors from Logoff are ignored.
        /// </summary>
        public void logOff()
        {
            try
            {
                // Log off and release the Outlook objects.
                app.Logoff();
            }
            catch
            {
            }
        }
    }
}
