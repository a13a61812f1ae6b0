/*
 * Mouse handler for a DotSpatial map that drives a StaticImageLayer. Each wheel event steps the
 * layer's ZoomLevel by one, kept within 3 to 19. Button presses and releases record their
 * positions and mark the event handled before passing it to the base MapFunction.
 */
using DotSpatial.Controls;
using System.Drawing;

namespace AlbeTro
{
    #region StaticImageFunction

    public class StaticImageFunction : MapFunction
    {
        private StaticImageLayer imageLayer;
        private Point firstPoint;
        private Point lastPoint;

        public StaticImageFunction(IMap mapCtrl, StaticImageLayer layer)
            : base(mapCtrl)
        {
            imageLayer = layer;
        }
        protected override void OnMouseWheel(GeoMouseArgs e)
        {
            if (e.Delta > 0)
            {
                imageLayer.ZoomLevel++;
            }
            else
            {
                imageLayer.ZoomLevel--;
            }
            // Clamping happens after the step, so wheeling in at 19 briefly sets 20 and then
            // returns it to 19.
            if (imageLayer.ZoomLevel < 3)
                imageLayer.ZoomLevel = 3;
            if (imageLayer.ZoomLevel > 19)
                imageLayer.ZoomLevel = 19;
            base.OnMouseWheel(e);
        }
        protected override void OnMouseDown(GeoMouseArgs e)
        {
            e.Handled = true;
            firstPoint = e.Location;
           
            base.OnMouseDown(e);
        }
        protected override void OnMouseUp(GeoMouseArgs e)
        {
            e.Handled = true;
            lastPoint = e.Location;
            base.OnMouseUp(e);
        }
        protected override void OnMouseMove(GeoMouseArgs e)
        {
            base.OnMouseMove(e);
        }
    }
    #endregion

}
