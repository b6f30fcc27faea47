/*
 * Shows an MSBitmap in a templated control, sizes it by a scale factor and hosts one ITool at a
 * time on the template's preview panel. Changes to Image, ScaleFactor, CropTool and the control's
 * size all go through UpdateMainImage or UpdateScaleFactor. Both do nothing until OnApplyTemplate
 * has found the template parts and set isTemplateApplied. A tool requested before that is parked
 * in toolToExecuteOnApplyTemplate and attached by ExecuteToolLate once the template is applied.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using QuareFen.Wpf.Controls.ImageEditor.ImageEditorTools;

namespace QuareFen.Wpf.Controls.ImageEditor
{
	[TemplatePart(Name = "PreviewPanel", Type = typeof(Panel))]
	[TemplatePart(Name = "ScrollContent", Type = typeof(FrameworkElement))]
	[TemplatePart(Name = "MainImage", Type = typeof(Image))]
	[TemplatePart(Name = "ImageView", Type = typeof(FrameworkElement))]
	[TemplatePart(Name = "ScrollViewer", Type = typeof(ScrollViewer))]
	public class MSImageEditor : Control, ICroppable
	{
		public static readonly DependencyProperty ImageProperty =
			DependencyProperty.Register("Image", typeof(MSBitmap), typeof(MSImageEditor),
				new PropertyMetadata(default(MSBitmap), ImagePropertyChangedCallback));

		public static readonly DependencyProperty ScaleFactorProperty =
			DependencyProperty.Register("ScaleFactor", typeof(double), typeof(MSImageEditor),
				new PropertyMetadata(1.0, ScaleFactorChangedCallback));

		public static readonly DependencyProperty CropToolProperty =
			DependencyProperty.Register("CropTool", typeof(ITool), typeof(MSImageEditor), new PropertyMetadata(default(ITool), CropToolChangedCallback));

		private bool isTemplateApplied;
		private Image mainImage;
		private Panel previewPanel;
		private FrameworkElement imageView;
		private FrameworkElement scrollContent;
		private ScrollViewer scrollViewer;
		private MSBitmap currentImage;
		private ITool executingTool;
		private ITool toolToExecuteOnApplyTemplate;

		public MSBitmap Image
		{
			get => (MSBitmap)GetValue(ImageProperty);
			set => SetValue(ImageProperty, value);
		}

		/// <summary>
		/// A ScaleFactor of 0 means fit to the area inside Padding, keeping the aspect ratio; any
		/// other value is returned as is. Example: an 800×600 image (ratio 1.33) in a 400×400 area
		/// (ratio 1) is the wider of the two, so the width limits it and the result is 400/800 =
		/// 0.5.
		/// </summary>
		public double ActualScaleFactor
		{
			get
			{
				if (ScaleFactor == 0 && (ActualWidth == 0 || ActualHeight == 0))
					return 1;

				if (ScaleFactor == 0)
				{
					double paddingHor = ActualWidth - Padding.Left - Padding.Right;
					double paddingVer = ActualHeight - Padding.Top - Padding.Bottom;

					if (Image == null || Image.Height == 0 || paddingVer == 0)
						return 1;

					var imageAspectRatio = (double)Image.Width / Image.Height;
					var viewportAspectRatio = paddingHor / paddingVer;

					if (imageAspectRatio > viewportAspectRatio)
						return Math.Max(0, paddingHor / Image.Width);
					return Math.Max(0, paddingVer / Image.Height);
				}

				return ScaleFactor;
			}
		}

		public double ScaleFactor
		{
			get => (double)GetValue(ScaleFactorProperty);
			set => SetValue(ScaleFactorProperty, value);
		}

		public LimitedCropTool CropTool
		{
			get => (LimitedCropTool)GetValue(CropToolProperty);
			set => SetValue(CropToolProperty, value);
		}

		/// <summary>
		/// ICroppable reports the image's pixel size, not the scaled size of the view.
		/// </summary>
		double ICroppable.Width => Image.Width;

		double ICroppable.Height => Image.Height;

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			// Clears the old panel before the field is replaced, so a reapplied template does not
			// leave tool UI behind in the previous panel.
			if (previewPanel != null)
			{
				previewPanel.Children.Clear();
			}
			mainImage = GetTemplateChild("MainImage") as Image;
			previewPanel = GetTemplateChild("PreviewPanel") as Panel;
			imageView = GetTemplateChild("ImageView") as FrameworkElement;
			scrollViewer = GetTemplateChild("ScrollViewer") as ScrollViewer;
			scrollContent = GetTemplateChild("ScrollContent") as FrameworkElement;

			// Removing the handler first keeps it to a single subscription when the template is
			// applied more than once.
			SizeChanged -= MSImageEditor_SizeChanged;
			SizeChanged += MSImageEditor_SizeChanged;

			isTemplateApplied = true;
			UpdateMainImage();

			ExecuteToolLate(this);
		}

		public void ExecuteTool(ITool tool)
		{
			if (!isTemplateApplied)
			{
				toolToExecuteOnApplyTemplate = tool;
			}
			else
			{
				// Detaching clears executingTool, so the check below is then true for any non-null
				// tool. Passing the current tool therefore detaches and re-attaches it, and
				// passing null only detaches.
				if (executingTool != null)
				{
					DetachExecutingTool();
					UpdateMainImage();
				}

				if (executingTool != tool)
				{
					AttacthExecutingTool(tool);
					UpdateMainImage();
				}
			}
		}

		private static void ScaleFactorChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			var editor = (MSImageEditor)sender;
			editor.UpdateScaleFactor();
		}

		private static void ImagePropertyChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			var editor = (MSImageEditor)sender;
			editor.currentImage = (MSBitmap)e.NewValue;
			editor.UpdateMainImage();
			// Re-attaches the current tool so it is set up again for the new image; before the
			// template is applied, the tool waiting for it stays queued.
			editor.ExecuteTool(editor.executingTool ?? editor.toolToExecuteOnApplyTemplate);
		}

		private static void CropToolChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			var editor = (MSImageEditor)sender;

			editor.ExecuteTool((ITool)e.NewValue);
		}

		private static void ExecuteToolLate(MSImageEditor editor)
		{
			// Runs only when a tool is queued and the template is applied. Clearing the queue
			// afterwards keeps a later reapply of the template from attaching the same tool again.
			if (editor.toolToExecuteOnApplyTemplate != null && editor.isTemplateApplied)
			{
				editor.ExecuteTool(editor.toolToExecuteOnApplyTemplate);
				editor.toolToExecuteOnApplyTemplate = null;
			}
		}

		private void MSImageEditor_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			UpdateScaleFactor();
		}

		private void UpdateMainImage()
		{
			if (isTemplateApplied)
			{
				if (currentImage == null)
				{
					mainImage.Source = null;
				}
				else
				{
					mainImage.Source = currentImage.Bitmap;
				}

				UpdateScaleFactor();
			}
		}

		private void UpdateScaleFactor()
		{
			if (!isTemplateApplied)
				return;

			// Example: a scale of 0.5 and an 800×600 image give a 400×300 image view; with no
			// image the view shrinks to 0×0.
			if (Image != null)
			{
				var scale = ActualScaleFactor;

				imageView.Width = scale * Image.Width;
				imageView.Height = scale * Image.Height;
				mainImage.Visibility = Visibility.Visible;
			}
			else
			{
				imageView.Width = 0;
				imageView.Height = 0;
			}
		}

		private void AttacthExecutingTool(ITool tool)
		{
			this.executingTool = tool;
			this.executingTool.AttachUI(previewPanel, this);
		}

		private void DetachExecutingTool()
		{
			this.executingTool.DetachUI();
			this.executingTool = null;
			mainImage.Opacity = 1;
		}
	}
}
