using DotSpatial.Controls;

namespace AlbeTro
{
    /// <summary>
    /// Opens the shapefile given on the command line (AlbeTroGlobal.ShapeFileName) in a new project.
    /// </summary>
    public class AlbeTroAutoStartCommand
    {
        public void OpenShapeFile()
        {
            CreateNewFileCommand command = new CreateNewFileCommand();
            command.Run();

            AlbeTroView view = AlbeTroService.GetAlbeTroView();
            if (view != null)
            {
                IMapFeatureLayer layer = view.AddShapeFile(AlbeTroGlobal.ShapeFileName);
                if (layer != null)
                {
                    view.SelectLegendAddedItem();
                    view.ZoomToLayer(layer);
                }
            }
            // Reset, as the start command does with ProjectFileName.
            AlbeTroGlobal.ShapeFileName = string.Empty;
        }
    }
}
