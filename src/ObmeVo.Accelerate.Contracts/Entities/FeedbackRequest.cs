/*
 * Carries a feedback entry as free-text comments and a numeric rating id; both setters raise
 * PropertyChanged through Set only when the value changes.
 */
namespace ObmeVo.Accelerate.Contracts.Entities
{
    public class FeedbackRequest : BaseEntity
    {
        private string _Comments;

        public string Comments
        {
            get { return _Comments; }
            set { Set(() => Comments, ref _Comments, value); }
        }
        private int _RatingID;

        public int RatingID
        {
            get { return _RatingID; }
            set { Set(() => RatingID, ref _RatingID, value); }
        }
        
    }
}
