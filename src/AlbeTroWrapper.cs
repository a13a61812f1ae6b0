/*
 * Menu commands of the GIS workbench. Every command derives from GisAbstractCommand, whose Run
 * repaints the main workbench form and then calls the virtual IvRun, where subclasses do their
 * work. Most commands fetch the current AlbeTroView through AlbeTroService and forward one call to
 * it, doing nothing when no view is found. The file commands add ordering on top: new and open
 * first run CloseFileCommand and stop if a view remains, and several commands flash the progress
 * bar afterwards. The View commands first show a pad, then let the view fill it.
 */
namespace AlbeTro
{
	using System;
	using System.Windows.Forms;

	using ICSharpCode.SharpDevelop;
	using ICSharpCode.SharpDevelop.Gui;
	using ICSharpCode.SharpDevelop.Project;



    /// <summary>
    /// gis base command.
    /// </summary>
    public class GisAbstractCommand : ICSharpCode.Core.AbstractCommand
    {	
        /// <summary>
        /// The cast requires the workbench to be a Form, otherwise an InvalidCastException is
        /// thrown before IvRun runs; Refresh repaints the main window before every command's work.
        /// </summary>
        public override void Run()
        {
			((Form)WorkbenchSingleton.Workbench).Refresh();
			
            IvRun();
        }
        
        /// <summary>
        /// The default body is empty, so a subclass that does not override IvRun does nothing when
        /// run.
        /// </summary>
        public virtual void IvRun()
        {
        }
    }
    
    public class AlbeTroCommand:GisAbstractCommand
    {
        public override void IvRun()
        {
            // Each run creates and shows a new AlbeTroView; no check is made for one already open.
            WorkbenchSingleton.Workbench.ShowView(new AlbeTroView());
        }
    }
    
    public class CreateNewFileCommand:GisAbstractCommand
    {  
        public override void IvRun()
        {
        	// The current file is closed first. When it stays open (Cancel at the save question),
        	// no new file is created.
        	CloseFileCommand closeCommand = new CloseFileCommand();
			closeCommand.Run();	
			// "Still open" here means AlbeTroService still finds a view after the close attempt.
			if (AlbeTroService.GetAlbeTroView() != null) return;
        		
            // The AlbeTroPad is shown if hidden and then activated before the new view is created.
            PadDescriptor pd = WorkbenchSingleton.Workbench.GetPad(typeof(AlbeTroPad));
            if (pd != null) {
            	// The cast throws if the pad content is of another type; that exception is not
            	// caught here.
            	AlbeTroPad gisPad = (AlbeTroPad)pd.PadContent;
            	if(gisPad != null) {
	                // ShowPad runs only for a hidden pad, while ActivatePad runs in both cases.
	                if (!WorkbenchSingleton.Workbench.WorkbenchLayout.IsVisible(pd)) {
	                    WorkbenchSingleton.Workbench.WorkbenchLayout.ShowPad(pd);
	                }
	                WorkbenchSingleton.Workbench.WorkbenchLayout.ActivatePad(pd);			        		
            	}
            }

            // Every new map gets the same name, "New1.map", with empty content; GetFileName leaves
            // it unchanged because it has no directory part.
            string fileName = "New1.map";
            string content = string.Empty;
            string extFileName = System.IO.Path.GetFileName(fileName);
            // The workbench decides which view NewFile creates, which is why the result is tested
            // with a cast below.
            IViewContent view = FileService.NewFile(extFileName, content);
            // DoEvents processes pending window messages before the new view is used.
            System.Windows.Forms.Application.DoEvents();
            // The cast gives null when the created view is not a AlbeTroView. NewFile and the
            // progress flash are then skipped.
            AlbeTroView albeTroView = view as AlbeTroView;
            if(albeTroView != null) {
            	albeTroView.NewFile();
            	Helper.FlashProgressBar();
            }
        }
    }
    
