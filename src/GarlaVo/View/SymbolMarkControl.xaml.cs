/*
 * A user control that outlines one symbol on the canvas. Utils.DrawSymbol creates it with the
 * vehicle, the symbol, the picture path and a border brush chosen by symbol type.
 */
using GarlaVo.Model;
using System.Windows.Controls;
using System.Windows.Media;

namespace GarlaVo.View
{
    /// <summary>
    /// SymbolMarkControl.xaml 的交互逻辑
    /// </summary>
    public partial class SymbolMarkControl : UserControl
    {
        private RecVehicle recVehicle=new RecVehicle();
        private Symbol symbol=new Symbol();

        private string picPath;
        public SymbolMarkControl(RecVehicle recVehicle, Symbol symbol, string picPath, Brush brush)
        {
            InitializeComponent();
            this.recVehicle = recVehicle;
            this.symbol = symbol;
            this.picPath = picPath;
            this.border.BorderBrush = brush; 
        }
    }
}
