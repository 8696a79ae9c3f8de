/*
 * Field-name constants for a learning-centre record, plus two lazily built lists of those names in
 * lowercase. OtherAttributes holds 15 names that exclude the ID; AllAttributes copies that list
 * and appends "learningcentreid" as its 16th entry. Each list is built on first access and the
 * same instance is returned afterwards.
 */
using System.Collections;

namespace AlraRia.CMS.Model
{
	public class LearningCentreAttribute
	{
		/// <summary>
		/// Protected constructor: only a subclass can create an instance; the members are static
		/// constants and properties.
		/// </summary>
		protected LearningCentreAttribute(){}

        public const string LearningCentreID = "LearningCentreID";
        public const string LearningClassifyID = "LearningClassifyID";
        public const string LearningCentreName = "LearningCentreName";
        public const string LearningAreaID = "LearningAreaID";
        public const string LearningCentreAddress = "LearningCentreAddress";
        public const string Explain = "Explain";
        public const string Phone = "Phone";
        public const string Longitude = "Longitude";
        public const string Latitude = "Latitude";
        public const string LogoUrl = "LogoUrl";
        public const string ContentNum = "ContentNum";
        public const string PublishmentSystemID = "PublishmentSystemID";
        public const string Enabled = "Enabled";
        public const string Taxis = "Taxis";
        public const string AddDate = "AddDate";

        /// <summary>
        /// UserName appears in OtherAttributes even though the field-name constants above do not
        /// list it among the record's form fields.
        /// </summary>
        public const string UserName = "UserName";

		private static ArrayList allAttributes;
		private static ArrayList otherAttributes;

		public static ArrayList AllAttributes
		{
			get
			{
                if (allAttributes == null)
                {
                    // Built from OtherAttributes, so reading AllAttributes also creates that list
                    // if it does not exist yet.
                    allAttributes = new ArrayList(OtherAttributes);
                    allAttributes.Add(LearningCentreID.ToLower());
                }

                return allAttributes;
			}
		}

        public static ArrayList OtherAttributes
        {
            get
            {
                if (otherAttributes == null)
                {
                    otherAttributes = new ArrayList();
                    otherAttributes.Add(LearningCentreName.ToLower());
                    otherAttributes.Add(LearningClassifyID.ToLower());
                    otherAttributes.Add(Taxis.ToLower());
                    otherAttributes.Add(AddDate.ToLower());
                    otherAttributes.Add(PublishmentSystemID.ToLower());
                    otherAttributes.Add(UserName.ToLower());
                    otherAttributes.Add(LearningAreaID.ToLower());
                    otherAttributes.Add(LearningCentreAddress.ToLower());
                    otherAttributes.Add(Explain.ToLower());
                    otherAttributes.Add(Longitude.ToLower());
                    otherAttributes.Add(Phone.ToLower());
                    otherAttributes.Add(Latitude.ToLower());
                    otherAttributes.Add(LogoUrl.ToLower());
                    otherAttributes.Add(ContentNum.ToLower());
                    otherAttributes.Add(Enabled.ToLower());
                }

                return otherAttributes;
            }
        }
	}
}