    public class OpenFileCommand:GisAbstractCommand
    {  
        public override void IvRun()
        {
	        // The open file is closed before the dialog appears, so cancelling the dialog can
	        // leave no project open. When it stays open (Cancel at the save question), no dialog
	        // appears.
	        CloseFileCommand closeCommand = new CloseFileCommand();
			closeCommand.Run();	
			if (AlbeTroService.GetAlbeTroView() != null) return;
			
        	string strFilter = "PipeGIS files (*.map)|*.map";
        	string initDir = string.Empty;
        	System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog(); 
        	dlg.Filter = strFilter;
        	// initDir is empty, so Directory.Exists is false and the dialog starts in the user's
        	// Personal folder; a non-empty initDir would give its parent, e.g. "C:\maps" gives
        	// "C:\".
        	if(System.IO.Directory.Exists(initDir))
	       		dlg.InitialDirectory = System.IO.Path.GetDirectoryName(initDir);
			else
	       		dlg.InitialDirectory = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        	
       		// Cancelling the dialog ends the command with nothing opened.
       		if(dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
            	IViewContent view = FileService.OpenFile(dlg.FileName, true);
            	System.Windows.Forms.Application.DoEvents();
            	// As with a new file, only a view that is an AlbeTroView gets its OpenFile call.
            	AlbeTroView albeTroView = view as AlbeTroView;
            	if(albeTroView != null) {
            		albeTroView.OpenFile();
        		}
       		}
        }
    }
    
    /// <summary>
    /// CloseFileCommand is also run by CreateNewFileCommand and OpenFileCommand before they
    /// proceed, so its behaviour decides whether those continue.
    /// </summary>
    public class CloseFileCommand:GisAbstractCommand
    {  
        public override void IvRun()
        {
            // Nothing happens when no workbench window is active or no AlbeTroView is found.
            if(WorkbenchSingleton.Workbench.ActiveWorkbenchWindow != null) { 
            	AlbeTroView albeTroView = AlbeTroService.GetAlbeTroView();
	            if(albeTroView != null) {                
	            	// The view's CloseFile result gates the rest: only on true are the active
	            	// window closed and the progress bar flashed.
	            	bool success = albeTroView.CloseFile();
	            	if(success) {
		                WorkbenchSingleton.Workbench.ActiveWorkbenchWindow.CloseWindow(false);
				    	Helper.FlashProgressBar();
	            	}
	            }
            }
        }
    }
    
    public class SaveFileCommand:GisAbstractCommand
    {
        public override void IvRun()
        {
            // The three save commands flash the progress bar whenever a view exists, without
            // checking the save's outcome.
            AlbeTroView albeTroView = AlbeTroService.GetAlbeTroView();
            if(albeTroView != null) {
            	albeTroView.SaveFile();
            	Helper.FlashProgressBar();
            }
        }
    }
    
    public class SaveFileAsCommand:GisAbstractCommand
    {
        public override void IvRun()
        {
            AlbeTroView albeTroView = AlbeTroService.GetAlbeTroView();
            if(albeTroView != null) {
            	albeTroView.SaveFileAs();
            	Helper.FlashProgressBar();
            }
        }
    }
    
    public class SaveFileAsExportCommand:GisAbstractCommand
    {
        public override void IvRun()
        {
            AlbeTroView albeTroView = AlbeTroService.GetAlbeTroView();
            if(albeTroView != null) {
            	albeTroView.SaveFileAsExport();
            	Helper.FlashProgressBar();
            }
        }
    }

    public class AddLayerCommand:GisAbstractCommand
    {
        public override void IvRun()
        {
            // Like most commands below, this does nothing when no AlbeTroView is open.
            AlbeTroView albeTroView = AlbeTroService.GetAlbeTroView();
            if(albeTroView != null) albeTroView.AddLayer();
        }
    }
        
    public class RemoveLayerCommand:GisAbstractCommand
    {
        public override void IvRun()
        {
            AlbeTroView albeTroView = AlbeTroService.GetAlbeTroView();
            if(albeTroView != null) albeTroView.RemoveLayer();
        }
    }
    
    public class ExportLayerCommand:GisAbstractCommand
    {
        public override void IvRun()
        {
            AlbeTroView albeTroView = AlbeTroService.GetAlbeTroView();
            if(albeTroView != null) albeTroView.ExportLayer();
        }
    }
    
    public class PanCommand:GisAbstractCommand
    {
        public override void IvRun()
        {
            AlbeTroView albeTroView = AlbeTroService.GetAlbeTroView();
            if(albeTroView != null) albeTroView.Pan();
        }
    }
    
    /// <summary>
    /// The zoom commands from here through ZoomToCoordinateCommand differ only in the view method
    /// they forward to.
    /// </summary>
    public class ZoomInCommand:GisAbstractCommand
    {
        public override void IvRun()
        {
            AlbeTroView albeTroView = AlbeTroService.GetAlbeTroView();
            if(albeTroView != null) albeTroView.ZoomIn();
        }
    }
    
    public class ZoomOutCommand:GisAbstractCommand
    {
        public override void IvRun()
        {
            AlbeTroView albeTroView = AlbeTroService.GetAlbeTroView();
            if(albeTroView != null) albeTroView.ZoomOut();
        }
    }
    
