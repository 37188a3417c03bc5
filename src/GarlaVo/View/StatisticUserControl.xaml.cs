/*
 * Lists statistic rows by using the given collection directly as the list box source, so later
 * count changes appear without resetting it; null keeps the current source.
 */
using GarlaVo.Model.Statistic;
using System.Windows;
using System.Windows.Controls;

namespace GarlaVo.View
{
    /// <summary>
    /// StatisticUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class StatisticUserControl : UserControl
    {
        public StatisticUserControl()
        {
            InitializeComponent();
        }

        public void SetViewModels(StatisticViewModels statisticViewModels)
        {
            if (statisticViewModels == null) return;
            listBox.ItemsSource = statisticViewModels;
        }
    }
}
