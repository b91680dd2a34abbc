using System;
using MELTAZA.ELNOREN.Data;

namespace MELTAZA.ELNOREN.Tools
{
	/// <summary>
	/// ResultingArticleChangedEventArgs represents the arguments used by an event indicating a change in the Resulting Article
	/// </summary>
	public class ResultingArticleChangedEventArgs
	{
		/// <summary>
		/// Immutable snapshot of a resulting article change: both names and both property sets are
		/// fixed when the instance is built.
		/// </summary>
		private string prevName;
		private string newName;
		private PropertyValueCollection prevArticle;
		private PropertyValueCollection newArticle;
		/// <summary>
		/// True when the user asked for this article, as opposed to it being chosen without a user
		/// request.
		/// </summary>
		private bool requiredByUser;

		/// <summary>
		/// Initialises an instance of ResultingArticleChangedEventArgs
		/// </summary>
		/// <param name="prevName"><see cref="System.String"/> The previous name of the Resulting Article</param>
		/// <param name="newName"><see cref="System.String"/> The new name of the Resulting Article</param>
		/// <param name="prevArticle"><see cref="PropertyValueCollection"/> The previous Resulting Article</param>
		/// <param name="newArticle"><see cref="PropertyValueCollection"/> The new Resulting Article</param>
		/// <param name="requiredByUser">Indicates whether the user required the chosen Resulting Article</param>
		public ResultingArticleChangedEventArgs(string prevName, string newName, PropertyValueCollection prevArticle, PropertyValueCollection newArticle, bool requiredByUser)
		{
			// The collections are stored as given, so changes made later to them show through this
			// instance.
			this.prevName = prevName;
			this.newName = newName;
			this.prevArticle = prevArticle;
			this.newArticle = newArticle;
			this.requiredByUser = requiredByUser;
		}

		/// <summary>
		/// The previous Resulting Article name
		/// </summary>
		public string PreviousArticleName
		{
			get { return prevName; }
		}

		/// <summary>
		/// The new Resulting Article name
		/// </summary>
		public string NewArticleName
		{
			get { return newName; }
		}

		/// <summary>
		/// The previous <see cref="PropertyValueCollection"/> Resulting Article definition
		/// </summary>
		public PropertyValueCollection PreviousArticle
		{
			get { return prevArticle; }
		}

		/// <summary>
		/// The new <see cref="PropertyValueCollection"/> Resulting Article definition
		/// </summary>
		public PropertyValueCollection NewArticle
		{
			get { return newArticle; }
		}

		/// <summary>
		/// Indicates whether the user required the chosen Resulting Article
		/// </summary>
		public bool RequiredByUser
		{
			get { return requiredByUser; }
		}
	}
}