    public class ZoomFullExtentCommand:GisAbstractCommand
    {
        public override void IvRun()
        {
            AlbeTroView albeTroView = AlbeTroService.GetAlbeTroView();
            if(albeTroView != null) albeTroView.ZoomFullExtent();
        }
    }
    
    public class ZoomPreviousCommand:GisAbstractCommand
    {
        public override void IvRun()
        {
            AlbeTroView albeTroView = AlbeTroService.GetAlbeTroView();
            if(albeTroView != null) albeTroView.ZoomPrevious();
        }
    }
    
    public class ZoomNextCommand:GisAbstractCommand
    {
        public override void IvRun()
        {
            AlbeTroView albeTroView = AlbeTroService.GetAlbeTroView();
            if(albeTroView != null) albeTroView.ZoomNext();
        }
    }
    
    public class ZoomToLayerCommand:GisAbstractCommand
    {
        public override void IvRun()
        {
            AlbeTroView albeTroView = AlbeTroService.GetAlbeTroView();
            if(albeTroView != null) albeTroView.ZoomToLayer();
        }
    }
    
    public class ZoomToCoordinateCommand:GisAbstractCommand
    {
        public override void IvRun()
        {
            AlbeTroView albeTroView = AlbeTroService.GetAlbeTroView();
            if(albeTroView != null) albeTroView.ZoomToCoordinate();
        }
    }
    
    /// <summary>
    /// Selection commands forward to the view; the view holds all selection state.
    /// </summary>
    public class SelectCommand:GisAbstractCommand
    {
        public override void IvRun()
        {        	
			AlbeTroView albeTroView = AlbeTroService.GetAlbeTroView();
            if(albeTroView != null) albeTroView.Select();
        }
    }
    
    public class DeselectAllCommand:GisAbstractCommand
    {
        public override void IvRun()
        {
            AlbeTroView albeTroView = AlbeTroService.GetAlbeTroView();
            if(albeTroView != null) albeTroView.DeselectAll();
        }
    }    

    /// <summary>
    /// PointEqualize, Identify and Find follow the same forward-only pattern with no message or
    /// progress flash.
    /// </summary>
    public class PointEqualizeCommand:GisAbstractCommand
    {
        public override void IvRun()
        {
            AlbeTroView albeTroView = AlbeTroService.GetAlbeTroView();
            if(albeTroView != null) albeTroView.PointEqualize();
        }
    } 
        
    public class IdentifyCommand:GisAbstractCommand
    {
        public override void IvRun()
        {
            AlbeTroView albeTroView = AlbeTroService.GetAlbeTroView();
            if(albeTroView != null) albeTroView.Identify();
        }
    }
    
    public class FindCommand:GisAbstractCommand
    {
        public override void IvRun()
        {
            AlbeTroView albeTroView = AlbeTroService.GetAlbeTroView();
            if(albeTroView != null) albeTroView.Find();
        }
    }
    
    public class ModelCheckingCommand:GisAbstractCommand
    {
        public override void IvRun()
        {
        	// The log message is written before the view lookup, so it appears even when no view
        	// is open; the same holds for the checking commands below.
        	MsgBox.Show("拓扑连接检查", Msg.Log);           
			
            AlbeTroView albeTroView = AlbeTroService.GetAlbeTroView();
            if(albeTroView != null) albeTroView.ModelChecking();
        }
    }

    public class ModelChecking2Command : GisAbstractCommand {
		public override void IvRun() {
			MsgBox.Show("管网孤立点检查", Msg.Log);			
			
			AlbeTroView albeTroView = AlbeTroService.GetAlbeTroView();
			if(albeTroView != null) albeTroView.ModelChecking2();
		}
	}

    public class EditWorkStartCommand : GisAbstractCommand {
		public override void IvRun() {
			MsgBox.Show("检查管网长度", Msg.Log);			
			AlbeTroView view = AlbeTroService.GetAlbeTroView();
			// EditWorkStartCommand and EditWorkEndCommand log the same text and call the same view
			// method, differing only in the flag: false here, true in the end command.
			if(view != null) view.GetAllLineLayersLength(false);
		}
	}

	public class EditWorkEndCommand:GisAbstractCommand {
		public override void IvRun() {
			MsgBox.Show("检查管网长度", Msg.Log);				
			AlbeTroView view = AlbeTroService.GetAlbeTroView();			
			if(view != null) view.GetAllLineLayersLength(true);
		}
	}

