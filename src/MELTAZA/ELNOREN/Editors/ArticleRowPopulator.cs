/*
 * Fills a row selector with one item per article record. Each item is labelled by the record's
 * "name" value and shows an image from the image cache when an image code property is set. The
 * item also carries the record as associated data. The two-argument PopulateRow stores the
 * selected article for InitRow, which reads its name as the selected key and clears the row.
 * PopulateItems adds, labels and shows every item.
 */
using System.Collections;
using System.Drawing;
using MELTAZA.ELNOREN.Data;
using MELTAZA.ELNOREN.Forms.Controls;

namespace MELTAZA.ELNOREN.Editors
{
	public class ArticleRowPopulator : RowPopulator
	{
		private ArrayList queriedArticles;
		/// <summary>
		/// Kept until the next two-argument PopulateRow call; while null, InitRow sets no selected
		/// key.
		/// </summary>
		private PropertyValueCollection selectedArticle = null;

		public ArticleRowPopulator
			(
			OBRowSelector row,
			ComponentStatus targetComponent,
			OSImageCache imageCache
			) : base (row, targetComponent, imageCache)
		{}

		public ArticleRowPopulator
			(
			OBRowSelector row,
			ComponentStatus targetComponent,
			OSImageCache imageCache,
			string displayTextKey,
			string selectedDisplayTextKey,
			string imageComponentName,
			string imageCodeName
			) : base(row, targetComponent, imageCache, 
					displayTextKey, selectedDisplayTextKey, imageComponentName, imageCodeName)
		{}

		protected override void InitRow()
		{
			this.SelectedItemKey = null;
			if (this.selectedArticle != null)
			{
				// A missing name value yields an empty key rather than null.
				this.SelectedItemKey = this.selectedArticle["name"].getFirstValueOrDefault("");
			}

			TargetRow.Clear();
		}

		public void PopulateRow(ArrayList articles, PropertyValueCollection selectedArticle)
		{
			this.selectedArticle = selectedArticle;
			PopulateRow(articles);
		}

		protected override void PopulateItems(ArrayList articles)
		{
			QueriedArticles = articles;
			// A null list adds no items.
			if (QueriedArticles != null)
			{
				foreach (PropertyValueCollection article in QueriedArticles)
				{
					OBRowSelectorItem addedItem = AddItem(article);
					SetText(article, addedItem);
					addedItem.ShowItem();
				}
			}
		}

		private OBRowSelectorItem AddItem(PropertyValueCollection article)
		{
			OBRowSelectorItem addedItemInfo;
			System.Drawing.Image itemImage = null;

			// An empty image code name skips the lookup, so the item falls back to
			// ImageNoneAvailable.
			if (ImageCodeName.Length > 0)
			{
				itemImage = ImageCache.GetImage(ImageComponentName,
					article[ImageCodeName].firstValue.ToString(),
					DefaultImageTilt,
					ImageCodeName, "").ComponentRowImage;
			}

			if(  itemImage != null ) 
			{
				addedItemInfo = this.TargetRow.AddItem(article["name"].firstValue, 
					"", itemImage, null);
			}
			else
			{
				addedItemInfo = this.TargetRow.AddItem(article["name"].firstValue, 
					"", this.ImageNoneAvailable, null);
			}

			// Attaching the whole record lets an item be mapped back to its article.
			addedItemInfo.AssociatedData = article;

			return addedItemInfo;
		}
		
		public ArrayList QueriedArticles
		{
			get { return queriedArticles; }
			set { queriedArticles = value; }
		}
	}
}
