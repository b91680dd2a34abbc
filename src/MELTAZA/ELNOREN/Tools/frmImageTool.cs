/*
 * Declares the handler signature for selected-article change events, taking the sender and a
 * ResultingArticleChangedEventArgs.
 */
namespace MELTAZA.ELNOREN.Tools {
    using System.Data.Common;
    using System.Windows.Forms;

    using ObjectBuilder.Component;
    using ObjectBuilder.Component.Database;



    public delegate void SelectedArticleChanged(object sender, ResultingArticleChangedEventArgs e);
}
