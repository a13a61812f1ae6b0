// Kept out of the build (see README): AlbeTroView fields moved unchanged from AlbeTroView.cs. They need
// Teigha, which no registry serves, and nothing uses them.
using System.Collections.Generic;
using ICSharpCode.SharpDevelop.Gui;

namespace AlbeTro
{
	public partial class AlbeTroView : AbstractViewContent
	{
        Teigha.Runtime.Services dwgRuntimeService = null;
        Teigha.DatabaseServices.Database dwgDatabase = null;

        private List<Teigha.DatabaseServices.ObjectId> layerIdList = new List<Teigha.DatabaseServices.ObjectId>();
	}
}
