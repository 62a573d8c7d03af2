/*
 * Holds one question's text, its number out of the total, and the chosen answer. QuestionText is
 * the only property that raises PropertyChanged, so a bound view sees changes to the other three
 * only when it reads them again.
 */
using System.ComponentModel;

namespace MovieApp
{
    public class QuestionViewModel : INotifyPropertyChanged
    {
        private string questionText;

        public event PropertyChangedEventHandler PropertyChanged;

        public string QuestionText
        {
            get { return questionText; }
            set
            {
                questionText = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(QuestionText)));
            }
        }

        public int CurrentQNo { get; set; }

        public int TotalQNo { get; set; }

        public string Answer { get; set; }
    }
}
