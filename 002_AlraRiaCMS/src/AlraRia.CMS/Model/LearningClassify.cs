/*
 * Defines the learning classify tree node and its key-name helper. The pair has the same shape as
 * the learning area one but has no LearningClassifyID field. LearningClassifyAttribute builds
 * cached lowercase key lists on first read. LearningClassifyInfo returns the list without ItemID
 * from GetDefaultAttributesNames, so its TreeBaseItem base receives the default keys. Every
 * property stores its value as text under a fixed key and parses it on read. A field therefore
 * appears in three places: a constant, an entry in the list, and a property whose key literal
 * matches the constant.
 */
using System;
using BaiRong.Model;
using AlraRia.CMS.Controls;
using System.Collections;

namespace AlraRia.CMS.Model
{
    /// <summary>
    /// Key names for LearningClassifyInfo: 14 constants, none of them LearningClassifyID.
    /// </summary>
    public class LearningClassifyAttribute
    {
        public const string ItemID = "ItemID";
        public const string ItemName = "ItemName";
        public const string ItemIndexName = "ItemIndexName";
        public const string ParentID = "ParentID";
        public const string ParentsPath = "ParentsPath";
        public const string ParentsCount = "ParentsCount";
        public const string ChildrenCount = "ChildrenCount";
        public const string ContentNum = "ContentNum";
        public const string PublishmentSystemID = "PublishmentSystemID";
        public const string Enabled = "Enabled";
        public const string IsLastItem = "IsLastItem";
        public const string Taxis = "Taxis";
        public const string AddDate = "AddDate";
        public const string UserName = "UserName";

        /// <summary>
        /// Both lists are null until their property is first read. After that the same instance is
        /// returned every time, so a caller that edits a returned list changes it for every later
        /// caller.
        /// </summary>
        private static ArrayList allAttributes;
        private static ArrayList otherAttributes;

        protected LearningClassifyAttribute()
        {
        }

        /// <summary>
        /// Copies the 13 entries of OtherAttributes into a new list and appends "itemid", giving 14
        /// entries with the ID last. The copy keeps otherAttributes free of the ID.
        /// </summary>
        public static ArrayList AllAttributes
        {
            get
            {
                if (allAttributes == null)
                {
                    allAttributes = new ArrayList(OtherAttributes);
                    allAttributes.Add(LearningClassifyAttribute.ItemID.ToLower());
                }
                return allAttributes;
            }
        }

        /// <summary>
        /// Builds 13 lowercase names, every constant except ItemID. Here ItemIndexName is added
        /// after UserName, whereas the learning area list adds it second.
        /// </summary>
        public static ArrayList OtherAttributes
        {
            get
            {
                if (otherAttributes == null)
                {
                    otherAttributes = new ArrayList();
                    otherAttributes.Add(LearningClassifyAttribute.ItemName.ToLower());
                    otherAttributes.Add(LearningClassifyAttribute.Taxis.ToLower());
                    otherAttributes.Add(LearningClassifyAttribute.AddDate.ToLower());
                    otherAttributes.Add(LearningClassifyAttribute.PublishmentSystemID.ToLower());
                    otherAttributes.Add(LearningClassifyAttribute.UserName.ToLower());
                    otherAttributes.Add(LearningClassifyAttribute.ItemIndexName.ToLower());

                    otherAttributes.Add(LearningClassifyAttribute.ParentID.ToLower());
                    otherAttributes.Add(LearningClassifyAttribute.ParentsPath.ToLower());
                    otherAttributes.Add(LearningClassifyAttribute.ParentsCount.ToLower());
                    otherAttributes.Add(LearningClassifyAttribute.ChildrenCount.ToLower());
                    otherAttributes.Add(LearningClassifyAttribute.ContentNum.ToLower());
                    otherAttributes.Add(LearningClassifyAttribute.Enabled.ToLower());
                    otherAttributes.Add(LearningClassifyAttribute.IsLastItem.ToLower());
                }
                return otherAttributes;
            }
        }
    }

	public class LearningClassifyInfo : TreeBaseItem
	{
        public const string TableName = "alraria_LearningClassify";

