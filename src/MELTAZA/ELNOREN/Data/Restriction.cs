namespace MELTAZA.ELNOREN.Data
{
	/// <summary>
	/// Restriction represents an item in an article search criteria array.
	/// </summary>
	public class Restriction
	{
		private string propertyName;
		private object propertyValue;
		private QADataType propertyDataType;
		/// <summary>
		/// The comparison is kept as text such as "&lt;" or "like", and is only turned into a query
		/// comparison when criteria are built.
		/// </summary>
		private string comparisonType;
		private bool isConditionForDefault;
		
		/// <summary>
		/// Initialises a Restriction.
		/// </summary>
		public Restriction()
		{
			// The default restriction has an empty name, an empty string value and an equality
			// comparison, and is not a default condition.
			propertyName = "";
			propertyValue = "";
			comparisonType = "=";
			isConditionForDefault = false;
		}

		/// <summary>
		/// Initialises an instance of Restriction
		/// </summary>
		/// <param name="propertyName">Name of the <see cref="OBAssembly"/> or <see cref="OBArticle"/> property on 
		/// which the associated restriction will be based.</param>
		/// <param name="propertyValue">The values on which the restriction is to be based.</param>
		/// <param name="propertyDataType">The <see cref="QADataType"/> of the property value.</param>
		/// <param name="comparisonType">The criteria restriction type as a string.</param>
		public Restriction(string propertyName, object propertyValue, QADataType propertyDataType, string comparisonType) : this(propertyName, propertyValue, propertyDataType, comparisonType, false)
		{ }

		/// <summary>
		/// Initialises an instance of Restriction
		/// </summary>
		/// <param name="propertyName">Name of the <see cref="OBAssembly"/> or <see cref="OBArticle"/> property on 
		/// which the associated restriction will be based.</param>
		/// <param name="propertyValue">The values on which the restriction is to be based.</param>
		/// <param name="propertyDataType">The <see cref="QADataType"/> of the property value.</param>
		/// <param name="comparisonType">The criteria restriction type as a string.</param>
		/// <param name="isConditionForDefault">Indicates whether this restriction is condition for the parent
		/// Question's default Answer.</param>
		public Restriction(string propertyName, object propertyValue, QADataType propertyDataType, string comparisonType, bool isConditionForDefault)
		{
			this.propertyName = propertyName;
			// The value is stored as given. For questions without defined answers it is not used
			// as the value in criteria, because the ticked value takes its place.
			this.propertyValue = propertyValue;
			this.propertyDataType = propertyDataType;
			this.comparisonType = comparisonType;
			this.isConditionForDefault = isConditionForDefault;
		}

		//Get and set the propertyName value
		public string PropertyName
		{
			get {return propertyName;}
			set {propertyName = value;}
		}

		//Get and set the propertyValue value
		public object PropertyValue
		{
			get {return propertyValue;}
			set {propertyValue = value;}
		}

		/// <summary>
		/// Gets/sets the comparisonType.
		/// </summary>
		public string ComparisonType
		{
			get {return comparisonType;}
			set {comparisonType = value;}
		}

		/// <summary>
		/// Gets/sets the property data type.
		/// </summary>
		public QADataType PropertyDataType
		{
			get {return propertyDataType;}
			set {propertyDataType = value;}
		}

		/// <summary>
		/// Indicates whether this restriction is a condition for the parent Question's Answer.
		/// </summary>
		public bool IsConditionForDefault
		{
			get {return isConditionForDefault;}
			set {isConditionForDefault = value;}
		}
	}
}
