/*
 * Holds one learning centre record as a flat ExtendedAttributes object rather than a tree node;
 * each property reads and writes a string value under its own key. Besides its name, address,
 * phone, logo URL, explanation text and coordinate strings, the record carries integer
 * LearningClassifyID and LearningAreaID fields. The default key-name list given to the base comes
 * from LearningCentreAttribute.
 */
using System;
using System.Collections;
using BaiRong.Model;

namespace AlraRia.CMS.Model
{
	public class LearningCentreInfo : ExtendedAttributes
	{
        public const string TableName = "alraria_LearningCentre";

		/// <summary>
		/// Unlike the two tree item classes, a new centre starts with Enabled set to false. All
		/// strings start empty and AddDate is the current time.
		/// </summary>
		public LearningCentreInfo()
		{
            this.LearningCentreID = 0;
            this.LearningClassifyID = 0;
            this.LearningCentreName = string.Empty;
            this.LearningAreaID = 0;
            this.LearningCentreAddress = string.Empty;
            this.Explain = string.Empty;
            this.Phone = string.Empty;
            this.Longitude = string.Empty;
            this.Latitude = string.Empty;
            this.LogoUrl = string.Empty;
            this.ContentNum = 0;
            this.Enabled = false;
            this.PublishmentSystemID = 0;
            this.Taxis = 0;
            this.AddDate = DateTime.Now;
            this.UserName = string.Empty;
		}

        /// <summary>
        /// Hands the data item straight to ExtendedAttributes; none of the defaults above are
        /// applied.
        /// </summary>
        public LearningCentreInfo(object dataItem) : base(dataItem)
		{
		}

        /// <summary>
        /// Uses the implicit parameterless base constructor, not the data-item one. It then writes
        /// all sixteen arguments through the setters, and string arguments are passed to
        /// SetExtendedAttribute exactly as given.
        /// </summary>
        public LearningCentreInfo(int learningCentreID, int learningClassifyID, string learningCentreName, int learningAreaID, string learningCentreAddress, string explain, string phone, string longitude, string latitude, string logoUrl, int contentNum, bool enabled, int publishmentSystemID, int taxis, DateTime addDate, string userName)
		{
            this.LearningCentreID = learningCentreID;
            this.LearningClassifyID = learningClassifyID;
            this.LearningCentreName = learningCentreName;
            this.LearningAreaID = learningAreaID;
            this.LearningCentreAddress = learningCentreAddress;
            this.Explain = explain;
            this.Phone = phone;
            this.Longitude = longitude;
            this.Latitude = latitude;
            this.LogoUrl = logoUrl;
            this.ContentNum = contentNum;
            this.Enabled = enabled;
            this.PublishmentSystemID = publishmentSystemID;
            this.Taxis = taxis;
            this.AddDate = addDate;
            this.UserName = userName;
		}

        public int LearningCentreID
        {
            get { return GetInt("LearningCentreID"); }
            set { base.SetExtendedAttribute("LearningCentreID", value.ToString()); }
        }

        public string LearningCentreName
        {
            get { return GetExtendedAttribute("LearningCentreName"); }
            set { SetExtendedAttribute("LearningCentreName", value); }
        }

        public int LearningClassifyID
        {
            get { return GetInt("LearningClassifyID"); }
            set { base.SetExtendedAttribute("LearningClassifyID", value.ToString()); }
        }

        public int Taxis
        {
            get { return GetInt("Taxis"); }
            set { base.SetExtendedAttribute("Taxis", value.ToString()); }
        }

        /// <summary>
        /// Reads pass DateTime.Now as the default argument to GetDateTime. Writes store
        /// DateTime.ToString() in the current culture's format.
        /// </summary>
        public DateTime AddDate
        {
            get { return GetDateTime("AddDate", DateTime.Now); }
            set { base.SetExtendedAttribute("AddDate", value.ToString()); }
        }

        public int PublishmentSystemID
        {
            get { return GetInt("PublishmentSystemID"); }
            set { base.SetExtendedAttribute("PublishmentSystemID", value.ToString()); }
        }

        public string UserName
        {
            get { return GetExtendedAttribute("UserName"); }
            set { SetExtendedAttribute("UserName", value); }
        }

        public string LearningCentreAddress
        {
            get { return GetExtendedAttribute("LearningCentreAddress"); }
            set { SetExtendedAttribute("LearningCentreAddress", value); }
        }

        public string Explain
        {
            get { return GetExtendedAttribute("Explain"); }
            set { SetExtendedAttribute("Explain", value); }
        }

        public int LearningAreaID
        {
            get { return GetInt("LearningAreaID"); }
            set { base.SetExtendedAttribute("LearningAreaID", value.ToString()); }
        }

        public string Phone
        {
            get { return GetExtendedAttribute("Phone"); }
            set { SetExtendedAttribute("Phone", value); }
        }

        /// <summary>
        /// Longitude and Latitude are kept as strings and read with GetString, while the other text
        /// fields use GetExtendedAttribute. No numeric parsing of the coordinates happens here.
        /// </summary>
        public string Longitude
        {
            get { return GetString("Longitude"); }
            set { SetExtendedAttribute("Longitude", value); }
        }

        public string Latitude
        {
            get { return GetString("Latitude"); }
            set { SetExtendedAttribute("Latitude", value); }
        }

        public string LogoUrl
        {
            get { return GetExtendedAttribute("LogoUrl"); }
            set { SetExtendedAttribute("LogoUrl", value); }
        }

        public int ContentNum
        {
            get { return GetInt("ContentNum"); }
            set { base.SetExtendedAttribute("ContentNum", value.ToString()); }
        }

        /// <summary>
        /// Written as "True" or "False" by bool.ToString() and read back with GetBool.
        /// </summary>
        public bool Enabled
        {
            get { return GetBool("Enabled"); }
            set { SetExtendedAttribute("Enabled", value.ToString()); }
        }

        /// <summary>
        /// The default attribute names come from LearningCentreAttribute.OtherAttributes rather
        /// than from a list built in this file.
        /// </summary>
        protected override ArrayList GetDefaultAttributesNames()
        {
            return LearningCentreAttribute.OtherAttributes;
        }
	}
}
