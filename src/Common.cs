using System.Windows.Forms;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Gui;

namespace AlbeTro
{
    public class Common
    {
        public static AlbeTroView GetAlbeTroView()
        {
            IWorkbenchWindow workbenchWindow = WorkbenchSingleton.Workbench.ActiveWorkbenchWindow;
            // Null when no window is active, its active content is view-only, or it is not a
            // AlbeTroView.
            if (workbenchWindow != null && !workbenchWindow.ActiveViewContent.IsViewOnly)
            {
                return workbenchWindow.ActiveViewContent as AlbeTroView;
            }
            return null;
        }

    }
}