		/// <summary>
		/// Seeds every property through its setter. A new classify item starts enabled, not the
		/// last item, with zero parent, depth and counts, and the current time.
		/// </summary>
		public LearningClassifyInfo()
		{
			this.ItemID = 0;
			this.ItemName = string.Empty;
			this.Taxis = 0;
			this.AddDate = DateTime.Now;
			this.PublishmentSystemID = 0;
			this.UserName = string.Empty;
            this.ItemIndexName = string.Empty;
            this.ParentID = 0;
            this.ParentsPath = string.Empty;
            this.ParentsCount = 0;
            this.ChildrenCount = 0;
            this.ContentNum = 0;
            this.Enabled = true;
            this.IsLastItem = false;
		}

		/// <summary>
		/// Population is left to the base class from the data item; the defaults above are not
		/// applied.
		/// </summary>
		public LearningClassifyInfo(object dataItem) : base(dataItem)
		{
		}

        /// <summary>
        /// Passes twelve tree fields to the base; addDate and userName go only through the setters.
        /// The setters then rewrite all fourteen values under their keys.
        /// </summary>
        public LearningClassifyInfo(int itemID, string itemName, string itemIndexName, int parentID, string parentsPath, int parentsCount, int childrenCount, int contentNum, int publishmentSystemID, bool enabled, bool isLastItem, int taxis, DateTime addDate, string userName)
            : base(itemID, itemName, itemIndexName, parentID, parentsPath, parentsCount, childrenCount, contentNum, publishmentSystemID, enabled, isLastItem, taxis)
		{
			this.ItemID = itemID;
            this.ParentID = parentID;
            this.ParentsPath = parentsPath;
            this.ParentsCount = parentsCount;
            this.ChildrenCount = childrenCount;
            this.PublishmentSystemID = publishmentSystemID;
            this.ContentNum = contentNum;
			this.ItemName = itemName;
            this.ItemIndexName = itemIndexName;
            this.IsLastItem = isLastItem;
            this.Taxis = taxis;
            this.Enabled = enabled;
			this.AddDate = addDate;
			this.UserName = userName;
		}

        public int ItemID
        {
            get { return GetInt("ItemID"); }
            set { base.SetExtendedAttribute("ItemID", value.ToString()); }
        }

        public string ItemName
        {
            get { return GetExtendedAttribute("ItemName"); }
            set { SetExtendedAttribute("ItemName", value); }
        }

        public int Taxis
        {
            get { return GetInt("Taxis"); }
            set { base.SetExtendedAttribute("Taxis", value.ToString()); }
        }

        /// <summary>
        /// The getter passes DateTime.Now as the default argument to GetDateTime. The setter stores
        /// the culture-formatted text from DateTime.ToString().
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

        public string ItemIndexName
        {
            get { return GetExtendedAttribute("ItemIndexName"); }
            set { SetExtendedAttribute("ItemIndexName", value); }
        }

        public int ParentID
        {
            get { return GetInt("ParentID"); }
            set { base.SetExtendedAttribute("ParentID", value.ToString()); }
        }

        /// <summary>
        /// Stored as a plain string. Nothing in this class checks it against ParentID or
        /// ParentsCount.
        /// </summary>
        public string ParentsPath
        {
            get { return GetExtendedAttribute("ParentsPath"); }
            set { SetExtendedAttribute("ParentsPath", value); }
        }

        public int ParentsCount
        {
            get { return GetInt("ParentsCount"); }
            set { base.SetExtendedAttribute("ParentsCount", value.ToString()); }
        }

        public int ChildrenCount
        {
            get { return GetInt("ChildrenCount"); }
            set { base.SetExtendedAttribute("ChildrenCount", value.ToString()); }
        }

        public int ContentNum
        {
            get { return GetInt("ContentNum"); }
            set { base.SetExtendedAttribute("ContentNum", value.ToString()); }
        }

        /// <summary>
        /// Stored as "True" or "False" from bool.ToString() and parsed with GetBool.
        /// </summary>
        public bool Enabled
        {
            get { return GetBool("Enabled"); }
            set { SetExtendedAttribute("Enabled", value.ToString()); }
        }

        public bool IsLastItem
        {
            get { return GetBool("IsLastItem"); }
            set { SetExtendedAttribute("IsLastItem", value.ToString()); }
        }

        /// <summary>
        /// Returns the 13-name OtherAttributes list, which leaves out ItemID, as the base class's
        /// default names.
        /// </summary>
        protected override ArrayList GetDefaultAttributesNames()
        {
            return LearningClassifyAttribute.OtherAttributes;
        }
	}
}
