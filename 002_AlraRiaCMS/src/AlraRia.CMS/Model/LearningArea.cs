/*
 * Defines a learning area tree node and a helper class that names its keys. Every field of the
 * node is kept as a string in a keyed attribute store inherited from TreeBaseItem.
 * LearningAreaAttribute builds two lowercase key-name lists the first time they are read and
 * caches them. LearningAreaInfo gives the list without ItemID to its base through
 * GetDefaultAttributesNames. Each property getter parses its key's stored text into an int, bool
 * or DateTime, and each setter writes the value back as text. The constructors either seed
 * defaults, write their arguments through those setters, or pass a data item to the base.
 */
using System;
using AlraRia.CMS.Controls;
using BaiRong.Model;
using System.Collections;

namespace AlraRia.CMS.Model
{
    /// <summary>
    /// Holds the key names used by LearningAreaInfo and exposes them as lowercase lists. The
    /// protected constructor keeps the class from being created outside derived types.
    /// </summary>
    public class LearningAreaAttribute
    {
        public const string ItemID = "ItemID";
        public const string ItemName = "ItemName";
        public const string ItemIndexName = "ItemIndexName";
        public const string ParentID = "ParentID";
        public const string ParentsPath = "ParentsPath";
        public const string ParentsCount = "ParentsCount";
        public const string ChildrenCount = "ChildrenCount";
        public const string ContentNum = "ContentNum";
        public const string LearningClassifyID = "LearningClassifyID";
        public const string PublishmentSystemID = "PublishmentSystemID";
        public const string Enabled = "Enabled";
        public const string IsLastItem = "IsLastItem";
        public const string Taxis = "Taxis";
        public const string AddDate = "AddDate";
        public const string UserName = "UserName";

        /// <summary>
        /// Both lists start as null and are filled on the first read of their property. Every later
        /// read returns the same instance, so any change a caller makes to a returned list is seen
        /// by all later callers.
        /// </summary>
        private static ArrayList allAttributes;
        private static ArrayList otherAttributes;

        protected LearningAreaAttribute()
        {
        }

        /// <summary>
        /// Copies OtherAttributes into a new ArrayList and then appends "itemid", so the result has
        /// 15 entries with the ID last. Because it is a copy, otherAttributes itself never gains
        /// the ID.
        /// </summary>
        public static ArrayList AllAttributes
        {
            get
            {
                if (allAttributes == null)
                {
                    allAttributes = new ArrayList(OtherAttributes);
                    allAttributes.Add(LearningAreaAttribute.ItemID.ToLower());
                }
                return allAttributes;
            }
        }

        /// <summary>
        /// Lists every key constant except ItemID, each lowercased, in the order added below: 14
        /// entries. For example, ParentsPath becomes "parentspath" and LearningClassifyID becomes
        /// "learningclassifyid".
        /// </summary>
        public static ArrayList OtherAttributes
        {
            get
            {
                if (otherAttributes == null)
                {
                    otherAttributes = new ArrayList();
                    otherAttributes.Add(LearningAreaAttribute.ItemName.ToLower());
                    otherAttributes.Add(LearningAreaAttribute.ItemIndexName.ToLower());
                    otherAttributes.Add(LearningAreaAttribute.Taxis.ToLower());
                    otherAttributes.Add(LearningAreaAttribute.AddDate.ToLower());
                    otherAttributes.Add(LearningAreaAttribute.PublishmentSystemID.ToLower());
                    otherAttributes.Add(LearningAreaAttribute.UserName.ToLower());
                    otherAttributes.Add(LearningAreaAttribute.LearningClassifyID.ToLower());

                    otherAttributes.Add(LearningAreaAttribute.ParentID.ToLower());
                    otherAttributes.Add(LearningAreaAttribute.ParentsPath.ToLower());
                    otherAttributes.Add(LearningAreaAttribute.ParentsCount.ToLower());
                    otherAttributes.Add(LearningAreaAttribute.ChildrenCount.ToLower());
                    otherAttributes.Add(LearningAreaAttribute.ContentNum.ToLower());
                    otherAttributes.Add(LearningAreaAttribute.Enabled.ToLower());
                    otherAttributes.Add(LearningAreaAttribute.IsLastItem.ToLower());
                }
                return otherAttributes;
            }
        }
    }

    /// <summary>
    /// A learning area node in a tree. Besides the shared tree fields, it carries a
    /// LearningClassifyID.
    /// </summary>
    public class LearningAreaInfo : TreeBaseItem
    {
        public const string TableName = "alraria_LearningArea";

        /// <summary>
        /// Seeds every property through its setter. A new area starts enabled, not the last item,
        /// with parent, depth and counts at 0, and stamped with the current time.
        /// </summary>
        public LearningAreaInfo()
        {
            this.ItemID = 0;
            this.ItemName = string.Empty;
            this.Taxis = 0;
            this.AddDate = DateTime.Now;
            this.LearningClassifyID = 0;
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
        /// Leaves population to the base class from the given data item. None of the defaults from
        /// the parameterless constructor are applied on this path.
        /// </summary>
        public LearningAreaInfo(object dataItem)
            : base(dataItem)
        {
        }

        /// <summary>
        /// The base call receives twelve of the fifteen arguments; learningClassifyID, addDate and
        /// userName are not part of it. All fifteen are then written again through the setters
        /// below, so each is stored under its own key.
        /// </summary>
        public LearningAreaInfo(int itemID, string itemName, string itemIndexName, int parentID, string parentsPath, int parentsCount, int childrenCount, int contentNum, int learningClassifyID, int publishmentSystemID, bool enabled, bool isLastItem, int taxis, DateTime addDate, string userName)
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
            this.LearningClassifyID = learningClassifyID;
            this.AddDate = addDate;
            this.UserName = userName;
        }

        /// <summary>
        /// Stored as text via ToString and read back with GetInt. The key literal matches
        /// LearningAreaAttribute.ItemID, as the other property keys match their constants.
        /// </summary>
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

        /// <summary>
        /// Set only by this class's own constructors and setter, since the base constructor call
        /// does not receive it.
        /// </summary>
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
        /// The getter passes DateTime.Now as the default argument to GetDateTime. The setter stores
        /// DateTime.ToString(), which formats with the current culture.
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
        /// Stored as bool.ToString(), which gives "True" or "False", and parsed back with GetBool.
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
        /// Gives the base class the 14 lowercase names from OtherAttributes, which excludes ItemID.
        /// </summary>
        protected override ArrayList GetDefaultAttributesNames()
        {
            return LearningAreaAttribute.OtherAttributes;
        }
    }
}
