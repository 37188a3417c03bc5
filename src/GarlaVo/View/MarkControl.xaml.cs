/*
 * A per-vehicle tile whose menu items mark the car's model or colour as wrong, or undo that mark,
 * and whose double-click asks for a detail view. Marks go out through MarkEvent as old key, new
 * key, category and car id. Marking wrong also crops the vehicle from the source picture into an
 * error folder named after its key, and undoing deletes a .jpg at the matching path.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using GarlaVo.Model;
using GarlaVo.Controller;

using System.Drawing;
using System.IO;

namespace GarlaVo.View
{
    /// <summary>
    /// MarkControl.xaml 的交互逻辑
    /// </summary>
    public partial class MarkControl : UserControl
    {
        RecVehicle recVehicle = new RecVehicle();
        string picPath;

        public delegate void MarkEventHandler(string oldKey, string newKey, MarkState markState, string carId);
        public event MarkEventHandler MarkEvent;

        public delegate void DetailEventHandler(string picPath, RecVehicle recVehicle);
        public event DetailEventHandler DetailEvent;

        public MarkControl(RecVehicle recVehicle, string picPath)
        {
            InitializeComponent();
            this.recVehicle = recVehicle;
            this.picPath = picPath;
        }

        /// <summary>
        /// Tints the tile red at half opacity and shows the message; nothing in this control
        /// reverts it.
        /// </summary>
        public void SetError(string errText)
        {
            grid.Background = System.Windows.Media.Brushes.Red;
            grid.Opacity = 0.5;
            errTextBox.Visibility = Visibility.Visible;
            errTextBox.Text = errText;
        }

        private void MenuItem_Click_1(object sender, RoutedEventArgs e)
        {


            if (MarkEvent != null)
            {
                // Built exactly as the statistic controllers build their model keys.
                string key = recVehicle.RecModel.ModelName != null ? recVehicle.RecModel.ModelName : recVehicle.RecModel.MainBrand + "-" + recVehicle.RecModel.SubBrand + "-" + recVehicle.RecModel.ModelYear;
                // Raised before the unknown check below, so an unknown vehicle is still marked;
                // only its crop is skipped.
                MarkEvent(key, App.ErrKey, MarkState.CarIndentify, recVehicle.NativeId);
                try
                {
                    if (key.Equals(App.UnKnownKey)) return;
                    string picName = System.IO.Path.GetFileNameWithoutExtension(recVehicle.NativeId);
                    // Cutboard values are truncated to int for the crop rectangle, e.g. 10.9
                    // becomes 10.
                    Utils.CutCarImage(picPath, new System.Drawing.Rectangle((int)recVehicle.Cutboard.PosX, (int)recVehicle.Cutboard.PosY, (int)recVehicle.Cutboard.Width, (int)recVehicle.Cutboard.Height), "Error/错误车型/" + key, picName);

                }
                catch
                {

                }
            }
        }

        private void MenuItem_Click_2(object sender, RoutedEventArgs e)
        {


            if (MarkEvent != null)
            {
                MarkEvent(recVehicle.Color.ColorName, App.ErrKey, MarkState.CarColor, recVehicle.NativeId);
                try
                {
                    string picName = System.IO.Path.GetFileNameWithoutExtension(recVehicle.NativeId);
                    Utils.CutCarImage(picPath, new System.Drawing.Rectangle((int)recVehicle.Cutboard.PosX, (int)recVehicle.Cutboard.PosY, (int)recVehicle.Cutboard.Width, (int)recVehicle.Cutboard.Height), "Error/错误颜色/" + recVehicle.Color.ColorName, picName);
                }
                catch
                {

                }
            }

        }

        private void MenuItem_Click_3(object sender, RoutedEventArgs e)
        {


            if (MarkEvent != null)
            {
                string newKey = recVehicle.RecModel.ModelName != null ? recVehicle.RecModel.ModelName : recVehicle.RecModel.MainBrand + "-" + recVehicle.RecModel.SubBrand + "-" + recVehicle.RecModel.ModelYear;

                // Reverses the model mark: the error key is the old key and the vehicle's own
                // model key is the new one.
                MarkEvent(App.ErrKey, newKey, MarkState.CarIndentify, recVehicle.NativeId);


                try
                {
                    string picName = System.IO.Path.GetFileNameWithoutExtension(recVehicle.NativeId);
                    // Rebuilt from the folder and name given to CutCarImage in MenuItem_Click_1,
                    // with a .jpg extension added.
                    string oldPath = "Error/" + "错误车型/" + newKey + "/" + picName + ".jpg";
                    if (File.Exists(oldPath))
                    {
                        File.Delete(oldPath);
                    }
                }
                catch
                {

                }
            }

        }

        private void MenuItem_Click_4(object sender, RoutedEventArgs e)
        {


            // Unlike the other handlers, only the event call is guarded; the file deletion below
            // runs even with no listener.
            if (MarkEvent != null) MarkEvent(App.ErrKey, recVehicle.Color.ColorName, MarkState.CarColor, recVehicle.NativeId);
            try
            {
                string picName = System.IO.Path.GetFileNameWithoutExtension(recVehicle.NativeId);
                string oldPath = "Error/" + "错误颜色/" + recVehicle.Color.ColorName + "/" + picName + ".jpg";
                if (File.Exists(oldPath))
                {
                    File.Delete(oldPath);
                }
            }
            catch
            {

            }

        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only a double-click raises DetailEvent; single clicks do nothing here.
            if (e.ClickCount == 2 && DetailEvent != null)
                DetailEvent(picPath, recVehicle);
        }
    }
}
