// Kept out of the build (see README): AlbeTroView members moved unchanged from AlbeTroView.Edit.cs. They need
// ImportProbeForm, ImportLineFromCSV and ImportPointForm, which exist nowhere (Edit.cs imported KsEdit, KUtils,
// DataManager and AlbeTro.KCache, which no registry serves), and nothing calls them.
using System;
using System.Windows.Forms;
using ICSharpCode.SharpDevelop.Gui;

namespace AlbeTro
{
	public partial class AlbeTroView : AbstractViewContent
	{
        public void ImportProbe()
        {
            try
            {
                if (_map == null)
                    return;
                if (_map.Layers.Count == 0)
                    return;
                ImportProbeForm form = new ImportProbeForm();
                if(form.ShowDialog() == DialogResult.OK)
                {

                }
            }
            catch (System.Exception ex)
            {
                MsgBox.Show(ex.Message, Msg.Error);
            }
        }

        public void ImportLineProbe()
        {
            try
            {
                if (_map == null)
                    return;
                if (_map.Layers.Count == 0)
                    return;
                ImportLineFromCSV form = new ImportLineFromCSV();
                if (form.ShowDialog() == DialogResult.OK)
                {

                }
            }
            catch (System.Exception ex)
            {
                MsgBox.Show(ex.Message, Msg.Error);
            }
        }

        public void ImportPointProbe()
        {
            try
            {
                if (_map == null)
                    return;
                if (_map.Layers.Count == 0)
                    return;
                ImportPointForm form = new ImportPointForm();
                if (form.ShowDialog() == DialogResult.OK)
                {

                }
            }
            catch (System.Exception ex)
            {
                MsgBox.Show(ex.Message, Msg.Error);
            }
        }
	}
}