    public class EditWorkHistoryCommand:GisAbstractCommand {
		public override void IvRun() {
			MsgBox.Show("查询编辑历史记录", Msg.Log);
			AlbeTroView view = AlbeTroService.GetAlbeTroView();
			if(view != null) view.GetEditWorkHistory();
		}
	}

    public class DuplicateFeatureCheckingCommand:GisAbstractCommand
    {
        public override void IvRun()
        {
        	// The view's DuplicateFeatureChecking does the checking; this command only logs and
        	// forwards.
        	MsgBox.Show("图层内前10个重复元素检查", Msg.Log);          
			
            AlbeTroView albeTroView = AlbeTroService.GetAlbeTroView();
            if(albeTroView != null) albeTroView.DuplicateFeatureChecking();
        }
    }

    public class SetUpDownNodesCommand:GisAbstractCommand
    {
        public override void IvRun()
        {
        	// Up and down nodes of the line layers are reset by the view; nothing is asked or
        	// confirmed here.
        	MsgBox.Show("重置线图层上下游节点", Msg.Log);          
			
            AlbeTroView albeTroView = AlbeTroService.GetAlbeTroView();
            if(albeTroView != null) albeTroView.SetUpDownNodes();
        }
    }    
 
    public class OfficicalExportDataCommand:GisAbstractCommand
    {
        public override void IvRun()
        {
        	MsgBox.Show("管网数据输出", Msg.Log);            
        }
    }       

    public class MeasureCommand:GisAbstractCommand
    {
        public override void IvRun()
        {
            AlbeTroView albeTroView = AlbeTroService.GetAlbeTroView();
            if(albeTroView != null) albeTroView.Measure();
        }
    }      
    
    /// <summary>
    /// The grid, triangle, Thiessen and isoline commands each forward a single call to the view,
    /// with no message and no progress flash.
    /// </summary>
    public class CurvilinearGridCommand:GisAbstractCommand
    {
        public override void IvRun()
        {
            AlbeTroView albeTroView = AlbeTroService.GetAlbeTroView();
            if(albeTroView != null) albeTroView.CurvilinearGrid();
        }
    }
    
    public class TriangleCommand:GisAbstractCommand
    {
        public override void IvRun()
        {
            AlbeTroView albeTroView = AlbeTroService.GetAlbeTroView();
            if(albeTroView != null) albeTroView.Triangle();
        }
    }  

    public class ThiessenPolygonCommand:GisAbstractCommand
    {
        public override void IvRun()
        {
            AlbeTroView albeTroView = AlbeTroService.GetAlbeTroView();
            if(albeTroView != null) albeTroView.ThiessenPolygon();
        }
    }
    
    public class IsolineCommand:GisAbstractCommand
    {
        public override void IvRun()
        {
            AlbeTroView albeTroView = AlbeTroService.GetAlbeTroView();
            if(albeTroView != null) albeTroView.Isoline();
        }
    }
    
    public class TimeSeriesEditorCommand:GisAbstractCommand
    {
        public override void IvRun()
        {
        	// The form is modal and needs no open view; its dialog result is not used, and the
        	// form is disposed after it closes whatever the result.
        	TimeSeriesForm form = new TimeSeriesForm();
        	if(form.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
        	}
        	form.Dispose();
        }
    }

    /// <summary>
    /// Both clipboard commands only forward; what is copied to the clipboard is decided by the
    /// view.
    /// </summary>
    public class ClipBoardLonLatCommand:GisAbstractCommand
    {
        public override void IvRun()
        {
            AlbeTroView albeTroView = AlbeTroService.GetAlbeTroView();
            if(albeTroView != null) albeTroView.SetClipBoardLonLat();
        }
    }
    
    public class ClipBoardXYCommand:GisAbstractCommand
    {
        public override void IvRun()
        {
            AlbeTroView albeTroView = AlbeTroService.GetAlbeTroView();
            if(albeTroView != null) albeTroView.SetClipBoardXY();
        }
    }
    
    public class PointLinePolygonCommand:GisAbstractCommand
    {
        public override void IvRun()
        {
            AlbeTroView albeTroView = AlbeTroService.GetAlbeTroView();
            // The command name and the view method BatchImportPointLine differ; this is the method
            // it calls.
            if(albeTroView != null) albeTroView.BatchImportPointLine();
        }
    }
    
