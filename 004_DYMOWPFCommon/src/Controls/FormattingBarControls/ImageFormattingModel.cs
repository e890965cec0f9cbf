/*
 * Formatting-bar model for image label objects. It maps rotation, outline and the image itself
 * onto the LabelObject properties Rotation, IsOutlined and Image through the base class's
 * reflection-based registry. Each bound setter stores its field and then calls SetValue, which
 * copies the value to the selected objects unless values are being loaded from them. A lazily
 * created command forwards to the label edit frame's updateImageAspectRatio.
 */
using System;
using System.Windows.Media;
using DYMO.CALROREX.Runtime;
using DYMO.WPFCommon.HelperClasses;
using DYMO.WPFCommon.MVVM;
using DYMO.Common;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace DYMO.WPFCommon.Controls.FormattingBarControls
{
    public class ImageFormattingModel : BaseFormattingModel
    {
        #region properties Name
        /// <summary>
        /// These are the binded properties of the Widget
        /// They are also used to register the LabelObject properties to update with these Widget properties
        /// </summary>

        const string RotationAngleName = "RotationAngle";
        const string IsObjectOutlinedName = "IsObjectOutlined";
       
        const string SelectedImageName = "SelectedImage";

        #endregion properties Name
        #region properties

        /// <summary>
        /// properties binded to it
        /// </summary>

        public WidgetRotation? RotationAngleProperty;

        public WidgetRotation? RotationAngle
        {
            get
            {
                return RotationAngleProperty;
            }
            set
            {
                RotationAngleProperty = value;
                SetValue(RotationAngleName, value);
            }
        }
        public ImageSource SelectedImageProperty;
        public ImageSource SelectedImage
        {
            get
            {
                return SelectedImageProperty;
            }
            set
            {
               //save it as a bitmapimage in case of bitmapframe
                //note: this is to handle the All Files extension which results in the opening as wpfimage
                if(value is BitmapFrame)
                    value = new BitmapImage(new Uri(value.ToString(),UriKind.RelativeOrAbsolute));
                // The converted BitmapImage, not the original BitmapFrame, is what gets stored and
                // written to the label object's Image property.
                SelectedImageProperty = value;
                SetValue(SelectedImageName, value);
            }
        }
        private ICommand _setOriginalRatioCommand;
        public ICommand SetOriginalRatioCommand
        {
            get
            {
                // Created on first read and then reused, so every binding gets the same command
                // instance.
                if(_setOriginalRatioCommand == null)
                    _setOriginalRatioCommand = new DelegateCommand(SetOriginalRatio);
                return _setOriginalRatioCommand;
            }
           
        }
        private void  SetOriginalRatio()
        {
             LabelEditFrameMediator.Instance.LabelEditFrame.updateImageAspectRatio();
        }

        /// <summary>
        /// Null until values are loaded, and null again when the selected objects disagree, because
        /// null is registered as the ambiguous value.
        /// </summary>
        bool? IsObjectOutlinedProperty = null;
        public bool? IsObjectOutlined
        {
            get
            {
                return IsObjectOutlinedProperty;
            }
            set
            {
                IsObjectOutlinedProperty = value;
                SetValue(IsObjectOutlinedName, value);
            }
        }

        #endregion

        public ImageFormattingModel()
        {
            registerLabelObjectProperty(RotationAngleName, "Rotation", null);
            registerLabelObjectProperty(IsObjectOutlinedName, "IsOutlined", null);
            registerLabelObjectProperty(SelectedImageName, "Image", null);
        }

        public override void RunPropertyChangeAfterLabelObjectChanged()
        {
            // Only re-announces the stored image so bindings read it again; no value is reloaded
            // from the label object here.
            this.OnPropertyChanged(SelectedImageName);
        }
    }
}
