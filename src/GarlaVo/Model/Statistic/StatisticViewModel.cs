/*
 * One row of a statistic: a key, its count, its share of the total and that share as percent text.
 * Each property raises PropertyChanged so that bound views update.
 */
namespace GarlaVo.Model.Statistic
{
    public class StatisticViewModel : BaseModel, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Public backing field for Value. Writing it directly skips PropertyChanged, so bound
        /// views only update when the Value property is set.
        /// </summary>
        public double value;

        private string key;

        private double rate;

        private string description;

        /// <summary>
        /// Kept as a double. StatisticViewModels divides it by its int total, which gives a
        /// fractional Rate.
        /// </summary>
        public double Value
        {
            get
            {
                return value;
            }

            set
            {
                this.value = value;
                if (null != PropertyChanged)
                {
                    // The name passed must match the property name exactly, or bindings to Value
                    // will not refresh.
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Value"));
                }
            }
        }
        public string Key
        {
            get
            {
                return key;
            }

            set
            {
                key = value;
                if (null != PropertyChanged)
                {
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Key"));
                }
            }
        }

        /// <summary>
        /// Share of the owning collection's total, between 0 and 1, e.g. 0.25 for one count in
        /// four.
        /// </summary>
        public double Rate
        {
            get
            {
                return rate;
            }

            set
            {
                rate = value;
                if (null != PropertyChanged)
                {
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Rate"));
                }
            }
        }

        public string Description
        {
            get
            {
                return description;
            }

            set
            {
                description = value;
                if (null != PropertyChanged)
                {
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Description"));
                }
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    }
}