    /// <summary>
    /// Georeference and SpatialAdjustment are forwarded to the view unchanged.
    /// </summary>
    public class GeoreferenceCommand:GisAbstractCommand
    {
        public override void IvRun()
        {
            AlbeTroView albeTroView = AlbeTroService.GetAlbeTroView();
            if(albeTroView != null) albeTroView.Georeference();
        }
    }      
    
    public class SpatialAdjustmentCommand:GisAbstractCommand
    {
        public override void IvRun()
        {
            AlbeTroView albeTroView = AlbeTroService.GetAlbeTroView();
            if(albeTroView != null) albeTroView.SpatialAdjustment();
        }
    }
    
    public class ViewFeatureSetCommand : GisAbstractCommand
    {
        public override void IvRun()
        {
            // The attribute pad is shown before the view is asked to fill it, and is shown even
            // when no view is open.
            AlbeTroService.GetAlbeTroAttributePad().Show();
            AlbeTroView albeTroView = AlbeTroService.GetAlbeTroView();
            if(albeTroView != null){
            	albeTroView.ViewFeatureSet();
            }
        }
    }    

    public class ViewFeaturePropertyCommand : GisAbstractCommand
    {
        public override void IvRun()
        {
            // Same order as above: the property pad is shown first, then the view fills it.
            AlbeTroService.GetFeaturePropertyPad().Show();
            AlbeTroView albeTroView = AlbeTroService.GetAlbeTroView();
            if(albeTroView != null){
            	albeTroView.ViewFeatureProperty();
            }
        }
    }   
        
    
    public class ViewFeatureImageCommand : GisAbstractCommand
    {
        public override void IvRun()
        {
            // The image pad is shown first, even without an open view.
            AlbeTroService.GetFeatureImagePad().Show();
            AlbeTroView albeTroView = AlbeTroService.GetAlbeTroView();
            if(albeTroView != null){
            	albeTroView.ViewFeatureImage();
            }
        }
    }       
    
    public class ViewPropertyCommand : GisAbstractCommand
    {
        public override void IvRun()
        {
            // Shows the property pad whether or not a view is open.
            AlbeTroService.GetAlbeTroPropertyPad().Show();
            AlbeTroView albeTroView = AlbeTroService.GetAlbeTroView();
            if(albeTroView != null){
            }
        }
    }      
    
    public class ViewOutputCommand : GisAbstractCommand
    {
        public override void IvRun()
        {
            // Brings the output pad to the front; no view is involved.
            WorkbenchSingleton.Workbench.GetPad(typeof(CompilerMessageView)).BringPadToFront();
        }
    }        
    
    public class ViewGisOverviewMapCommand : GisAbstractCommand
    {
        public override void IvRun()
        {
            AlbeTroOverviewPad gisOverviewMapPad = AlbeTroService.GetAlbeTroOverviewPad();
            // Show is skipped when the service returns no overview pad.
            if(gisOverviewMapPad != null){
                gisOverviewMapPad.Show();
            }
            
            AlbeTroView albeTroView = AlbeTroService.GetAlbeTroView();
            if(albeTroView != null){
            }
        }
    }    
    
    public class ViewGisTreePadCommand : GisAbstractCommand
    {
        public override void IvRun()
        {
            AlbeTroService.GetAlbeTroTreePad().Show();
            AlbeTroView albeTroView = AlbeTroService.GetAlbeTroView();
            if(albeTroView != null){
            }
        }
    }      
        

    public class ViewGisLayerCommand : GisAbstractCommand
    {
        public override void IvRun()
        {
            // Shows the layer pad, then calls the view's ViewSymbology, the same method
            // ViewSymbologyCommand calls after showing the symbology pad.
            AlbeTroService.GetAlbeTroLayerPad().Show();
            AlbeTroView albeTroView = AlbeTroService.GetAlbeTroView();
            if(albeTroView != null){
            	albeTroView.ViewSymbology();
            }
        }
    }        
    
    public class ViewSymbologyCommand : GisAbstractCommand
    {
        public override void IvRun()
        {
            AlbeTroService.GetAlbeTroSymbologyPad().Show();
            AlbeTroView albeTroView = AlbeTroService.GetAlbeTroView();
            if(albeTroView != null){
            	albeTroView.ViewSymbology();
            }
        }
    }        
    
    /// <summary>
    /// The New commands from here through NewShapeCommand each forward to the view method of the
    /// same name and do nothing without a view.
    /// </summary>
    public class NewPointShapeCommand : GisAbstractCommand
    {
        public override void IvRun()
        {
            AlbeTroView albeTroView = AlbeTroService.GetAlbeTroView();
            if(albeTroView != null) albeTroView.NewPointShape();
        }
    }  
    
