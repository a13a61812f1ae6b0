/*
 * Shows the attribute pad, then asks the returned view, if any, to display its attribute table.
 */
using System.Windows.Forms;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;

namespace AlbeTro
{
    public class ViewAttributeTableCommand : GisAbstractCommand
    {
        public override void IvRun()
        {
            AlbeTroService.GetAlbeTroAttributePad().Show();
            AlbeTroView view = AlbeTroService.GetAlbeTroView();
            // The pad is shown regardless; only the table step is skipped when no view comes back.
            if (view != null)
            {
                view.ViewAttributeTable();
            }
        }
    }
}
