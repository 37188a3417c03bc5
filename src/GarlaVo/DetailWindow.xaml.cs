/*
 * Shows one recognised vehicle enlarged: the given bitmap fills the canvas background, and each
 * detected symbol is drawn at its position scaled from the vehicle's cutboard to the canvas size.
 * A legend of symbol types is built in symbolStackPanel, one line per type. The inputs are stored
 * so that a size change of the grid can clear the canvas and redraw with new scale factors.
 */
using GarlaVo.Model;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using System.Drawing;
using System.Drawing.Imaging;
using System.ComponentModel;
using GarlaVo.Controller;

namespace GarlaVo
{
    /// <summary>
    /// DetailWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DetailWindow : Window
    {
        [System.Runtime.InteropServices.DllImport("gdi32.dll", SetLastError = true)]
        private static extern bool DeleteObject(IntPtr hObject);

        RecVehicle recVehicle;

        Bitmap backGroundBitmap;

        string picPath;

        /// <summary>
        /// Symbol types already in the legend. It survives redraws, so resizing never adds
        /// duplicate legend lines.
        /// </summary>
        Dictionary<string, System.Windows.Media.Brush> colorDic;

        public DetailWindow()
        {
            InitializeComponent();
            this.colorDic = new Dictionary<string, System.Windows.Media.Brush>();
        }

        public void DrawDetails(RecVehicle recVehicle, Bitmap backGroundBitmap, string picPath)
        {
            // Before the first call the fields are null, so the size-change redraw returns here.
            if (recVehicle == null || backGroundBitmap == null || String.IsNullOrEmpty(picPath)) return;
            this.recVehicle = recVehicle;
            this.backGroundBitmap = backGroundBitmap;
            this.picPath = picPath;
            // Canvas pixels per image pixel; e.g. a 400-wide canvas over a 200-wide cutboard gives
            // 2.
            double xRate = canvas.ActualWidth / recVehicle.Cutboard.Width;
            double yRate = canvas.ActualHeight / recVehicle.Cutboard.Height;

            canvas.Background = new ImageBrush(ChangeBitmapToImageSource(backGroundBitmap));
            DrawSymbols(recVehicle, canvas, picPath, xRate, yRate);

        }

        private void DrawSymbols(RecVehicle recVehicle, Canvas canvas, string picPath, double xRate, double yRate)
        {


            if (recVehicle.Symbols == null || recVehicle.Symbols.Values == null) return;
            try
            {
                foreach (List<Symbol> symbols in recVehicle.Symbols.Values)
                {

                    foreach (Symbol symbol in symbols)
                    {
                        // Symbol positions are absolute, so the vehicle's origin is subtracted
                        // first: a symbol at X 150 on a vehicle at X 100, with rate 2, lands at
                        // 100.
                        Utils.DrawSymbol(canvas, picPath, (symbol.Cutboard.PosX - recVehicle.Cutboard.PosX) * xRate, (symbol.Cutboard.PosY - recVehicle.Cutboard.PosY) * yRate, symbol.Cutboard.Width * xRate, symbol.Cutboard.Height * yRate, recVehicle, symbol);
                        if (!colorDic.ContainsKey(symbol.Type))
                        {
                            TextBlock textBlock = new TextBlock();
                            textBlock.Text = symbol.Type;
                            // A type missing from Utils.SymbolsColorDic throws here, and the catch
                            // then stops drawing the remaining symbols.
                            textBlock.Foreground = Utils.SymbolsColorDic[symbol.Type];
                            textBlock.Margin = new Thickness(5, 5, 5, 5);
                            symbolStackPanel.Children.Add(textBlock);
                            colorDic.Add(symbol.Type, Utils.SymbolsColorDic[symbol.Type]);
                        }
                    }


                }


            }
            catch
            {

            }
        }

        public static ImageSource ChangeBitmapToImageSource(System.Drawing.Bitmap bitmap)
        {
            // GetHbitmap creates a GDI handle that WPF copies from, so it is freed right after;
            // Win32Exception picks up the error set by DeleteObject.
            IntPtr hBitmap = bitmap.GetHbitmap();
            ImageSource wpfBitmap = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, System.Windows.Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            if (!DeleteObject(hBitmap))
            {
                throw new Win32Exception();
            }
            return wpfBitmap;
        }

        private void Grid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            canvas.Children.Clear();
            DrawDetails(recVehicle, backGroundBitmap, picPath);
        }
    }
}