    public class NewTemplatePointShapeCommand : GisAbstractCommand
    {
        public override void IvRun()
        {
            AlbeTroView albeTroView = AlbeTroService.GetAlbeTroView();
            if(albeTroView != null) albeTroView.NewTemplatePointShape();
        }
    }      
    
    public class NewLineShapeCommand : GisAbstractCommand
    {
        public override void IvRun()
        {
            AlbeTroView albeTroView = AlbeTroService.GetAlbeTroView();
            if(albeTroView != null) albeTroView.NewLineShape();
        }
    }      
    
    public class NewTemplateLineShapeCommand : GisAbstractCommand
    {
        public override void IvRun()
        {
            AlbeTroView albeTroView = AlbeTroService.GetAlbeTroView();
            if(albeTroView != null) albeTroView.NewTemplateLineShape();
        }
    }          
    
    public class NewPolygonShapeCommand : GisAbstractCommand
    {
        public override void IvRun()
        {
            AlbeTroView albeTroView = AlbeTroService.GetAlbeTroView();
            if(albeTroView != null) albeTroView.NewPolygonShape();
        }
    }     
    
    public class NewMultiPointShapeCommand : GisAbstractCommand
    {
        public override void IvRun()
        {
            AlbeTroView albeTroView = AlbeTroService.GetAlbeTroView();
            if(albeTroView != null) albeTroView.NewMultiPointShape();
        }
    }        
    
    public class NewShapeCommand : GisAbstractCommand
    {
        public override void IvRun()
        {
            AlbeTroView albeTroView = AlbeTroService.GetAlbeTroView();
            if(albeTroView != null) albeTroView.NewShape();
        }
    }  
    
    public class DeleteShapeCommand : GisAbstractCommand
    {
        public override void IvRun()
        {
            AlbeTroView albeTroView = AlbeTroService.GetAlbeTroView();
            if(albeTroView != null) albeTroView.DeleteShape();
        }
    }    
    
    public class CutShapeToOtherLayerCommand : GisAbstractCommand
    {
        public override void IvRun()
        {
            AlbeTroView albeTroView = AlbeTroService.GetAlbeTroView();
            if(albeTroView != null){
            	albeTroView.CutShapeToOtherLayer();
            	// Of the shape-editing commands here, only this one flashes the progress bar
            	// afterwards.
            	Helper.FlashProgressBar();
            }
        }
    }   
        
    public class AddShapeCommand : GisAbstractCommand
    {
        public override void IvRun()
        {
            AlbeTroView albeTroView = AlbeTroService.GetAlbeTroView();
            // AddShapeCommand forwards to the view's AddShapeLight method.
            if(albeTroView != null) albeTroView.AddShapeLight();
        }
    }     
    
    public class AddPolygonShapeCommand : GisAbstractCommand
    {
        public override void IvRun()
        {
            AlbeTroView albeTroView = AlbeTroService.GetAlbeTroView();
            if(albeTroView != null) albeTroView.AddPolygonShape();
        }
    }   

    public class NewPipePointShapeCommand : GisAbstractCommand
    {
        public override void IvRun()
        {
            AlbeTroView albeTroView = AlbeTroService.GetAlbeTroView();
            // NewPipePointShape is forwarded like the other New commands, without a message.
            if(albeTroView != null) albeTroView.NewPipePointShape();
        }
    }    
    
    public class AddLineShapeCommand : GisAbstractCommand
    {
        public override void IvRun()
        {
            AlbeTroView albeTroView = AlbeTroService.GetAlbeTroView();
            if(albeTroView != null) albeTroView.AddLineShape();
        }
    }  

    public class AddLineShapeByCoordCommand : GisAbstractCommand
    {
        public override void IvRun()
        {
            AlbeTroView albeTroView = AlbeTroService.GetAlbeTroView();
            if(albeTroView != null) {
            	// Pan is always called on the view first, then line entry by coordinates starts on
            	// the same view.
            	albeTroView.Pan();
            	albeTroView.AddLineShapeByCoord();
            }
        }
    }   
    
    public class AddPointShapeByCoordCommand : GisAbstractCommand
    {
        public override void IvRun()
        {
            AlbeTroView albeTroView = AlbeTroService.GetAlbeTroView();
            if(albeTroView != null) {
            	// Same order as the line command: Pan first, then point entry by coordinates.
            	albeTroView.Pan();
            	albeTroView.AddPointShapeByCoord();
            }
        }
    }       
}
