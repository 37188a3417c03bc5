/*
 * SelectModel pairs a file name with a selection flag and raises PropertyChanged when either
 * property is set, so bound views refresh. SelectModels is an observable collection of these
 * items.
 */
using System.Collections.ObjectModel;

namespace GarlaVo.Model
{
    public class SelectModel : BaseModel , System.ComponentModel.INotifyPropertyChanged
    {

        private string fileName;
        /// <summary>
        /// Writing this public field directly skips the IsSelected setter, so no PropertyChanged is
        /// raised.
        /// </summary>
        public bool isSelected;

        public string FileName
        {
            get { return fileName; }
            set
            {
                fileName = value;
                // The null check skips raising the event when no handler is attached, as during
                // the constructor's assignment.
                if (PropertyChanged != null)
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("FileName"));
            }
        }

        public bool IsSelected { get => isSelected; set {
                isSelected =  value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("IsSelected"));
            } }

        public SelectModel(string fileName)
        {
            this.FileName = fileName;
        }

        // Declare the event
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    }

        public class SelectModels : ObservableCollection<SelectModel>
        {
            public SelectModels()
            {
            }
        }
    }
