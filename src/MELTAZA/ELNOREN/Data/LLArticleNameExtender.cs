using System;

namespace MELTAZA.ELNOREN.Data
{
	/// <summary>
	/// LL Artikelnamen-Extender
	/// Ergänzt die Artikelnummer um Größe und Seite des Schafts
	/// </summary>
	public class LLArticleNameExtender : ArticleNameExtender
	{
		/// <summary>
		/// Konstruktor
		/// </summary>
		/// <param name="jobBlob">Blob mit Jobdaten</param>
		public LLArticleNameExtender( IDataAccessible jobBlob ) : base( jobBlob )
		{
		}

		/// <summary>
		/// Artikelnamen erweitern
		/// </summary>
		/// <param name="productName">Produktname wie in der Produktauswahl angezeigt</param>
		/// <param name="componentTypeName">Name des Komponententyps ("Feet")</param>
		/// <param name="internalArticleName">Interner Artikelname auf den gemappt werden soll</param>
		/// <param name="articleNumber">Standardmäßig gemappte Artikelnummer</param>
		/// <returns>Erweiterte Artikelnummer</returns>
		public override string ExtendArticleName(string productName, string componentTypeName, string internalArticleName, string articleNumber)
		{
			// Only foot components are extended, and any other component type returns the mapped
			// article number unchanged.
			switch( componentTypeName )
			{
				case "Feet":
					return this.ExtendFootName(internalArticleName, articleNumber);
			}

			return articleNumber;
		}

		/// <summary>
		/// Artikelnamen des Fuß ergänzen
		/// </summary>
		/// <param name="internalArticleName">Interner Artikelname</param>
		/// <param name="articleNumber">Artikelnummer</param>
		/// <returns>Ergänzter Artikelname</returns>
		private string ExtendFootName(string internalArticleName, string articleNumber)
		{
			// Only "1E" articles carry the size and side placeholders. An empty article number is
			// returned as it is, so nothing is replaced.
			if( !string.IsNullOrEmpty(articleNumber) && internalArticleName.StartsWith("1E") )
			{
				// A missing or zero foot size gives 0, which the next lines turn into "??" so the
				// gap stays visible in the number.
				int size = Convert.ToInt32(JobBlob.GetJobValue("FootSize", 0));
				Side side = (Side)JobBlob.GetJobValue("AmputationSide", Side.None);
				
				string sSize = (size > 0) ? size.ToString() : "??";
				string sSide = "?";

				// Any side other than None or Left becomes "R", so values beyond Left and Right
				// also map to the right side.
				switch( side )
				{
					case Side.None:
						break;

					case Side.Left:
						sSide = "L";
						break;

					default:
						sSide = "R";
						break;
				}

				// For example "1E-{size}{side}" with size 26 and side Left gives "1E-26L", and
				// with no job data it gives "1E-???".
				articleNumber = articleNumber.Replace("{size}", sSize);
				articleNumber = articleNumber.Replace("{side}", sSide);

				return articleNumber;
			}

			// Alle anderen Artikel bleiben so.
			return articleNumber;			
		}
	}
}
