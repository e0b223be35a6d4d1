// Stand-in for Microsoft.Phone.Tasks: launchers report what they would open to the host; the photo chooser returns the host's photo.
using System;
using System.Collections.Generic;
using System.Device.Location;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Threading;
using Microsoft.Phone.Controls;

namespace Microsoft.Phone.Tasks
{
    public enum TaskResult { None, OK, Cancel }

    public enum MarketplaceContentType { Applications, Music }

    public class TaskEventArgs : EventArgs
    {
        public TaskResult TaskResult { get; internal set; }
    }

    public class PhotoResult : TaskEventArgs
    {
        public Stream ChosenPhoto { get; internal set; }
    }

    public class SaveContactResult : TaskEventArgs { }

    /// <summary>Stand-in base of the tasks: Show reports "task: TYPE Field=value ..." with the fields that are set.</summary>
    public abstract class PhoneTask
    {
        public virtual void Show()
        {
            List<string> parts = new List<string> { "task: " + GetType().Name };
            foreach (PropertyInfo p in GetType().GetProperties())
            {
                string v = Convert.ToString(p.GetValue(this), CultureInfo.InvariantCulture);
                if (!string.IsNullOrEmpty(v)) parts.Add(p.Name + "=" + v.Replace("\r", "\\r").Replace("\n", "\\n"));
            }
            StandIn.Report(string.Join(" ", parts));
        }
    }

    public class EmailComposeTask : PhoneTask
    {
        public string To { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
    }

    public class SmsComposeTask : PhoneTask
    {
        public string To { get; set; }
        public string Body { get; set; }
    }

    public class PhoneCallTask : PhoneTask
    {
        public string PhoneNumber { get; set; }
        public string DisplayName { get; set; }
    }

    public class SavePhoneNumberTask : PhoneTask
    {
        public string PhoneNumber { get; set; }
    }

    public class SaveContactTask : PhoneTask
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Company { get; set; }
        public string PersonalEmail { get; set; }
        public string WorkEmail { get; set; }
        public string OtherEmail { get; set; }
        public string HomeAddressStreet { get; set; }
        public string WorkAddressStreet { get; set; }
        public string HomePhone { get; set; }
        public string WorkPhone { get; set; }
        public string Website { get; set; }
        public string Notes { get; set; }

        /// <summary>
        /// This stub never raises it, since Show only reports the task. On the phone it is raised
        /// with the save result when the user leaves the contact editor.
        /// </summary>
        public event EventHandler<SaveContactResult> Completed;
    }

    public class BingMapsTask : PhoneTask
    {
        public GeoCoordinate Center { get; set; }
        public string SearchTerm { get; set; }
        public double ZoomLevel { get; set; }
    }

    public class LabeledMapLocation
    {
        public string Label { get; set; }
        public GeoCoordinate Location { get; set; }

        public LabeledMapLocation(string label, GeoCoordinate location)
        {
            Label = label;
            Location = location;
        }

        public override string ToString()
        {
            return Label + " @ " + Location;
        }
    }

    public class BingMapsDirectionsTask : PhoneTask
    {
        public LabeledMapLocation End { get; set; }
    }

    public class WebBrowserTask : PhoneTask
    {
        public Uri Uri { get; set; }
    }

    public class MarketplaceDetailTask : PhoneTask
    {
        public string ContentIdentifier { get; set; }
        public MarketplaceContentType ContentType { get; set; }
    }

    public class MarketplaceReviewTask : PhoneTask { }

    public class PhotoChooserTask : PhoneTask
    {
        public event EventHandler<PhotoResult> Completed;

        /// <summary>Reports, then (queued) leaves the page, raises Completed with StandIn.NextPhoto (null: cancel) and comes back.</summary>
        public override void Show()
        {
            base.Show();
            string file = StandIn.NextPhoto;
            Dispatcher.Ui.BeginInvoke(() =>
            {
                PhoneApplicationFrame frame = (PhoneApplicationFrame)Application.Current.RootVisual;
                frame.Suspend();
                PhotoResult r = new PhotoResult { TaskResult = file == null ? TaskResult.Cancel : TaskResult.OK };
                if (file != null)
                {
                    r.ChosenPhoto = new MemoryStream(File.ReadAllBytes(file));
                }
                if (Completed != null) Completed(this, r);
                frame.Resume();
            });
        }
    }
}
