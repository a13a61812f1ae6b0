using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Gui;

namespace AlbeTro
{
    /// <summary>
    /// The display binding of *.map files (AlbeTro.addin): each opened or new file gets an AlbeTroView.
    /// </summary>
    public class AlbeTroDisplayBinding : IDisplayBinding
    {
        public IViewContent CreateContentForFile(OpenedFile file)
        {
            return new AlbeTroView(file);
        }
    }
}
